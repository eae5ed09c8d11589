/*
 * Block subclass that only fixes its Type as BottomMultilayer2; everything else is inherited from
 * MatchBlockBase.
 */
namespace Game
{
    public class MatchBlockBottomMultilayer2 : MatchBlockBase
    {
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.BottomMultilayer2;
            }
        }
    }
}
