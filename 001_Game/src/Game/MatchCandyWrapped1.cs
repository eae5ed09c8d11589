/*
 * A first-stage wrapped candy clears around itself, passing its Power to EliminateAround. It then
 * turns into a Wrapped2 candy in the same cell with the same color, axis and power. A Wrapped
 * match action creates one, keeping the match axis.
 */
using Dorrimex.Util;
using Dorrimex.Sound;
using UnityEngine;

namespace Game
{
    public class MatchCandyWrapped1 : MatchCandyBase
    {
        #region Property
        public override MatchCandyType Type { get { return MatchCandyType.Wrapped1; } }
        #endregion

        #region SpawnOut Function
        public override float Eliminate(CandyData candyData)
        {
            base.Eliminate(candyData);
            float delayTime = 0;
            int x = candyData.X, y = candyData.Y;

            // Power 1 uses EliminateWrapped3; any other power uses EliminateWrapped5.
            GameObject fx = candyData.Power == 1 ? GameSetting.Fx.EliminateWrapped3 : GameSetting.Fx.EliminateWrapped5;
            candyData.Item.SpawnFx(fx);

            float eliminateTime = MatchUtil.EliminateAround(candyData, x, y, candyData.Power, delegate (CandyData candy)
            {
                MatchUtil.AddScore(candy, Score.EliminateOtherScore, candyData.Color);
            });
            // The area clear counts as taking at least MatchWrappedTime.
            eliminateTime = GameSetting.Anime.MatchWrappedTime > eliminateTime ? GameSetting.Anime.MatchWrappedTime : eliminateTime;

            float spawnTime = GameSetting.Anime.SpawnTime;
            // The Wrapped2 replacement is built in the elimination callback, so it appears only
            // after this candy is removed, once eliminateTime has passed.
            MatchUtil.EliminateCandy(candyData, eliminateTime, true, fx: true, onEliminate: delegate (CandyData candy)
            {
                CandyData candyData2 = MatchCore.CreateCandyData(MatchCore.Level, type: MatchCandyType.Wrapped2, x: x, y: y, value: candyData.Value, axis: candyData.Axis);
                candyData2.Power = candyData.Power;
                candyData2.Logic.Spawn(candyData2);
            });

            if (eliminateTime > delayTime) delayTime = eliminateTime;
            // Covers the clear and the respawn: MatchWrappedTime 0.5 and SpawnTime 0.2 give a Time
            // of 0.71.
            if (eliminateTime + spawnTime > delayTime) delayTime = spawnTime + eliminateTime;

            Time = delayTime + 0.01f;
            return Time;
        }

        public override float SpawnWithMatch(MatchActionBase matchAction, float delayTime = 0)
        {
            float timeCost = 0f;
            // spawnTime starts at SpawnTime, so even a non-Wrapped action adds SpawnTime plus 0.01
            // to matchAction.Time and returns SpawnTime.
            float spawnTime = GameSetting.Anime.SpawnTime;
            Vector2Int? spawnPos = MatchCore.GetSpawnPos(matchAction);
            if (spawnPos == null) return timeCost;

            CandyData[] items = matchAction.Items;
            Vector2Int pos = spawnPos.Value;
            switch (matchAction.Type)
            {
                case MatchActionType.Wrapped:
                    int color = items.First().Value;
                    // Unlike the striped spawn, the axis stays the match axis.
                    MatchAxisType axis = MatchCore.GetAxis(items.First(), items.Last());
                    CandyData candyData = MatchCore.CreateCandyData(MatchCore.Level, type: this.Type, x: pos.x, y: pos.y, value: color, axis: axis);
                    spawnTime = Spawn(candyData, delayTime);
                    break;
                default:
                    break;
            }

            timeCost += spawnTime;
            matchAction.Time += timeCost + 0.01f;
            return timeCost;
        }
        #endregion
    }
}
