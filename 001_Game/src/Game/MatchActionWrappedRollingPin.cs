
/*
 * Declares the pairing of a wrapped candy with a rolling pin. FromType is Wrapped1, which the base
 * class's FromCandy also matches to Wrapped2. PairType keys the setting and score lookups.
 */
namespace Game
{
    public class MatchActionWrappedRollingPin : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.WrappedRollingPin;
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
                return MatchCandyType.RollingPin;
            }
        }

        public override void Eliminate()
        {
        }
    }
}
