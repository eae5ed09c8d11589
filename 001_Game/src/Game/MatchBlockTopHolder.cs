/*
 * Two holder block kinds, TopHolder1 and TopHolder2, that add nothing to MatchBlockBase beyond the
 * MatchBlockType each reports.
 */
namespace Game
{
    public class MatchBlockTopHolder1 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.TopHolder1; } }
        #endregion
    }

    public class MatchBlockTopHolder2 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.TopHolder2; } }
        #endregion
    }
}
