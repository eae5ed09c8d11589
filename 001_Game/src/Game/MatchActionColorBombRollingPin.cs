
/*
 * Declares the pairing of a color bomb with a rolling pin. PairType picks this pair's setting and
 * score entries in the base class, while FromType and ToType are the two candy types GetMatch
 * accepts, in either order.
 */
namespace Game
{
    public class MatchActionColorBombRollingPin : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.ColorBombRollingPin;
            }
        }

        public override MatchCandyType FromType
        {
            get
            {
                return MatchCandyType.ColorBomb;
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
