
/*
 * Declares the pairing of a striped candy with a square candy. PairType selects the setting and
 * score entries, and FromType and ToType name the two types GetMatch looks for, in either order.
 */
namespace Game
{
    public class MatchActionStripedSquare : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.StripedSquare;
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
                return MatchCandyType.Square;
            }
        }

        public override void Eliminate()
        {
        }
    }
}
