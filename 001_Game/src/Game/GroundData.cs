/*
 * Represents the ground of one board cell: its serialized stack of obstacles, the drop and
 * teleporter flags, and derived lock rules. The last entry in Blocks is treated as the top block,
 * and the lock properties and PersistCandy consult only that block, so SortBlocks decides which
 * obstacle governs the cell. Candy and BlockSpecialCandy reach into the current game state for the
 * candy on this cell. Copy builds a detached cell for a new play session.
 */
using System;
using System.Collections.Generic;
using Dorrimex.Data.Json;
using Dorrimex.Security;
using Dorrimex.Util;

namespace Game
{
    [Serializable]
    public class GroundData : GridData
    {
        #region Seriailzation fields

        public List<BlockData> Blocks = new List<BlockData>();

        /// <summary>
        /// 下次生成时，不需要從spawnPoint進行生成
        /// </summary>
        public bool IsDropBottom;

        #endregion

        #region Properties

        public int TeleporterIndex
        { 
            get;
            set; 
        }

        public bool IsTeleporterEnter
        {
            get;
            set;
        }

        public bool IsTeleporterExit
        {
            get;
            set;
        }

        public CandyData Candy
        {
            get
            {
                // Reads the live status grid, so the result is the session's candy for this cell
                // and not the level's authored one.
                return GameModeBase.Ins.Status.Candy[X, Y];
            }
        }

        [JsonIgnore]
        public GroundItem Item { get; set; }

        /// <summary>
        /// 底部， = true的格子不會有生成
        /// </summary>
        [JsonIgnore]
        public bool IsBottom
        {
            get;
            set;
        }

        [JsonIgnore]
        public bool IsTeleporter
        {
            get
            {
                return IsTeleporterEnter || IsTeleporterExit ;
            }
        }

        /// <summary>
        /// 传送门对应格子
        /// </summary>
        [JsonIgnore]
        public GroundData Teleporter
        {
            get;
            set;
        }

        [JsonIgnore]
        public bool HasBlock
        {
            get
            {
                return TopBlock != null;
            }
        }

        [JsonIgnore]
        public BlockData TopBlock
        {
            get
            {
                // Only the last block is examined. If it is eliminated, the cell reports no top
                // block even when earlier blocks remain.
                BlockData block = Blocks.Last();

                if (block == null || block.IsEliminated)
                {
                    return null;
                }
                return block;
            }
        }

        [JsonIgnore]
        public bool LockGround
        {
            get
            {
                if (TopBlock == null)
                {
                    return false;
                }
                return TopBlock.Setting.LockGround;
            }
        }

        [JsonIgnore]
        public bool LockOperate
        {
            get
            {
                if (TopBlock == null)
                {
                    return false;
                }
                return TopBlock.Setting.LockOperate;
            }
        }

        [JsonIgnore]
        public bool LockMatch
        {
            get
            {
                if (TopBlock == null)
                {
                    return false;
                }
                return TopBlock.Setting.LockMatch;
            }
        }

        [JsonIgnore]
        public bool PersistCandy
        {
            get
            {
                // Only obstacles that cover the candy can keep it in place.
                if (TopBlock == null ||!TopBlock.IsCoverCandy)
                {
                    return false;
                }
                return TopBlock.Setting.PersistCandy;
            }
        }

        /// <summary>
        /// 表示格子上是否有能阻隔特殊糖果效果的物件。
        /// </summary>
        [JsonIgnore]
        public bool BlockSpecialCandy
        {
            get
            {
                BlockData block = TopBlock;
                bool blockResult = (block != null && block.Setting.BlockSpecialCandy);
                // A covering block decides the result on its own. A non-covering block's setting
                // is ignored, and the candy underneath decides instead.
                if (block != null && block.IsCoverCandy)
                {
                    return blockResult;
                }
                //=====================================================================
                //障碍物不在格子上
                //=====================================================================
                CandyData candy = MatchCore.CandyDatas[X, Y];
                // This reads MatchCore.CandyDatas rather than GameStatus.Candy, and a missing or
                // eliminated candy never blocks.
                return candy != null && !candy.IsEliminated && candy.Setting.BlockSpecialCandy;
            }
        }

        #endregion

        #region Methods

        public void SortBlocks()
        {
            Blocks.Sort((b1, b2) =>
            {
                // Sorts in descending order of Setting.SortingOrder, so the block with the
                // smallest value ends up last and becomes TopBlock. This uses the setting's order,
                // not BlockData.SortingOrder.
                return b2.Setting.SortingOrder - b1.Setting.SortingOrder;
            });
        }

        public static GroundData Copy(GroundData ground)
        {
            // The Teleporter link and Item are not copied, and GameStatus.Init rebuilds the link
            // after copying every cell.
            GroundData newGround = new GroundData() { X = ground.X, Y = ground.Y, Value = ground.Value, IsDropBottom = ground.IsDropBottom, IsBottom = ground.IsBottom, IsTeleporterEnter = ground.IsTeleporterEnter, IsTeleporterExit = ground.IsTeleporterExit, TeleporterIndex = ground.TeleporterIndex };

            for (int i = 0; i < ground.Blocks.Count; i++)
            {
                // Each block goes through BlockData.Copy, which creates a new object, so the new
                // cell does not share BlockData objects with the source.
                newGround.Blocks.Add(BlockData.Copy(ground.Blocks[i]));
            }

            return newGround;
        }
        #endregion
    }
}
