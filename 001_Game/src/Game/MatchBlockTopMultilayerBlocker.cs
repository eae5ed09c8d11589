/*
 * Six top multilayer blocker kinds, numbered 1 to 6. Each one is a MatchBlockBase whose only
 * override reports its own MatchBlockType. All behaviour is inherited, so these kinds differ only
 * in the enum value they report.
 */
namespace Game
{
    /// <summary>
    /// The number in each class name matches the number of the MatchBlockType member it returns.
    /// </summary>
    public class MatchBlockTopMultilayerBlocker1 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.TopMultilayerBlocker1; } }
        #endregion
    }

    public class MatchBlockTopMultilayerBlocker2 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.TopMultilayerBlocker2; } }
        #endregion
    }

    public class MatchBlockTopMultilayerBlocker3 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.TopMultilayerBlocker3; } }
        #endregion
    }

    public class MatchBlockTopMultilayerBlocker4 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.TopMultilayerBlocker4; } }
        #endregion
    }

    public class MatchBlockTopMultilayerBlocker5 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.TopMultilayerBlocker5; } }
        #endregion
    }

    public class MatchBlockTopMultilayerBlocker6 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.TopMultilayerBlocker6; } }
        #endregion
    }
}
