/*
 * Resolves a color bomb swapped with a normal candy by sending a flying effect from the bomb to
 * every colorful candy of the normal candy's color. Each target is then cleared, along with its
 * surroundings. Targets are staggered by one interval. Each flight lasts one interval before its
 * hit, so the scoring and the total Time are computed right away while the hits play out through
 * nested delays.
 */
using System.Collections.Generic;
using UnityEngine;
using Dorrimex.UI;
using Dorrimex.Sound;
using Dorrimex.Util;

namespace Game
{
    public class MatchActionColorBombNormal : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.ColorBombNormal;
            }
        }

        public override MatchCandyType FromType
        {
            get
            {
                return MatchCandyType.ColorBomb;
            }
        }

        public override MatchCandyType ToType
        {
            get
            {
                return MatchCandyType.Normal;
            }
        }

        public override void Eliminate()
        {
            // FromCandy and ToCandy pick the candies by type, so the bomb is found whichever way
            // round the swap was made.
            CandyData bombCandy = FromCandy;
            CandyData candyData = ToCandy;
            int colorIndex = candyData.Value;
            //轮盘爆炸时清除所有相应颜色
            Color color = candyData.Color;
            //移动碰撞
            float time = 0;
            float specialPairTime = MatchUtil.MatchSpecialPair(From, To);
            From.Item.SpawnFx(GameSetting.Fx.EliminateColorBomb);
            time = specialPairTime;
            GameModeBase.Ins.Delay(() =>
            {
                MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_MatchSpecial_2);
            }, time);

            // The filter compares Value, which is the normal candy's color index, and keeps only
            // candies whose setting is colorful.
            List<CandyData> candyDatas = MatchCore.GetCandies(item =>
            {
                return item.Setting.IsColorful && item.Value == colorIndex;
            }, false, false);

            int count = candyDatas.Count;
            float intervialTime = GameSetting.Anime.MatchSpecailColorBombNormalIntervialTime;
            float flyTime = GameSetting.Anime.MatchSpecailColorBombNormalFlyTime;
            // Flight duration and stagger use the same interval, so target i launches at time +
            // interval * i and is hit one interval later.
            float currIntervialTime = intervialTime;
            for (int i = 0; i < candyDatas.Count; i++)
            {
                // This overwrites the configured fly time with the launch offset. With no targets,
                // flyTime keeps the configured value.
                flyTime = intervialTime * i;
                CandyData temp = candyDatas[i];
                GameModeBase.Ins.Delay(() =>
                {
                    bombCandy.Item.SpawnMoveFx(GameSetting.Fx.EliminateColorBombFly, temp.Ground.Item.transform.position, currIntervialTime,
                        GameSetting.Anime.MatchSpecailColorBombFlyCurve);
                    GameModeBase.Ins.Delay(() =>
                    {
                        temp.Item.SpawnFx(GameSetting.Fx.EliminateColorBombTarget);
                        MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, Setting.Se);
                        MatchCore.EliminateAround(temp);
                        MatchCore.EliminateOrActivate(temp);
                    }, currIntervialTime);
                }, time + flyTime);
            }

            // With collision 0.3, interval 0.05 and 4 targets, the last launch is at 0.45 and its
            // hit at 0.5; with the 0.01 below, Time is 0.51.
            time += flyTime + currIntervialTime;
            //分数计算
            int score = FromCandy.Score.EliminateOtherScore * count * count;
            MatchUtil.AddScore(FromCandy, score, color);

            Time = time + 0.01f;
        }
    }
}
