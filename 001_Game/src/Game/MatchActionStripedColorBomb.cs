/*
 * Resolves a striped candy swapped with a color bomb, in two timed phases. First, the bomb sends a
 * flying effect to every normal candy of the striped candy's color, and each one is turned into a
 * striped candy with a random axis. Second, after all the changes, each candy of that color is
 * activated in turn. Both phases are scheduled at once through GameModeBase.Ins.Delay. Time is the
 * sum of both phases plus extra padding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dorrimex.UI;
using Dorrimex.Sound;
using Dorrimex.Util;

namespace Game
{
    public class MatchActionStripedColorBomb : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.StripedColorBomb;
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
                return MatchCandyType.ColorBomb;
            }
        }

        public override void Eliminate()
        {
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

            // FromCandy is the striped candy, so its color, not the bomb's, chooses the targets.
            int colorValue = FromCandy.Value;
            //获取同颜色的糖果
            List<CandyData> candyDatas = MatchCore.GetCandies(candy =>
            {
                return candy.Value == colorValue && candy.Type == MatchCandyType.Normal;
            }, false, false);

            float intervialTime = GameSetting.Anime.MatchSpecailStripedColorBombIntervialTime;
            float delayTime = 0;
            // Flight duration equals the stagger interval, so candy i changes at time + interval *
            // (i + 1).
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
                        //变为条纹
                        MatchAxisType axisType = RandUtil.RandInt(0, 100) > 49 ? MatchAxisType.Horizontal : MatchAxisType.Vertical;
                        MatchUtil.Change(temp, MatchCandyType.Striped, colorValue, 1, 1, axisType);
                        temp.Item.SpawnFx(GameSetting.Fx.EliminateColorBombTarget);
                        MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, Setting.Se);
                        temp.Item.AnimaTweenShakeActive.Play();
                    }, flyTime);
                }, time + delayTime);
            }

            // With n targets, this moves the clock to time + interval * n + ChangeTime / 2. That
            // is half a change animation after the last change fires, so every change comes before
            // the first activation.
            time += delayTime + flyTime + GameSetting.Anime.ChangeTime / 2;
            //变化后再把条纹激活
            candyDatas = MatchCore.GetCandies(candy =>
            {
                return candy.Setting.IsColorful && candy.Value == colorValue;
            }, false, false);
            for (int i = 0; i < candyDatas.Count; i++)
            {
                delayTime = intervialTime * i;
                CandyData temp = candyDatas[i];
                // Each candy is held with Lock from now until its own activation fires.
                temp.Lock = true;
                GameModeBase.Ins.Delay(() =>
                {
                    temp.Lock = false;
                    MatchCore.EliminateOrActivate(temp);
                    temp.Item.AnimaTweenShakeActive.Stop();
                    // A candy that the first call left activated but not eliminated gets a second
                    // call in the same step.
                    if(temp.IsActived && !temp.IsEliminated)
                    {
                        MatchCore.EliminateOrActivate(temp);
                    }
                }, time + delayTime);
            }



            time += delayTime + GameSetting.Anime.MatchStripedIntervialTime * 9; //因为其他激活时的特效还要一定时间，所以多加了一些时间
            Time = time + 0.1f;
        }
    }
}
