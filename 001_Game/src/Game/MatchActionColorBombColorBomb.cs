/*
 * Resolves a swap of two color bombs by clearing the whole board one cell after another once the
 * collision animation ends. Each cell hit is queued through GameModeBase.Ins.Delay. The score,
 * which rises with the square of the number of hits, and the total duration stored in Time are
 * both worked out right away from the loop's counters.
 */
using UnityEngine;
using Dorrimex.UI;
using Dorrimex.Util;
using Dorrimex.Sound;

namespace Game
{
    public class MatchActionColorBombColorBomb : MatchActionSpecialPairBase
    {
        public override MatchActionSpecialPairType PairType
        {
            get
            {
                return MatchActionSpecialPairType.ColorBombColorBomb;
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
                return MatchCandyType.ColorBomb;
            }
        }

        public override void Eliminate()
        {
            //消除所有颜色
            CandyBoard.Ins.Shake(GameSetting.Anime.SpecialCandyMatchShakeArgs, GameSetting.Anime.SpecialCandyMatchShakeTime);
            float time = 0;
            //移动碰撞
            CandyData candyData = From;
            CandyData bombCandy = To;
            float specialPairTime = MatchUtil.MatchSpecialPair(candyData, bombCandy);

            candyData.Item.SpawnFx(GameSetting.Fx.EliminateColorBombColorBomb);
            time += specialPairTime;

            GameModeBase.Ins.Delay(() =>
            {
                MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_MatchSpecial_2);
            }, time);

            // index counts only the cells that queue a removal, so empty cells add no gap: the
            // n-th removal fires at collision time + interval * n.
            int index = 0;
            float intervial = GameSetting.Anime.MatchSpecailColorBombColorBombIntervialTime;
            float delayTime = 0;
            //消除所有颜色
            float timeWait = time;
            // Each ground cell gets at most one scheduled removal, checked in this order: a
            // covering block, then a candy, then any other block.
            MatchCore.ForEachGround(groundData =>
            {
                delayTime = intervial * index;
                float timeAll = delayTime + timeWait;

                //消除墙
                BlockData block = groundData.TopBlock;
                // A block that covers the candy is removed instead of the candy, and return skips
                // the candy so the cell is hit only once.
                if (block != null && block.IsCoverCandy)
                {
                    GameModeBase.Ins.Delay(() =>
                    {
                        MatchCore.EliminateBlockForce(block);
                    }, timeAll);
                    index++;
                    return;
                }

                CandyData candy = MatchCore.CandyDatas[groundData.X, groundData.Y];
                if (candy != null)
                {
                    GameModeBase.Ins.Delay(() =>
                    {
                        MatchUtil.EliminateCandy(candy, 0, true, fx: true);
                        candy.Item.SpawnFx(GameSetting.Fx.EliminateColorBombTarget);
                        MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, Setting.Se);
                    }, timeAll);
                    index++;
                }
                else if (block != null)//消除蛋糕
                {
                    GameModeBase.Ins.Delay(() =>
                    {
                        MatchCore.EliminateBlockForce(block);
                    }, timeAll);
                    index++;
                }

            }, false);

            // With 10 hits and EliminateOtherScore 5, the score is 5 * 10 * 10 = 500.
            int count = index;
            //分数计算
            int score = FromCandy.Score.EliminateOtherScore * count * count;
            MatchUtil.AddScore(FromCandy, score, FromCandy.Color);
            // delayTime keeps the value set at the last visited cell. That puts the end of Time at
            // the last queued hit, or one interval later if that cell was empty.
            time += delayTime;
            Time = time;
        }
    }
}
