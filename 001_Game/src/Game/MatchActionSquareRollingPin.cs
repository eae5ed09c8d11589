
/*
 * Declares the pairing of a square candy with a rolling pin. PairType selects the setting and
 * score entries in the base class, and FromType and ToType are the types GetMatch looks for in
 * either order.
 */
namespace Game
{
    public class MatchActionSquareRollingPin : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.SquareRollingPin;
            }
        }

        public override MatchCandyType FromType
        {
            get
            {
                return MatchCandyType.Square;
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
