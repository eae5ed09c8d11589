/*
 * A candy that loses one layer each time it is eliminated. It stays on the board while layers
 * remain and is removed only when its Value reaches zero.
 */
using UnityEngine;

namespace Game
{
    public class MatchCandyPortableMultilayerBlocker : MatchCandyBase
    {
        #region Property
        public override MatchCandyType Type
        {
            get
            {
                return MatchCandyType.PortableMultilayerBlocker;
            }
        }
        #endregion

        #region SpawnOut Function
        public override float Eliminate(CandyData candyData)
        {
            if (candyData.Value > 0)
            {
                candyData.Value -= 1;
                if (candyData.Value > 0)
                {
                    candyData.IsEliminated = false;
                    candyData.IsActived = false;
                    candyData.Item.SetRender();
                }
            }
            // The effect index is the count left after the decrement: Value 3 plays entry 2, and
            // Value 1 plays entry 0 and removes the candy.
            GameObject fx = Setting.FxEliminates[candyData.Value];
            candyData.Item.SpawnFx(fx);

            if (candyData.Value == 0)
            {
                candyData.IsEliminated = true;
                MatchUtil.EliminateCandy(candyData, 0, true, fx: true);
            }

            return 0.01f;
        }
        #endregion
    }
}
