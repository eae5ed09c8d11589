/*
 * Resolves a striped candy swapped with a wrapped candy by clearing a band three rows wide, then a
 * band three columns wide, both centred on the From cell. Each phase waits for the longest of its
 * three EliminateLine durations. Every candy removed scores EliminateOtherScore in From's color.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dorrimex.Util;
using Dorrimex.Sound;
using Dorrimex.UI;

namespace Game
{
    public class MatchActionStripedWrapped : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.StripedWrapped;
            }
        }

        public override MatchCandyType FromType
        {
            get
            {
                return MatchCandyType.Striped;
            }
        }

        public override MatchCandyType ToType
        {
            get
            {
                return MatchCandyType.Wrapped1;
            }
        }

        public override void Eliminate()
        {
            CandyBoard.Ins.Shake(GameSetting.Anime.SpecialCandyMatchShakeArgs, GameSetting.Anime.SpecialCandyMatchShakeTime);
            //移动碰撞
            float time = 0;
            //移动碰撞
            float specialPairTime = MatchUtil.MatchSpecialPair(From, To);
            time += specialPairTime;

            GameModeBase.Ins.Delay(() =>
            {
                MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_MatchSpecial_2);
            }, time);

            List<float> times = new List<float>();
            CandyData candyData = From;
            Color color = candyData.Color;
            // i is the column and j the row. GroundItems is indexed [i, j], so rows are checked
            // against Height and columns against Width.
            int i = candyData.X, j = candyData.Y;
            Action<CandyData> callback = candy =>
            {
                MatchUtil.AddScore(candy, Score.EliminateOtherScore, color);
            };

            float lineTime = 0;
            lineTime = MatchUtil.EliminateLine(candyData, MatchAxisType.Horizontal, specialPairTime, callback);
            times.Add(lineTime);
            MatchUtil.SpawnFx(Setting.Fx, MatchCore.GroundItems[i, j].transform.position, 0, specialPairTime);
            // Neighbouring rows and columns are cleared even at the board edge. Only the effect
            // spawn below checks the bounds.
            lineTime = MatchUtil.EliminateLine(i, j - 1, MatchAxisType.Horizontal, specialPairTime, false, callback);
            times.Add(lineTime);
            if (j - 1 >= 0) //加特效
            {
                MatchUtil.SpawnFx(Setting.Fx, MatchCore.GroundItems[i, j - 1].transform.position, 0, specialPairTime);
            }
            lineTime = MatchUtil.EliminateLine(i, j + 1, MatchAxisType.Horizontal, specialPairTime, false, callback);
            times.Add(lineTime);
            if (j + 1 < MatchCore.Height) //加特效
            {
                MatchUtil.SpawnFx(Setting.Fx, MatchCore.GroundItems[i, j + 1].transform.position, 0, specialPairTime);
            }

            // The vertical phase waits for the longest horizontal line, not their sum, because the
            // three rows clear in parallel.
            float delayTime = times.Max();
            times.Clear();
            time += delayTime;
            time += GameSetting.Anime.MatchThreeTime;

            // The vertical lines start right after the horizontal ones, without the MatchThreeTime
            // that was just added to time.
            lineTime = MatchUtil.EliminateLine(candyData, MatchAxisType.Vertical, specialPairTime + delayTime, callback);
            times.Add(lineTime);
            MatchUtil.SpawnFx(Setting.Fx, MatchCore.GroundItems[i, j].transform.position, 90, specialPairTime + delayTime);
            lineTime = MatchUtil.EliminateLine(i - 1, j, MatchAxisType.Vertical, specialPairTime + delayTime, false, callback);
            times.Add(lineTime);
            if (i - 1 >= 0)//加特效
            {
                MatchUtil.SpawnFx(Setting.Fx, MatchCore.GroundItems[i - 1, j].transform.position, 90, specialPairTime + delayTime);
            }
            lineTime = MatchUtil.EliminateLine(i + 1, j, MatchAxisType.Vertical, specialPairTime + delayTime, false, callback);
            times.Add(lineTime);
            if (i + 1 < MatchCore.Width)
            {
                MatchUtil.SpawnFx(Setting.Fx, MatchCore.GroundItems[i + 1, j].transform.position, 90, specialPairTime + delayTime);
            }
            delayTime = times.Max();
            time += delayTime;
            time += GameSetting.Anime.MatchThreeTime;

            // With collision 0.3, horizontal max 0.4, MatchThreeTime 0.2 and vertical max 0.5,
            // Time is 0.3 + 0.4 + 0.2 + 0.5 + 0.2 + 0.01 = 1.61.
            Time = time + 0.01f;
        }
    }
}
