/*
 * Clone blocks spread over the board at most once per turn. After a player operation, a turn-over
 * picks a random Clone or CloneSpawner block and finds a candy next to it in the same row or
 * column that it may eat. It shrinks that candy away and grows a new Clone block in that cell. The
 * steps coordinate through flags in MatchCore.Status. When an elimination leaves no live clone on
 * top of any ground, spreading is paused for three turns.
 */
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class MatchBlockClone : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.Clone; } }
        #endregion

        #region SpawnOut Function
        /// <summary>
        /// Clears the per-turn flags, as the spawner's BeforeMatch also does. The pause counter and
        /// NeedPause are kept, so a pause can span several turns.
        /// </summary>
        public override float BeforeMatch(BlockData blockData)
        {
            MatchCore.Status.BlockCloneEliminateCloneThisTurn = false;
            MatchCore.Status.BlockCloneHandleCreateClone = false;
            MatchCore.Status.BlockCloneHandleOperate = false;
            MatchCore.Status.BlockCloneHandlePause = false;
            return 0f;
        }

        /// <summary>
        /// Marks that the player acted this turn; without this mark OnTurnOver never spreads.
        /// </summary>
        public override float OnOperate(BlockData blockData)
        {
            base.OnOperate(blockData);
            MatchCore.Status.BlockCloneHandleOperate = true;
            return 0f;
        }

        /// <summary>
        /// Checks the pause first, so the shared pause counter advances even on turns that the
        /// later checks would skip anyway.
        /// </summary>
        public override float OnTurnOver(BlockData blockData)
        {
            if (HandlePause()) return 0f;
            if (MatchCore.Status.BlockCloneEliminateCloneThisTurn) return 0f;
            if (MatchCore.Status.BlockCloneHandleCreateClone) return 0f;
            if (!MatchCore.Status.BlockCloneHandleOperate) return 0f;

            return ReplaceCandyItem();
        }
        public override float EliminateSelf(BlockData blockData)
        {
            if (blockData != null && !blockData.IsEliminated)
            {
                // Only a block not yet eliminated counts as a clone loss, and a loss blocks
                // spreading for the rest of this turn.
                MatchCore.Status.BlockCloneEliminateCloneThisTurn = true;
            }
            float matchTime = base.EliminateSelf(blockData);

            List<BlockData> clones = new List<BlockData>();
            MatchCore.ForEachGround(delegate (GroundData ground)
            {
                BlockData block = ground.TopBlock;
                if (block == null)
                    return;
                if (block.Type != MatchBlockType.Clone || block.IsEliminated)
                    return;
                clones.Add(ground.TopBlock);
            });

            // With no live clone tops left, a pause is armed unless one is already running.
            if (clones.Count == 0 && !MatchCore.Status.BlockCloneNeedPause)
            {
                MatchCore.Status.BlockCloneNeedPause = true;
            }
            return matchTime;
        }

        /// <summary>
        /// Returns true while a pause is armed. The HandlePause flag lets only the first call in a
        /// turn count. Trace: the counter goes from 0 to 1, then from 1 to 2, then to 3, which
        /// resets it to 0 and clears NeedPause. All three calls return true, and the fourth turn
        /// returns false.
        /// </summary>
        public static bool HandlePause()
        {
            if (MatchCore.Status.BlockCloneNeedPause)
            {
                if (!MatchCore.Status.BlockCloneHandlePause)
                {
                    MatchCore.Status.BlockCloneHandlePause = true;
                    MatchCore.Status.BlockClonePauseCounter++;
                    if (MatchCore.Status.BlockClonePauseCounter > 2)
                    {
                        MatchCore.Status.BlockClonePauseCounter = 0;
                        MatchCore.Status.BlockCloneNeedPause = false;
                    }
                }
                return true;
            }
            return false;
        }

        public static float ReplaceCandyItem()
        {
            // Set before the search, so other OnTurnOver calls in this turn return early even if
            // nothing can be eaten.
            MatchCore.Status.BlockCloneHandleCreateClone = true;

            List<BlockData> clones = new List<BlockData>();
            List<BlockData> cloneSpawners = new List<BlockData>();

            MatchCore.ForEachGround(delegate (GroundData ground)
            {
                if (ground.TopBlock == null)
                    return;
                if (ground.TopBlock.Type == MatchBlockType.Clone)
                    clones.Add(ground.TopBlock);
                if (ground.TopBlock.Type == MatchBlockType.CloneSpawner)
                    cloneSpawners.Add(ground.TopBlock);
            });
            clones.AddRange(cloneSpawners);
            if (clones.Count == 0) return 0;

            BlockData clone = null;

            List<CandyData> eatOptions = new List<CandyData>();
            // A cell whose top block sorts at or below the Clone type's place in the sorting-order
            // list is not edible.
            int blockMinOrderInLayer = GameSetting.Block.SortingOrder.IndexOf(MatchBlockType.Clone);
            // Tries random candidates without repeats until one has an edible neighbour or no
            // candidates remain.
            do
            {
                clone = clones.Random();
                int x = clone.X, y = clone.Y;
                eatOptions.Clear();
                for (int i = x - 1; i <= x + 1; i++)
                {
                    for (int j = y - 1; j <= y + 1; j++)
                    {
                        if (i < 0 || i >= MatchCore.Width) continue;
                        if (j < 0 || j >= MatchCore.Height) continue;
                        // Skips diagonal cells; the clone's own cell passes this test.
                        if (i != x && j != y) continue;
                        GroundData groundData = MatchCore.GroundDatas[i, j];
                        if (groundData.TopBlock != null)
                            if (groundData.TopBlock.SortingOrder <= blockMinOrderInLayer)
                                continue;
                        CandyData candyData = MatchCore.CandyDatas[i, j];
                        if (candyData == null) continue;
                        if (candyData.Type != MatchCandyType.Normal && candyData.Type != MatchCandyType.PortableMultilayerBlocker) continue;
                        eatOptions.Add(candyData);
                    }
                }
                clones.Remove(clone);
            } while (eatOptions.Count == 0 && clones.Count > 0);
            if (eatOptions.Count == 0) return 0;

            #region 吃糖动画
            CandyData eatCandy = eatOptions.Random();
            CandyItem candyItem = MatchCore.CandyDatas[eatCandy.X, eatCandy.Y].Item;

            TweenScale.Begin(candyItem.AnimaTweenScale, candyItem.gameObject, Vector3.zero, GameSetting.Anime.EliminateTime, GameSetting.Anime.EliminateCurve);
            // When the shrink ends, the candy item is despawned and a Clone block grows in from
            // zero scale in its place.
            GameModeBase.Ins.Delay(delegate ()
            {
                MatchCore.DespawnCandyItem(candyItem);

                BlockData blockData = MatchCore.CreateBlockData(MatchCore.Level, MatchBlockType.Clone, eatCandy.X, eatCandy.Y, 0, true);
                BlockItem blockItem = MatchCore.SpawnBlockItem(blockData);
                blockItem.transform.SetLocalScale(0f);

                TweenScale.Begin(blockItem.AnimaTweenScale, blockItem.gameObject, Vector3.one, GameSetting.Anime.SpawnTime, GameSetting.Anime.SpawnCurve);
            }, GameSetting.Anime.EliminateTime);
            #endregion

            // Covers the shrink and then the grow; for example, EliminateTime 0.3 and SpawnTime
            // 0.2 give 0.51.
            return GameSetting.Anime.SpawnTime + GameSetting.Anime.EliminateTime + 0.01f;
        }
        #endregion
    }
}
