/*
 * Resolves a wrapped candy swapped with a color bomb in two timed phases. First, the bomb sends a
 * flying effect to every normal candy of the wrapped candy's color, and each target becomes a
 * Wrapped1 candy. Second, after all changes, every colorful candy of that color is activated in
 * turn. Both phases are scheduled at once through GameModeBase.Ins.Delay, and Time adds
 * MatchWrappedTime plus padding for the last blasts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dorrimex.UI;
using Dorrimex.Sound;
using Dorrimex.Util;

namespace Game
{
    public class MatchActionWrappedColorBomb : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.WrappedColorBomb;
            }
        }

        public override MatchCandyType FromType
        {
            get
            {
                return MatchCandyType.Wrapped1;
            }
        }

        public override MatchCandyType ToType
        {
            get
            {
                return MatchCandyType.ColorBomb;
            }
        }

        public override void Eliminate()
        {
            CandyBoard.Ins.Shake(GameSetting.Anime.SpecialCandyMatchShakeArgs, GameSetting.Anime.SpecialCandyMatchShakeTime);
            CandyData bombCandy = ToCandy;
            //碰撞时间
            float time = 0;
            float specialPairTime = MatchUtil.MatchSpecialPair(From, To);

            //碰撞效果
            From.Item.SpawnFx(GameSetting.Fx.EliminateColorBomb);
            time = specialPairTime;

            GameModeBase.Ins.Delay(() =>
            {
                MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_MatchSpecial_2);
            }, time);

            // FromCandy is the wrapped candy, either Wrapped1 or Wrapped2, so its color chooses
            // the targets.
            int colorValue = FromCandy.Value;
            //获取同颜色的糖果
            List<CandyData> candyDatas = MatchCore.GetCandies(candy =>
            {
                return candy.Value == colorValue && candy.Type == MatchCandyType.Normal;
            }, false, false);

            float intervialTime = GameSetting.Anime.MatchSpecailWrappedColorBombIntervialTime;
            float delayTime = 0;
            // Flight duration equals the stagger interval, so target i changes at time + interval
            // * (i + 1).
            float flyTime = intervialTime;

            for (int i = 0; i < candyDatas.Count; i++)
            {
                delayTime = intervialTime * i;
                CandyData temp = candyDatas[i];
                GameModeBase.Ins.Delay(() =>
                {
                    bombCandy.Item.SpawnMoveFx(GameSetting.Fx.EliminateColorBombFly, temp.Ground.Item.transform.position, flyTime, GameSetting.Anime.MatchSpecailColorBombFlyCurve);
                    GameModeBase.Ins.Delay(() =>
                    {
                        //变为炸弹
                        MatchUtil.Change(temp, MatchCandyType.Wrapped1, colorValue, 1, 2);
                        temp.Item.SpawnFx(GameSetting.Fx.EliminateColorBombTarget);
                        temp.Item.AnimaTweenShakeActive.Play();
                        MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, Setting.Se);
                    }, flyTime);
                }, time + delayTime);
            }

            // With n targets, activation begins at time + interval * n + ChangeTime / 1.9,
            // slightly more than half a change animation after the last change.
            time += delayTime + flyTime + GameSetting.Anime.ChangeTime / 1.9f;
            //变化后再把炸弹激活

            candyDatas = MatchCore.GetCandies(candy =>
            {
                return candy.Setting.IsColorful && candy.Value == colorValue;
            }, false, false);
            for (int i = 0; i < candyDatas.Count; i++)
            {
                delayTime = intervialTime * i;
                CandyData temp = candyDatas[i];
                GameModeBase.Ins.Delay(() =>
                {
                    MatchCore.EliminateOrActivate(temp);
                    temp.Item.AnimaTweenShakeActive.Stop();
                    // A candy left activated but not eliminated by the first call is called a
                    // second time in the same step.
                    if(temp.IsActived && !temp.IsEliminated)
                    {
                        MatchCore.EliminateOrActivate(temp);
                    }
                }, time + delayTime);
            }

            time += delayTime + GameSetting.Anime.MatchWrappedTime;
            Time = time + 0.1f;
        }
    }
}
