/*
 * Declares the pairing of two square candies. With equal types, the base class's FromCandy and
 * ToCandy take Items[0] and Items[1], and PairType keys the setting and score lookups.
 */
namespace Game
{
    public class MatchActionSquareSquare : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.SquareSquare;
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
                return MatchCandyType.Square;
            }
        }

        public override void Eliminate()
        {
        }
    }
}
