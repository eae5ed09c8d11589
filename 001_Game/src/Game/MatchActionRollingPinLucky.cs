
/*
 * Declares the pairing of a rolling pin with a lucky candy. PairType selects the setting and score
 * entries in the base class, and FromType and ToType give the two candy types GetMatch accepts, in
 * either order.
 */
namespace Game
{
    public class MatchActionRollingPinLucky : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.RollingPinLucky;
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
                return MatchCandyType.Lucky;
            }
        }

        public override void Eliminate()
        {
        }
    }
}
