/*
 * Holds the mutable state of one play session: counters for steps, score, turns and combos, the
 * candy and ground grids, the live level targets, and the pool of drop items still to be spawned.
 * Init must run first. It copies the level's grids so that play works on copies and not on the
 * level's own objects, links teleporter entrances to exits, and works out how many drop items the
 * targets need beyond those already placed. Enable and Disable then switch the targets on and off,
 * and a guard makes repeated calls do nothing. The derived properties compare Step and Score with
 * the level's limits.
 */
using System;
using System.Collections.Generic;
using GameClient;
using Dorrimex.Security;
using Dorrimex.Data.Json;
using Dorrimex.Util;

namespace Game
{
    /// <summary>
    /// 仅用于游戏操作，不用于配置关卡。
    /// </summary>
    [Serializable]
    public class GameStatus
    {
        #region Seriailzation fields

        public float Time;
        public LevelData Level;
        public cInt Step = 0;
        public cInt Score = 0;
        public cInt Turn = 0;
        public cInt MatchCombo = 0;
        public cInt EliminateCombo = 0;
        public cInt MatchTurnCombo = 0;
        public cBool IsExtraReward = false;

        public CandyData[,] Candy;
        public GroundData[,] Ground;
        public List<LevelTargetBase> Target;

        public cInt RefreshCount = 0;
        public cBool IsInGuideProcess = false;
        public cBool LevelComplete = false;

        /// <summary>
        /// 记录通关时的步数。
        /// </summary>
        public cInt CompleteStep = 0;

        public List<CandyData> DropItemPool = null;

        /// <summary>
        /// 掉落道具的个数(由棋盘生成时统计)。
        /// </summary>
        public cInt ExistDropItemCount = 0;

        /// <summary>
        /// 装载掉落道具的计数器。
        /// </summary>
        public cInt DropItemSpwanIntervialCount = 0;

        /// <summary>
        /// 由关卡目标触发游戏结束，剩余追加步数全部用完。
        /// </summary>
        public cBool IsZeroStepComplete = false;

        #endregion

        #region Contructors

