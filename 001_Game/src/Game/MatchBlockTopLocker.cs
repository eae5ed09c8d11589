/*
 * Two locker block kinds, TopLocker1 and TopLocker2, that add nothing to MatchBlockBase beyond the
 * MatchBlockType each reports.
 */
namespace Game
{
    public class MatchBlockTopLocker1 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.TopLocker1; } }
        #endregion
    }

    public class MatchBlockTopLocker2 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.TopLocker2; } }
        #endregion
    }
}
