
/*
 * Declares the pairing of two rolling pins. Because FromType equals ToType, the base class's
 * FromCandy and ToCandy simply take Items[0] and Items[1]. PairType keys the setting and score
 * lookups.
 */
namespace Game
{
    public class MatchActionRollingPinRollingPin : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.RollingPinRollingPin;
            }
        }

        public override MatchCandyType FromType
        {
            get
            {
                return MatchCandyType.RollingPin;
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
