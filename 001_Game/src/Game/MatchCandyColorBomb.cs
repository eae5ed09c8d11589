/*
 * When a color bomb is eliminated, it picks a random color for the level and sends a fly effect to
 * each colorful candy of that color, one after another. Each target is eliminated or activated
 * when its effect lands, and the bomb itself is removed last. The score grows with the square of
 * the target count. SpawnWithMatch creates a new bomb where a ColorBomb match action asks for one.
 */
using System.Collections.Generic;
using Dorrimex.Util;
using Dorrimex.UI.Tween;
using UnityEngine;

namespace Game
{
    public class MatchCandyColorBomb : MatchCandyBase
    {
        #region Property
        public override MatchCandyType Type { get { return MatchCandyType.ColorBomb; } }
        #endregion

        #region SpawnOut Function
        public override float Eliminate(CandyData candyData)
        {
            base.Eliminate(candyData);
            float matchTime = GameSetting.Anime.MatchThreeTime;
            float timer = 0f;
            int colorIndex= MatchCore.GetRandColorIndex(MatchCore.Level);
            Color color = GameSetting.Sprite.Colorful[colorIndex].GizmosColor;
            List<CandyData> items = MatchCore.GetCandies(item => item.Setting.IsColorful && item.Value == colorIndex, false, false);
            int itemCount = items.Count;
            float flyTime = GameSetting.Anime.MatchSpecailColorBombNormalIntervialTime;
            for (int i = 0; i < items.Count; i++)
            {
                CandyData target = items[i];
                // Flights start one interval apart, and each target is hit one interval after its
                // flight starts. With 4 targets and an interval of 0.1, the hits land at 0.1, 0.2,
                // 0.3 and 0.4.
                timer = flyTime * i;
                GameModeBase.Ins.Delay(delegate ()
                {
                    candyData.Item.SpawnMoveFx(GameSetting.Fx.EliminateColorBombFly, target.Ground.Item.transform.position, flyTime, GameSetting.Anime.MatchSpecailColorBombFlyCurve);
                    GameModeBase.Ins.Delay(delegate ()
                    {
                        MatchCore.EliminateOrActivate(target);
                    }, flyTime);
                }, timer);
            }
            // timer now holds the last hit time; with no targets it is one interval.
            timer += flyTime;

            // Grows with the square of the count: 5 targets at 10 points each give 250.
            int score = Score.EliminateOtherScore * itemCount * itemCount;
            MatchUtil.AddScore(candyData, score, color);

            MatchUtil.EliminateCandy(candyData, timer, true, fx: true);

            // The bomb takes at least MatchThreeTime, and the result is also stored in Time.
            if (timer > matchTime) matchTime = timer;
            Time = matchTime + 0.01f;
            return Time;
        }

        public override float SpawnWithMatch(MatchActionBase matchAction, float delayTime = 0)
        {
            float specialCandyTime = 0f;
            float spawnTime = 0f;
            Vector2Int? spawnPos = MatchCore.GetSpawnPos(matchAction);
            // Without a spawn position nothing is created and matchAction.Time stays unchanged;
            // any other action type adds zero.
            if (spawnPos == null) return specialCandyTime;

            Vector2Int pos = spawnPos.Value;
            switch (matchAction.Type)
            {
                case MatchActionType.ColorBomb:
                    CandyData candyData = MatchCore.CreateCandyData(MatchCore.Level, type: this.Type, x: pos.x, y: pos.y);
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
