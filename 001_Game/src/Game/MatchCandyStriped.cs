/*
 * Striped candies clear a whole line along their axis when eliminated and score each candy they
 * hit. A Striped match action creates one with the match's color and an axis that runs across the
 * match line.
 */
using Dorrimex.Util;
using UnityEngine;

namespace Game
{
    public class MatchCandyStriped : MatchCandyBase
    {
        #region Property
        public override MatchCandyType Type { get { return MatchCandyType.Striped; } }
        #endregion

        #region SpawnOut Function
        public override float Eliminate(CandyData candyData)
        {
            base.Eliminate(candyData);
            float delayTime = 0;

            MatchAxisType axis = candyData.Axis;
            // EliminateLine returns its own duration, and a fixed stripe interval is added after
            // it.
            delayTime += MatchUtil.EliminateLine(candyData, axis, delayTime, delegate (CandyData candy)
            {
                MatchUtil.AddScore(candy, candyData.Score.EliminateOtherScore, candy.Color);
            });
            delayTime += GameSetting.Anime.MatchStripedIntervialTime;

            Time = delayTime + 0.01f;
            return Time;
        }

        public override float SpawnWithMatch(MatchActionBase matchAction, float delayTime = 0)
        {
            float specialCandyTime = 0f;
            float spawnTime = 0f;
            Vector2Int? spawnPos = MatchCore.GetSpawnPos(matchAction);
            // Without a spawn position nothing is spawned and matchAction.Time stays unchanged;
            // any other action type adds zero.
            if (spawnPos == null) return specialCandyTime;

            CandyData[] items = matchAction.Items;
            Vector2Int pos = spawnPos.Value;

            switch (matchAction.Type)
            {
                case MatchActionType.Striped:
                    // The color comes from the first matched candy's Value.
                    int color = items.First().Value;
                    // The stripe runs across the match: a vertical match gives a horizontal
                    // stripe, and any other axis gives a vertical one.
                    MatchAxisType axis = MatchCore.GetAxis(items.First(), items.Last()) == MatchAxisType.Vertical ? MatchAxisType.Horizontal : MatchAxisType.Vertical;
                    CandyData candyData = MatchCore.CreateCandyData(MatchCore.Level, type: this.Type, x: pos.x, y: pos.y, value: color, axis: axis);
                    spawnTime = Spawn(candyData, delayTime);
                    break;
                default:
                    break;
            }

            specialCandyTime += spawnTime;
            matchAction.Time += specialCandyTime;
            return specialCandyTime;
        }
        #endregion
    }
}
