
/*
 * Declares the pairing of a wrapped candy with a square candy. FromType is Wrapped1, which
 * FromCandy also matches to Wrapped2, and PairType selects the setting and score entries.
 */
namespace Game
{
    public class MatchActionWrappedSquare : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.WrappedSquare;
            }
        }

        public override MatchCandyType FromType
        {
            get
            {
                return MatchCandyType.Wrapped1;
            }
        }

        public override MatchCandyType ToType
        {
            get
            {
                return MatchCandyType.Square;
            }
        }

        public override void Eliminate()
        {
        }
    }
}