        public GameStatus()
        {
            _isEnable = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 剩余步数。
        /// </summary>
        public int StepRemain
        {
            get
            {
                // Example: StepLimit 20 and Step 20 give 0. If Step exceeds StepLimit, the result
                // is negative.
                return Level.StepLimit - Step;
            }
        }

        public int Star
        {
            // Example: with thresholds 1000, 2000 and 3000, a Score of 2500 gives 2, and a Score
            // of exactly 2000 also gives 2.
            get
            {
                // Uses >=, as GameModeNormal.GameWin does when it saves the stars.
                if (Score >= Level.Score3)
                {
                    return 3;
                }
                else if (Score >= Level.Score2)
                {
                    return 2;
                }
                else if (Score >= Level.Score1)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// 关卡失败。
        /// </summary>
        public bool LevelFail
        {
            get
            {
                // Failure holds as soon as no steps remain, including at exactly zero.
                return StepRemain <= 0;
            }
        }

        /// <summary>
        /// 关卡目标通关。
        /// </summary>
        public bool LevelTargetComplete
        {
            get
            {
                bool result = true;

                // With steps left and an empty Target list, the loop never runs and the result
                // stays true.
                if (StepRemain < 0)
                {
                    result = false;
                }
                else
                {
                    for (int i = 0; i < Target.Count; i++)
                    {
                        LevelTargetBase target = Target[i];
                        if (!target.Complete)
                        {
                            result = false;
                            break;
                        }
                    }
                }

                return result;
            }
        }

        #endregion

        #region Methods

        public void Init(LevelData level)
        {
            Level = level;
            Candy = new CandyData[Level.Width, Level.Height];
            Ground = new GroundData[Level.Width, Level.Height];

            // Each target descriptor of the level is turned into its live target object, and these
            // objects are what Enable and Disable drive.
            Target = level.Targets.ConvertAll(target => target.GetLevelTarget());


            for (int x = 0; x < level.Width; x++)
            {
                for (int y = 0; y < level.Height; y++)
                {
                    CandyData candy = level.Candy[x, y];
                    if (candy != null)
                    {
                        // The candy is copied, not referenced, so changes made during play stay
                        // off level.Candy.
                        Candy[x, y] = CandyData.Copy(candy);
                    }
                    else
                    {
                        Candy[x, y] = null;
                    }

                    GroundData ground = level.Ground[x, y];
                    // Ground cells are copied without a null check, so every cell of level.Ground
                    // must be non-null.
                    Ground[x, y] = GroundData.Copy(ground);
                }
            }


            //生成初始不自动消除预处理（不会消除就走下去了）
            List<CandyData> supplys = MatchCore.GetCandies(candy => candy.RandomValue == true);
            // Only candies authored with RandomValue set are passed on for optimizing.
            MatchCore.SupplyOptimize(supplys);



            //处理传送门数据
            for (int x = 0; x < level.Width; x++)
            {
                for (int y = level.Height - 1; y >= 0; y--)
                {
                    // The links are built on the copied grounds, because GroundData.Copy does not
                    // carry the Teleporter link.
                    GroundData ground = Ground[x, y];
                    if (ground.IsTeleporterEnter)
                    {
                        GroundData teleporter = null;
                        for (int a = 0; a < level.Width; a++)
                        {
                            for (int b = level.Height - 1; b >= 0; b--)
                            {
                                GroundData otherGround = Ground[a, b];
                                //找同组的传送出口
                                if (otherGround.IsTeleporterExit && otherGround.TeleporterIndex == ground.TeleporterIndex)
                                {
                                    teleporter = otherGround;
                                    // This break leaves only the b loop, and the a loop keeps
                                    // scanning, so a matching exit in a later column replaces one
                                    // found earlier. An entrance with no matching exit keeps a
                                    // null Teleporter.
                                    break;
                                }
                            }
                        }

                        ground.Teleporter = teleporter;
                    }
                }
            }

            DropItemPool = new List<CandyData>();

            //因为掉落道具不会被自动补充，所以我们存储了一个掉落道具池

            //统计掉落道具需求
            Dictionary<int, int> dropItemDemandPair = new Dictionary<int, int>();
            for (int i = 0; i < Target.Count; i++)
            {
                if (Target[i].Type != LevelTargetType.CollectCandyItem)
                {
                    continue;
                }
                LevelTargetCollectCandyItem collect = Target[i] as LevelTargetCollectCandyItem;

                if (collect.CandyType != MatchCandyType.DropItem)
                {
                    continue;
                }

                // Demands for the same drop value add up. Two targets asking for 3 and 2 of value
                // 1 give 5.
                int oldCount = dropItemDemandPair.GetValue(collect.CandyValue, 0);
                int newCount = oldCount + collect.Count;

                dropItemDemandPair.AddOrReplace(collect.CandyValue, newCount);
            }


            //统计棋盘中已经存在的掉落道具
            Dictionary<int, int> dropItemExistedPair = new Dictionary<int, int>();
            for (int x = 0; x < level.Width; x++)
            {
                for (int y = 0; y < level.Height; y++)
                {
                    CandyData candy = level.Candy[x, y];
                    if (candy == null)
                    {
                        continue;
                    }

                    if (candy.Type == MatchCandyType.DropItem)
                    {
                        // Every drop item placed on the board is counted here, whether or not a
                        // target asks for it.
                        ExistDropItemCount++;
                        
                        int oldCount = dropItemExistedPair.GetValue(candy.Value, 0);
                        oldCount++;

                        dropItemExistedPair.AddOrReplace(candy.Value, oldCount);
                    }
                }
            }


            foreach (KeyValuePair<int, int> pair in dropItemDemandPair)
            {
                //获得需求量
                int needCount = pair.Value;

                //棋盘中已存在的
                int existedCount = dropItemExistedPair.GetValue(pair.Key, 0);

                //这么多需要补充
                int supplyCount = needCount - existedCount;

                // Example: 5 needed and 3 placed give 2 pooled candies. If more are placed than
                // needed, supplyCount is negative and the loop adds none.
                for (int i = 0; i < supplyCount; i++)
                {
                    // Pooled candies get position -1,-1 because they are not on the board yet.
                    CandyData candy = MatchCore.CreateCandyData(level, MatchCandyType.DropItem, -1, -1, pair.Key, MatchAxisType.None);
                    DropItemPool.Add(candy);
                }
            }
        }

        private bool _isEnable;

        public void Enable()
        {
            // The guard makes repeated Enable calls do nothing, and the constructor starts the
            // status disabled.
            if (_isEnable)
            {
                return;
            }
            _isEnable = true;

            Target.ForEach(target => target.Enable());
        }

        public void Disable()
        {
            if (!_isEnable)
            {
                return;
            }
            _isEnable = false;

            Target.ForEach(target => target.Disable());
        }

        /// <summary>
        /// 大本营前半局分身消除的格子
        /// </summary>
        public bool BlockCloneEliminateCloneThisTurn = false;
        public bool BlockCloneHandleOperate = false;
        public bool BlockCloneHandleCreateClone = false;
        public bool BlockCloneNeedPause = false;
        public bool BlockCloneHandlePause = false;
        public int BlockClonePauseCounter = 0;

        #endregion
    }
}
