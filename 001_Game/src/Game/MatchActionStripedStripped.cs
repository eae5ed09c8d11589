/*
 * Resolves a swap of two striped candies. After the collision, it clears the full row and column
 * through the From candy's cell. Every candy removed scores EliminateOtherScore in From's color.
 * Time is the collision length, plus the duration returned by EliminateLine, plus one striped
 * interval.
 */
using UnityEngine;
using Dorrimex.Util;
using Dorrimex.Sound;
using Dorrimex.UI;

namespace Game
{
    public class MatchActionStripedStripped : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.StripedStriped;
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
                return MatchCandyType.Striped;
            }
        }

        public override void Eliminate()
        {
            CandyBoard.Ins.Shake(GameSetting.Anime.SpecialCandyMatchShakeArgs, GameSetting.Anime.SpecialCandyMatchShakeTime);
            //移动碰撞
            float time = 0;

            CandyData candyData = From;

            Color color = candyData.Color;
            //移动碰撞
            float specialPairTime = MatchUtil.MatchSpecialPair(From, To);
            time = specialPairTime;

            GameModeBase.Ins.Delay(() =>
            {
                MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_MatchSpecial_2);
            }, time);

            // Clearing starts at specialPairTime, once the collision ends, and the returned line
            // duration extends the clock.
            time += MatchUtil.EliminateLine(candyData, MatchAxisType.Both, specialPairTime, candy =>
            {
                MatchUtil.AddScore(candy, Score.EliminateOtherScore, color);
            });

            // Two copies of the effect at 0 and 90 degrees mark the horizontal and vertical lines,
            // both delayed until the collision ends.
            candyData.Item.SpawnFx(Setting.Fx, 0, specialPairTime);
            candyData.Item.SpawnFx(Setting.Fx, 90, specialPairTime);
            MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, Setting.Se);

            time += GameSetting.Anime.MatchStripedIntervialTime;
            Time = time + 0.01f;
        }
    }
}
