
/*
 * Declares the pairing of a striped candy with a rolling pin. PairType keys this pair's setting
 * and score lookups in the base class, and FromType and ToType are the types GetMatch accepts, in
 * either order.
 */
namespace Game
{
    public class MatchActionStripedRollingPin : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.StripedRollingPin;
            }
        }

        public override MatchCandyType FromType
        {
            get
            {
                return MatchCandyType.Striped;
            }
        }

        public override MatchCandyType ToType
        {
            get
            {
                return MatchCandyType.RollingPin;
            }
        }

        public override void Eliminate()
        {
        }
    }
}
