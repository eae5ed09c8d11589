/*
 * Declares a special multilayer blocker and multilayer blockers numbered 1 to 10. Each one only
 * binds a MatchBlockType value to MatchBlockBase. No behaviour is overridden, so elimination, turn
 * handling and timing all come from the base class. Within this code, the Type value is the only
 * difference between them. The classes are declared in the order 1, 10, then 2 through 9; the
 * order has no effect on behaviour.
 */
namespace Game
{
    /// <summary>
    /// Inherits all block behaviour; only its SpecialMultilayerBlocker type key is its own.
    /// </summary>
    public class MatchBlockSpecialMultilayerBlocker : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.SpecialMultilayerBlocker;
            }
        }
        #endregion
    }

    /// <summary>
    /// First of ten numbered variants; each returns the MultilayerBlocker member with its own
    /// number and nothing else.
    /// </summary>
    public class MatchBlockMultilayerBlocker1 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.MultilayerBlocker1;
            }
        }
        #endregion
    }

    /// <summary>
    /// Declared out of numeric order, but it behaves like the other variants apart from its type
    /// key.
    /// </summary>
    public class MatchBlockMultilayerBlocker10 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.MultilayerBlocker10;
            }
        }
        #endregion
    }

    /// <summary>
    /// Variants 2 through 9 below follow the same pattern, each with its own enum member.
    /// </summary>
    public class MatchBlockMultilayerBlocker2 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.MultilayerBlocker2;
            }
        }
        #endregion
    }

    public class MatchBlockMultilayerBlocker3 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.MultilayerBlocker3;
            }
        }
        #endregion
    }

    public class MatchBlockMultilayerBlocker4 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.MultilayerBlocker4;
            }
        }
        #endregion
    }

    public class MatchBlockMultilayerBlocker5 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.MultilayerBlocker5;
            }
        }
        #endregion
    }

    public class MatchBlockMultilayerBlocker6 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.MultilayerBlocker6;
            }
        }
        #endregion
    }

    public class MatchBlockMultilayerBlocker7 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.MultilayerBlocker7;
            }
        }
        #endregion
    }

    public class MatchBlockMultilayerBlocker8 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.MultilayerBlocker8;
            }
        }
        #endregion
    }

    public class MatchBlockMultilayerBlocker9 : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type
        {
            get
            {
                return MatchBlockType.MultilayerBlocker9;
            }
        }
        #endregion
    }
}
