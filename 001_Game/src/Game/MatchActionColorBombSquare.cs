
/*
 * Declares the pairing of a color bomb with a square candy. PairType keys this pair's setting and
 * score lookups in the base class, and FromType and ToType name the two types GetMatch accepts, in
 * either order.
 */
namespace Game
{
    public class MatchActionColorBombSquare : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.ColorBombSquare;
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
                return MatchCandyType.Square;
            }
        }

        public override void Eliminate()
        {
        }
    }
}
