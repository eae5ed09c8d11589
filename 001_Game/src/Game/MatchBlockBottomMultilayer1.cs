/*
 * Block subclass that only fixes its Type as BottomMultilayer1; everything else is inherited from
 * MatchBlockBase.
 */
namespace Game
{
    public class MatchBlockBottomMultilayer1 : MatchBlockBase
    {
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.BottomMultilayer1;
            }
        }
    }
}
