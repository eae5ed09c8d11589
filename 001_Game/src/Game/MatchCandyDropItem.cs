using Dorrimex.Util;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Type-only candy. All behaviour is inherited.
    /// </summary>
    public class MatchCandyDropItem : MatchCandyBase
    {
        #region Property
        public override MatchCandyType Type { get { return MatchCandyType.DropItem; } }
        #endregion
    }
}
