using Dorrimex.Util;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A drop item hit by an effect leaves the board; it is collected when a goal asks for it.
    /// </summary>
    public class MatchCandyDropItem : MatchCandyBase
    {
        #region Property
        public override MatchCandyType Type { get { return MatchCandyType.DropItem; } }
        #endregion

        #region SpawnOut Function
        public override float Eliminate(CandyData candyData)
        {
            MatchUtil.EliminateCandy(candyData, 0, true, fx: true);
            return GameSetting.Anime.EliminateTime + 0.01f;
        }
        #endregion
    }
}
