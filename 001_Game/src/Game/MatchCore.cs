/*
 * Keeps the shared state and rules of a match-three board: a static constructor builds one
 * registry each of match actions, piece kinds and block kinds, and the other members reach through
 * Game and CandyBoard to the level, the status grids and the view grids. Two grids indexed [x, y]
 * are kept in step, CandyItems for views and Status.Candy for data, and the spawn, despawn and
 * move helpers write both together. Row 0 is the top of the board and grid Y grows downward, while
 * world-space Y grows upward. Swap probes set From and To, run the enabled match actions and then
 * undo the swap. DropAndSupply later moves pieces down round by round, feeds new ones in from the
 * top and returns how many animation steps the result needs. Game and CandyBoard must be assigned
 * before any grid or level member is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dorrimex.Util;


namespace Game
{
    /// <summary>
    /// All state is static, so the class serves a single board at a time. The grid and level
    /// properties resolve through Game or CandyBoard on every read instead of caching a reference.
    /// </summary>
    public static class MatchCore
    {
        /// <summary>
        /// Order matters here. CheckMatch, CheckMatchByMove and GetMatch walk this list front to
        /// back, and GetMatch drops any later match that shares a piece with one already accepted,
        /// so earlier action kinds win overlaps.
        /// </summary>
        public static List<MatchActionBase> MatchActionList;
        /// <summary>
        /// Keyed by each action's Type. ToDictionary throws on a repeated key, so every action in
        /// the list must report a distinct Type.
        /// </summary>
        public static Dictionary<MatchActionType, MatchActionBase> MatchActionDic;

        /// <summary>
        /// Holds one shared instance per piece kind. SpawnWithMatch finds the kind through the
        /// dictionary below rather than by scanning this list.
        /// </summary>
        public static List<MatchCandyBase> MatchCandyList;
        /// <summary>
        /// Built the same way as MatchActionDic, so each piece kind must report a distinct Type.
        /// </summary>
        public static Dictionary<MatchCandyType, MatchCandyBase> MatchCandyDic;

        /// <summary>
        /// Holds one shared instance per block kind, indexed by Type in the dictionary that
        /// follows, which likewise needs distinct Types.
        /// </summary>
        public static List<MatchBlockBase> MatchBlockList; 
        public static Dictionary<MatchBlockType, MatchBlockBase> MatchBlockDic;

        /// <summary>
        /// Runs once, before the first use of any MatchCore member. An exception here, such as a
        /// duplicate Type key, surfaces as a TypeInitializationException and leaves the class
        /// unusable for the rest of the run.
        /// </summary>
        static MatchCore()
        {
            // Sets the order in which match kinds are evaluated; see the note on MatchActionList
            // for how position decides which overlapping match is kept.
            MatchActionList = new List<MatchActionBase>()
            {
                new MatchActionExtra(),
                new MatchActionActive(),
                new MatchActionSpecialPair(),
                new MatchActionColorBomb(),
                new MatchActionWrapped(),
                new MatchActionStriped(),
                new MatchActionSquare(),
                new MatchActionThree(),
            };
            MatchActionDic = MatchActionList.ToDictionary(matchAction => matchAction.Type);

            MatchCandyList = new List<MatchCandyBase>()
            {
                new MatchCandyNormal(),
                new MatchCandyStriped(),
                new MatchCandyWrapped1(),
                new MatchCandyWrapped2(),
                new MatchCandyColorBomb(),
                new MatchCandyDropItem(),
                new MatchCandyPortableMultilayerBlocker(),
            };
            MatchCandyDic = MatchCandyList.ToDictionary(matchCandy => matchCandy.Type);

            MatchBlockList = new List<MatchBlockBase>()
            {
                new MatchBlockTopLocker2(),
                new MatchBlockTopLocker1(),
                new MatchBlockTopHolder2(),
                new MatchBlockTopHolder1(),
                new MatchBlockTopMultilayerBlocker6(),
                new MatchBlockTopMultilayerBlocker5(),
                new MatchBlockTopMultilayerBlocker4(),
                new MatchBlockTopMultilayerBlocker3(),
                new MatchBlockTopMultilayerBlocker2(),
                new MatchBlockTopMultilayerBlocker1(),
                new MatchBlockClone(),
                new MatchBlockCloneSpawner(),
                new MatchBlockBottomMultilayer2(),
                new MatchBlockBottomMultilayer1(), 
                new MatchBlockMultilayerBlocker10(),
                new MatchBlockMultilayerBlocker9(),
                new MatchBlockMultilayerBlocker8(),
                new MatchBlockMultilayerBlocker7(),
                new MatchBlockMultilayerBlocker6(),
                new MatchBlockMultilayerBlocker5(),
                new MatchBlockMultilayerBlocker4(),
                new MatchBlockMultilayerBlocker3(),
                new MatchBlockMultilayerBlocker2(),
                new MatchBlockMultilayerBlocker1(),
            };
            MatchBlockDic = MatchBlockList.ToDictionary(matchBlock => matchBlock.Type);
        }

        /// <summary>
        /// When true, SpawnCandyItem and SpawnBlockItem rename spawned objects after their
        /// coordinates, for example "Item_3_0_Create", so they can be traced in the scene
        /// hierarchy.
        /// </summary>
        public static bool DebugLog => MatchLogger.DebugLog;
        
        /// <summary>
        /// Assigned by the running game mode. Level and Status are read through it, so it must be
        /// set before any of those or the data grids are used.
        /// </summary>
        public static GameModeBase Game { get; set; }
        /// <summary>
        /// Supplies the view grids and the spawn calls. Despawning goes through CandyBoard.Ins
        /// instead of this property.
        /// </summary>
        public static CandyBoard CandyBoard { get; set; }
        
        /// <summary>
        /// Throws NullReferenceException when Game is null, as do Status and every member built on
        /// them.
        /// </summary>
        public static LevelData Level => Game.Level;
        public static GameStatus Status => Game.Status;

        /// <summary>
        /// CandyItems is written alongside Status.Candy everywhere in this class, so a view and its
        /// data always occupy the same cell.
        /// </summary>
        public static CandyItem[,] CandyItems => CandyBoard.Items;
        public static GroundItem[,] GroundItems => CandyBoard.Grids;

        /// <summary>
        /// A null entry in these data grids means an empty cell, or, for grounds, a hole with no
        /// ground at all.
        /// </summary>
        public static CandyData[,] CandyDatas => Status.Candy;
        public static GroundData[,] GroundDatas => Status.Ground;

        /// <summary>
        /// Board size comes from the level, not from the array lengths.
        /// </summary>
        public static int Width => Level.Width;
        public static int Height => Level.Height;

        /// <summary>
        /// Within this class, From and To are set only while a probe swap is applied in
        /// CheckMatchByMove or GetMatchByMove. They are reset to null once the swap is undone, so
        /// only code reached from inside those probes sees the trial pair.
        /// </summary>
        public static CandyData From { get; set; }
        public static CandyData To { get; set; }

        /// <summary>
        /// Grid Y grows downward, so an item2 lower on screen has a larger Y and yields Down: item1
        /// at (2,3) and item2 at (2,5) give Down. The cells need not be adjacent. A diagonal pair,
        /// or the same cell twice, gives None.
        /// </summary>
        public static MatchDirectionType GetDirection(CandyItem item1, CandyItem item2)
        {
            if (item1.X < item2.X && item1.Y == item2.Y) return MatchDirectionType.Right;
            if (item1.X > item2.X && item1.Y == item2.Y) return MatchDirectionType.Left;
            if (item1.X == item2.X && item1.Y < item2.Y) return MatchDirectionType.Down;
            if (item1.X == item2.X && item1.Y > item2.Y) return MatchDirectionType.Up;
            return MatchDirectionType.None;
        }
        
        /// <summary>
        /// Works in world space, where Y grows upward, so the sign test is the reverse of the grid
        /// overload. A drag from (0,0) to (3,-1) has |3| &gt; |1| and returns Right. Equal
        /// magnitudes fall to the vertical branch, and a zero-length drag returns Down.
        /// </summary>
        public static MatchDirectionType GetDirection(Vector3 startPos, Vector3 endPos)
        {
            var disX = endPos.x - startPos.x;
            var disY = endPos.y - startPos.y;

            if (Mathf.Abs(disX) > Mathf.Abs(disY))
            {
                if (disX > 0) return MatchDirectionType.Right;
                return MatchDirectionType.Left;
            }

            if (disY > 0) return MatchDirectionType.Up;
            return MatchDirectionType.Down;
        }

        /// <summary>
        /// Any of the three callbacks may be null. All candies are visited first, then each ground
        /// followed by its TopBlock only, so lower blocks stacked on a ground are not visited.
        /// </summary>
        public static void ForEachEverything(Action<CandyData> onCandy, Action<GroundData> onGround, Action<BlockData> onBlock)
        {
            // Passes includeDisableEliminate as true, so pieces that cannot currently be
            // eliminated or activated still receive the hook.
            ForEachCandy(candyData =>
            {
                onCandy?.Invoke(candyData);
            }, includeDisableEliminate: true);
            
            ForEachGround(groundData =>
            {
                onGround?.Invoke(groundData);

                var blockData = groundData.TopBlock;
                if (blockData == null) return;
                if (onBlock == null) return; 
                onBlock(blockData);
            });
        }

        /// <summary>
        /// Forward order runs row by row from the top-left cell to the bottom-right. Reverse order
        /// runs from the bottom-right back up, so lower pieces are seen before the pieces above
        /// them. Empty cells are skipped, and unless includeDisableEliminate is set, only pieces
        /// with CanEliminatedOrActive are passed on.
        /// </summary>
        public static void ForEachCandy(Action<CandyData> action, bool isReverse = false, bool includeDisableEliminate = false)
        {
            if (isReverse == false)
            {
                for (var y = 0; y < Level.Height; y++)
                {
                    for (var x = 0; x < Level.Width; x++)
                    {
                        var candyData = CandyDatas[x, y];
                        if (candyData == null) continue;

                        if (includeDisableEliminate) action(candyData);
                        else if (candyData.CanEliminatedOrActive) action(candyData);
                    }
                }
            }
            else
            {
                // DropAndSupply relies on this reverse walk through GetCandies, so that a piece is
                // tested for falling only after the pieces below it.
                for (var y = Level.Height - 1; y >= 0; y--)
                {
                    for (var x = Level.Width - 1; x >= 0; x--)
                    {
                        var candyData = CandyDatas[x, y];
                        if (candyData == null) continue;

                        if (includeDisableEliminate) action(candyData);
                        else if (candyData.CanEliminatedOrActive) action(candyData);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same two orders as ForEachCandy. The only filter is a null ground, so locked or
        /// blocked grounds are still visited.
        /// </summary>
        public static void ForEachGround(Action<GroundData> action, bool isReverse = false)
        {
            if (isReverse == false)
            {
                for (var y = 0; y < Level.Height; y++)
                {
                    for (var x = 0; x < Level.Width; x++)
                    {
                        var groundData = GroundDatas[x, y];
                        if (groundData == null) continue;
                        action(groundData);
                    }
                }
            }
            else
            {
                for (var y = Level.Height - 1; y >= 0; y--)
                {
                    for (var x = Level.Width - 1; x >= 0; x--)
                    {
                        var groundData = GroundDatas[x, y];
                        if (groundData == null) continue;
                        action(groundData);
                    }
                }
            }
        }
        
        /// <summary>
        /// A null predicate keeps every candy that passes the ForEachCandy filter. The list keeps
        /// the walk order, so isReverse puts bottom rows first.
        /// </summary>
        public static List<CandyData> GetCandies(Func<CandyData, bool> predicate = null, bool isReverse = false, bool includeDisableEliminate = false)
        {
            var ret = new List<CandyData>();
            ForEachCandy(candyData =>
            {
                if (predicate != null)
                {
                    if (predicate(candyData)) ret.Add(candyData);
                }
                else
                {
                    ret.Add(candyData);
                }
            }, isReverse, includeDisableEliminate);

            return ret;
        }

        /// <summary>
        /// Returns null, not an empty list, for a row outside 0..Height-1 (for example y equal to
        /// Height), so callers must check before iterating. Pieces are listed left to right.
        /// </summary>
        public static List<CandyData> GetRowCandies(int y, bool includeDisableEliminate = false)
        {
            if (y < 0 || y > (Height - 1)) return null;

            var result = new List<CandyData>();
            for (var x = 0; x < Width; x++)
            {
                var candyData = CandyDatas[x, y];
                if (candyData == null) continue;

                if (includeDisableEliminate) result.Add(candyData);
                else if (candyData.CanEliminatedOrActive) result.Add(candyData);
            }

            return result;
        }

        /// <summary>
        /// Same contract for columns: null outside 0..Width-1, otherwise the column from top to
        /// bottom, filtered as in ForEachCandy.
        /// </summary>
        public static List<CandyData> GetColumnCandies(int x, bool includeDisableEliminate = false)
        {
            if (x < 0 || x > (Width - 1)) return null;

            var result = new List<CandyData>();
            for (var y = 0; y < Height; y++)
            {
                var candyData = CandyDatas[x, y];
                if (candyData == null) continue;

                if (includeDisableEliminate) result.Add(candyData);
                else if (candyData.CanEliminatedOrActive) result.Add(candyData);
            }

            return result;
        }

        /// <summary>
        /// Returns null for an out-of-range row. Holes are skipped, so the list can be shorter than
        /// Width.
        /// </summary>
        public static List<GroundData> GetRowGrounds(int y)
        {
            if (y < 0 || y > (Height - 1)) return null;

            var result = new List<GroundData>();
            for (var x = 0; x < Width; x++)
            {
                var groundData = GroundDatas[x, y];
                if (groundData == null) continue;
                
                result.Add(groundData);
            }

            return result;
        }

        /// <summary>
        /// Returns null for an out-of-range column; otherwise the grounds from top to bottom, with
        /// holes left out.
        /// </summary>
        public static List<GroundData> GetColumnGrounds(int x)
        {
            if (x < 0 || x > (Width - 1)) return null;

            var result = new List<GroundData>();
            for (var y = 0; y < Height; y++)
            {
                var groundData = GroundDatas[x, y];
                if (groundData == null) continue;

                result.Add(groundData);
            }

            return result;
        }

        /// <summary>
        /// The lower bound is always 1, so colour index 0 is never produced. A level with a
        /// positive ColorLimit uses that limit as the count. With no level, or a ColorLimit of 0,
        /// the count is one less than the number of Colorful sprites, so 7 sprites give 6. The
        /// upper bound passed is count + 1.
        /// </summary>
        public static int GetRandColorIndex(LevelData level)
        {
            var count = level != null && level.ColorLimit > 0 ? (int)level.ColorLimit : GameSetting.Sprite.Colorful.Count - 1;
            return RandUtil.RandInt(1, count + 1);
        }

        /// <summary>
        /// Builds the data only: no view is spawned and the grids are not touched. Coordinates
        /// default to -1 for a piece not yet placed. A value of 0 asks for a random colour or item
        /// where the type supports it.
        /// </summary>
        public static CandyData CreateCandyData(LevelData level, MatchCandyType type = MatchCandyType.Normal,
            int x = -1, int y = -1, int value = 0, MatchAxisType axis = MatchAxisType.None)
        {
            var candyData = new CandyData()
            {
                Type = type,
                Status = CandyStatusType.Normal,
                Axis = axis,
                X = x,
                Y = y,
                RandomValue = false,
            };

            switch (type)
            {
                case MatchCandyType.Normal:
                    // RandomValue records that the colour was rolled rather than given, so later
                    // code can tell an explicit colour from a random one.
                    candyData.RandomValue = value == 0;
                    candyData.Value = value == 0 ? GetRandColorIndex(level) : value;

                    // Countdown pieces are rolled only during the Gaming phase and after the first
                    // turn, so the starting board never has them. Game is tested first, which
                    // keeps the Status read from failing when no game is set. With a probability
                    // of 0.1, roughly one new normal piece in ten becomes a countdown piece.
                    if (Game != null && Game.GamePhase == GamePhase.Gaming && Status.Turn > 0 && level != null &&
                        level.CountDownSupplyProbability > 0)
                    {
                        float prob = level.CountDownSupplyProbability;
                        var isCountDown = RandUtil.RandFloat(0, 1) <= prob;
                        if (isCountDown)
                        {
                            candyData.CountDown = true;
                            // The stored countdown is one more than the level's CountDownValue.
                            candyData.CountDownValue = level.CountDownValue + 1;
                        }
                    }
                    break;

                case MatchCandyType.Striped:
                    candyData.RandomValue = value == 0;
                    candyData.Value = value == 0 ? GetRandColorIndex(level) : value;
                    break;

                case MatchCandyType.Wrapped1:
                case MatchCandyType.Wrapped2:
                    candyData.RandomValue = value == 0;
                    candyData.Value = value == 0 ? GetRandColorIndex(level) : value;
                    // Wrapped pieces of both kinds start with Power 1; other types leave Power
                    // unset here.
                    candyData.Power = 1;
                    break;

                case MatchCandyType.ColorBomb:
                    // A colour bomb has no colour, so it stores -1 instead of a colour index.
                    candyData.Value = -1;
                    break;

                case MatchCandyType.DropItem:
                    // A drop item with no value gets a random index starting at 1, bounded by the
                    // DropItem sprite list the same way GetRandColorIndex is bounded by the colour
                    // list.
                    candyData.Value = value == 0 ? RandUtil.RandInt(1, GameSetting.Sprite.DropItem.Count + 1) : value;
                    break;

                case MatchCandyType.PortableMultilayerBlocker:
                    // Stores the value as passed, including 0, with no random fallback.
                    candyData.Value = value;
                    break;
            }

            return candyData;
        }
        
        /// <summary>
        /// Takes a view from the board and then decides the cell: an explicit x or y overrides the
        /// view's coordinate, otherwise the data's coordinate is used for the grid writes. If that
        /// cell already holds a view, the old one is despawned and an error is logged before the
        /// new view and data are written into both grids. The view is then initialised, its move
        /// queue is cleared, and it is snapped onto the ground view of its cell.
        /// </summary>
        public static CandyItem SpawnCandyItem(CandyData candyData, int x = -1, int y = -1)
        {
            var candyItem = CandyBoard.SpawnCellItem(candyData);
            if (x != -1) candyItem.X  = x;
            else x = candyData.X;
            if (y != -1) candyItem.Y  = y;
            else y = candyData.Y;

            if (DebugLog) candyItem.name = "Item_" + x + "_" + y + "_Create";
            // Despawning with clearStatus true empties both grid entries for the cell just before
            // they are overwritten below.
            if (x != -1 && y != -1 && CandyItems[x, y] != null)
            {
                var temp = CandyItems[x, y];
                MatchCore.DespawnCandyItem(temp, 0, true);
                Debug.Log(MarkupExtension.ToMarkup("Error", Color.red) + "\t" + candyItem.name + "\t not null!");
            }
            
            CandyItems[x, y] = candyItem;
            Status.Candy[x, y] = candyData;
            
            // Init runs after the grid writes, so the data already sits at its cell when the view
            // is set up.
            candyItem.Init(candyData);
            candyItem.ClearMoveStatus();
            // Sets only the resting position; callers such as DoSupply may move the view again
            // afterwards.
            candyItem.transform.position = GroundItems[x, y].transform.position;
            
            return candyItem;
        }

        /// <summary>
        /// Creates the data against the current Level with the given coordinates and places it at
        /// that same cell.
        /// </summary>
        public static CandyItem SpawnCandyItem(MatchCandyType type, int x, int y, int value, MatchAxisType axis)
        {
            var candyData = CreateCandyData(Level, type, x, y, value, axis);
            return SpawnCandyItem(candyData, x, y);
        }
        
        /// <summary>
        /// A null view is ignored. With clearStatus true, both grid entries for the view's current
        /// cell are emptied at once, even when the despawn itself is delayed. With false, the grids
        /// are left alone, for callers that have already cleared or reused the cell. The view is
        /// marked eliminated before it goes back to the board.
        /// </summary>
        public static void DespawnCandyItem(CandyItem candyItem, float delayDespawnTime = 0, bool clearStatus = true)
        {
            if (candyItem == null) return;

            var x = candyItem.X;
            var y = candyItem.Y;

            if (clearStatus)
            {
                CandyItems[x, y] = null;
                Status.Candy[x, y] = null;
            }
            candyItem.IsEliminated = true;
            
            if (delayDespawnTime > 0)
            {
                // The delayed path schedules the despawn through the game mode's Delay. The view
                // stays visible until then, even though it has already left the grids when
                // clearStatus was set.
                GameModeBase.Ins.Delay(() => CandyBoard.Ins.Despawn(candyItem.gameObject), delayDespawnTime);
            }
            else
            {
                CandyBoard.Ins.Despawn(candyItem.gameObject);
            }
        }
        
        /// <summary>
        /// With addToGround and non-negative coordinates, the block is appended to that ground's
        /// Blocks list; otherwise it is attached to nothing. Negative coordinates skip the attach
        /// even when addToGround is true.
        /// </summary>
        public static BlockData CreateBlockData(LevelData level, MatchBlockType type,
            int x = -1, int y = -1, int value = 0, bool addToGround = false)
        {
            var blockData = new BlockData
            {
                Type = type,
                X = x,
                Y = y,
                Value = value,
            };

            if (addToGround && x >= 0 && y >= 0)
            {
                var groundData = GroundDatas[x, y];
                groundData.Blocks.Add(blockData);
            }

            return blockData;
        }
        
        /// <summary>
        /// Unlike SpawnCandyItem, this writes no grid. The view is created, optionally given
        /// explicit coordinates, initialised and snapped to its cell's ground view; keeping the
        /// block in any ground's block list is up to the caller.
        /// </summary>
        public static BlockItem SpawnBlockItem(BlockData blockData, int x = -1, int y = -1)
        {
            var blockItem = CandyBoard.SpawnBlockItem(blockData);
            if (x != -1) blockItem.X  = x;
            else x = blockData.X;
            if (y != -1) blockItem.Y  = y;
            else y = blockData.Y;

            if (DebugLog) blockItem.name = "Block_" + x + "_" + y + "_" + blockData.Type;
            
            blockItem.Init(blockData);
            blockItem.transform.position = GroundItems[x, y].transform.position;
            
            return blockItem;
        }
        
        /// <summary>
        /// Passes addToGround as false, so the block data is not added to any ground.
        /// </summary>
        public static BlockItem SpawnBlockItem(MatchBlockType type, int x, int y, int value)
        {
            var blockData = CreateBlockData(Level, type, x, y, value, false);
            return SpawnBlockItem(blockData, x, y);
        }
        
        /// <summary>
        /// Only returns the view to the board, either at once or after the delay; no grid or block
        /// list is changed.
        /// </summary>
        public static void DespawnBlockItem(BlockItem blockItem, float delayDespawnTime = 0)
        {
            if (delayDespawnTime > 0)
            {
                GameModeBase.Ins.Delay(() => CandyBoard.Ins.Despawn(blockItem.gameObject), delayDespawnTime);
            }
            else
            {
                CandyBoard.Ins.Despawn(blockItem.gameObject);
            }
        }
        
        /// <summary>
        /// Shuffles the board by swapping random pairs of normal pieces whose ground has no top
        /// block, or a top block that does not lock the ground. Each swap is real, not a probe, and
        /// the pair is then removed from the pool, so a piece moves at most once. The returned list
        /// holds the swapped pieces in pairs: [a, b, c, d] means a↔b, then c↔d.
        /// </summary>
        public static List<CandyData> RefreshCandies()
        {
            var repeatCount = 0;
            var canMatch = false;
            var swapList = new List<CandyData>();
            var holderList = GetCandies(candy => candy.Type == MatchCandyType.Normal &&
                                                 (candy.Ground.TopBlock == null || candy.Ground.TopBlock.Setting.LockGround == false));
            // Captured before any removal, so the half-count target stays fixed. With 20
            // candidates the target is 10 swaps, which uses up all 20; the next pass then finds
            // fewer than two and stops.
            var holderCount = holderList.Count;
            do
            {
                if (holderList.Count < 2) break;

                var candy1 = holderList.Random();
                var candy2 = holderList.Random();
                // Picking the same piece twice jumps to the loop condition without counting a
                // swap, so the draw is simply retried.
                if (candy1 == candy2) continue;

                // Switch is called with test false, but only normal pieces are in the pool, so the
                // drop-item collection inside MoveTo is never reached from here.
                Switch(candy1, candy2);
                swapList.Add(candy1);
                swapList.Add(candy2);
                holderList.Remove(candy1);
                holderList.Remove(candy2);

                // CheckMatchByMove probes every cell after each swap, so each swap costs one full
                // board probe.
                canMatch = CheckMatchByMove();
                repeatCount++;

                // Past 500 swaps the list is emptied and returned; the swaps already made are not
                // reverted.
                if (repeatCount > 500)
                {
                    swapList.Clear();
                    break;
                }
                
            } while (canMatch == false || repeatCount < holderCount / 2);

            MatchLogger.Log(MarkupExtension.ToMarkup("Refresh ", Color.red) + repeatCount);
            
            return swapList;
        }
        
        /// <summary>
        /// Resolves falling and refilling as a series of rounds, in which every piece already on
        /// the board gets one net queued position per round, so all views animate in lockstep. Each
        /// round moves pieces that can fall, records a wait for the rest, then adds one new piece
        /// per column whose top can take one. Rounds repeat while a column still needs filling or a
        /// lowest piece can still fall. Afterwards new pieces may be recoloured or replaced, every
        /// view starts its queued move, and the longest queue is returned as the number of
        /// animation steps.
        /// </summary>
        public static int DropAndSupply()
        {
            // Clears every view's queue first, because the rest of the method counts one appended
            // entry per round.
            ForEachCandy(candyData =>
            {
                candyData.Item.ClearMoveStatus();
            }, includeDisableEliminate:true);

            var step = 0;
            var supplyHeight = 0;
            var supplyCandies = new List<CandyData>();

            var aroundDrop = false;
            var needSupply = CheckNeedSupply();
            do
            {
                // Takes a snapshot in reverse order, bottom rows first, so a lower piece vacates
                // its cell before the piece above it is tested. Pieces supplied in a round only
                // enter the next round's snapshot.
                var orderDatas = GetCandies(isReverse: true, includeDisableEliminate: true);
                var movedCandyDatas = new List<CandyData>();
                // All three lists come from the same snapshot. Pieces already in movedCandyDatas
                // are excluded from the first two, so a piece moves at most once per round.
                var verticalDownDropCandies = GetCandyDropDown(orderDatas, movedCandyDatas);
                var leftRightDownDropCandies = GetCandyDropLeftRight(orderDatas, movedCandyDatas);
                var aroundDropCandies = GetCandyDropDown(orderDatas, movedCandyDatas, true);

                // Straight falls take priority. Every piece that can fall straight down is moved,
                // with a fresh query after each move, because one move can free the cell below
                // another. A single diagonal slide is allowed only when no straight fall remains
                // and no column is waiting for supply.
                do
                {
                    if (verticalDownDropCandies.Count > 0)
                    {
                        do
                        {
                            var candy = verticalDownDropCandies.First();
                            var moved = Drop(candy);
                            if (moved) movedCandyDatas.Add(candy);
                            
                            verticalDownDropCandies = GetCandyDropDown(orderDatas, movedCandyDatas);
                        } while (verticalDownDropCandies.Count > 0);
                    }
                    else if (needSupply == false && leftRightDownDropCandies.Count > 0)
                    {
                        var candy = leftRightDownDropCandies.First();
                        var moved = Drop(candy);
                        if (moved) movedCandyDatas.Add(candy);
                    }

                    verticalDownDropCandies = GetCandyDropDown(orderDatas, movedCandyDatas);
                    leftRightDownDropCandies = GetCandyDropLeftRight(orderDatas, movedCandyDatas);
                    aroundDropCandies = GetCandyDropDown(orderDatas, movedCandyDatas, true);
                    needSupply = CheckNeedSupply();
                    
                } while (needSupply == false && (verticalDownDropCandies.Count > 0 || leftRightDownDropCandies.Count > 0 && aroundDropCandies.Count == 0));

                // Pieces that did not move get a wait entry at their current cell, which keeps
                // their queue the same length as those that moved. A piece in the middle of a
                // delayed multi-cell fall was already added to movedCandyDatas through Drop, so it
                // does not get a second entry.
                for (var i = 0; i < orderDatas.Count; i++)
                {
                    var candyData = orderDatas[i];
                    if (movedCandyDatas.Contains(candyData)) continue;

                    Drop(candyData, true);
                }

                // Both counters rise by one per round. supplyHeight sets how far above the top a
                // piece supplied this round starts, so later arrivals start higher.
                step++;
                supplyHeight++;

                // Supply runs after the drop phase, so new pieces appear above the cells this
                // round's drops left open.
                DoSupply(step, supplyHeight, supplyCandies);
                
                // Besides pending supply, the loop also continues while some column's lowest
                // droppable piece can still fall.
                var dropableVerticalCandies = GetBottomDropableCandy();
                aroundDrop = dropableVerticalCandies.Count > 0;
                needSupply = CheckNeedSupply();

            } while (needSupply || aroundDrop);

            // New pieces are recoloured only when Status.Step is 0.
            if (Status.Step == 0)
            {
                SupplyOptimize(supplyCandies);
            }

            // Drop items are placed before blockers. The blocker pass converts only normal pieces,
            // so a piece already turned into a drop item is never also made a blocker.
            SupplyDropItem(supplyCandies);
            SupplyPortableMultilayerBlockers(supplyCandies);
            
            GameModeBase.OnSupplyCandies(supplyCandies);

            // In this final pass, repeated trailing entries are trimmed from each queue by
            // RemoveEndRepeat. Step becomes the longest remaining queue if that exceeds the round
            // count, and each view starts moving along its queue.
            ForEachCandy(candyData =>
            {
                var candyItem = candyData.Item;
                candyItem.MovePosList.RemoveEndRepeat();
                
                if (candyItem.MovePosList.Count > step) step = candyItem.MovePosList.Count;
                candyItem.MovePosition();
            }, includeDisableEliminate: true);

            return step;
        }

        /// <summary>
        /// Filters the given list and keeps its order. With includeMoved true, pieces already moved
        /// this round are kept; DropAndSupply uses this to ask whether any piece could still fall
        /// straight down.
        /// </summary>
        public static List<CandyData> GetCandyDropDown(List<CandyData> candyDatas, List<CandyData> movedCandyList, bool includeMoved = false)
        {
            var directDownCandies = candyDatas.FindAll(candyData =>
            {
                if (includeMoved == false && movedCandyList.Contains(candyData)) return false;

                var drop = MatchDrop.GetDrop(candyData);
                return drop.DropDirection == MatchDirectionType.Down;
            });
            
            return directDownCandies;
        }
        
        /// <summary>
        /// Same filter, but for the two diagonal directions.
        /// </summary>
        public static List<CandyData> GetCandyDropLeftRight(List<CandyData> candyDatas, List<CandyData> movedCandyList, bool includeMoved = false)
        {
            var diagonalDropCandies = candyDatas.FindAll(candyData =>
            {
                if (includeMoved == false && movedCandyList.Contains(candyData)) return false;

                var drop = MatchDrop.GetDrop(candyData);
                return drop.DropDirection == MatchDirectionType.LeftDown || drop.DropDirection == MatchDirectionType.RightDown;
            });
            
            return diagonalDropCandies;
        }
        
        /// <summary>
        /// Moves a piece one cell toward its drop target, or records a wait when forceWait is set
        /// or no target exists; returns true when the piece moved or counted a wait step. For a
        /// straight drop of more than one cell the piece waits until WaitStepCount reaches the
        /// distance, then replaces its queued wait positions with each cell it passes. For example,
        /// with moveY 3 the piece waits two rounds, then drops 2 placeholder entries and appends 3
        /// cell positions, so its list still grows by one per round.
        /// </summary>
        public static bool Drop(CandyData candyData, bool forceWait = false)
        {
            var drop = MatchDrop.GetDrop(candyData);
            // The target is the first non-null ground in the drop's list.
            var groundData = drop.DropableGroundList.First(ground => ground != null);
            var candyItem = candyData.Item;
            
            // A wait entry repeats the current cell position and returns false, so the caller does
            // not count the piece as moved.
            if (forceWait || groundData == null)
            {
                var pos = GroundItems[candyData.X, candyData.Y].transform.position;
                candyItem.MovePosList.Add(pos);

                return false;
            }

            var groundItem = groundData.Item;
            // A target in the same column means a straight fall, of one cell or several.
            if (groundData.X == candyData.X)
            {
                var moveY = groundData.Y - candyData.Y;
                if (moveY > 1)
                {
                    candyItem.WaitStepCount++;
                    if (candyItem.WaitStepCount >= moveY)
                    {
                        // Reset so the next multi-cell fall counts its waits from zero.
                        candyItem.WaitStepCount = 0;

                        for (var i = 0; i < moveY - 1; i++)
                        {
                            candyItem.MovePosList.RemoveAt(candyItem.MovePosList.Count - 1);    
                        }
                        // Appends one position per cell passed, from the cell below the start down
                        // to the target inclusive.
                        for (var i = candyData.Y + 1; i <= groundData.Y; i++)
                        {
                            var ground = GroundItems[candyData.X, i];
                            candyItem.MovePosList.Add(ground.transform.position);
                        }
                        
                        MoveTo(candyData, groundData);
                        return true;
                    }
                    else
                    {
                        var pos = GroundItems[candyData.X, candyData.Y].transform.position;
                        candyItem.MovePosList.Add(pos);
                        // The waiting branch returns true, so DropAndSupply treats the piece as
                        // moved and does not add a second wait entry for it this round.
                        return true;
                    }
                }
                else
                {
                    // A one-cell fall moves at once with a single entry.
                    candyItem.MovePosList.Add(groundItem.transform.position);
                    MoveTo(candyData, groundData);
                    
                    return true;
                }
            }
            else
            {
                // Any target in another column, such as a diagonal slide, gets a single entry and
                // moves at once.
                candyItem.MovePosList.Add(groundItem.transform.position);
                MoveTo(candyData, groundData);
                
                return true;
            }
        }
        
        /// <summary>
        /// Returns at most one piece per column. Each column is scanned from the bottom up:
        /// passable cells are skipped, and the first piece whose drop reports CanDrop is taken. A
        /// piece that cannot drop does not end the scan. Straight-down droppers are inserted at the
        /// front and others appended, so the list starts with straight falls.
        /// </summary>
        public static List<CandyData> GetBottomDropableCandy()
        {
            var list = new List<CandyData>();
            
            for (var x = 0; x < Level.Width; x++)
            {
                for (var y = Level.Height - 1; y >= 0; y--)
                {
                    var groundData = GroundDatas[x, y];
                    if (CheckGroundCanPass(groundData)) continue;

                    var candyData = CandyDatas[x, y];
                    if (candyData == null) continue;

                    var drop = MatchDrop.GetDrop(candyData);
                    if (drop.CanDrop)
                    {
                        if (drop.DropDirection == MatchDirectionType.Down)
                        {
                            list.Insert(0, candyData);
                        }
                        else
                        {
                            list.Add(candyData);
                        }
                        break;
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Lists every piece for which MatchDrop.CheckDrop holds, column by column from the top
        /// down. Unlike ForEachCandy, it applies no CanEliminatedOrActive filter.
        /// </summary>
        public static List<CandyData> GetDropableCandy()
        {
            var list = new List<CandyData>(Width * Height);

            for (var x = 0; x < Level.Width; x++)
            {
                for (var y = 0; y < Level.Height; y++)
                {
                    var candyData = CandyDatas[x, y];
                    if (candyData == null) continue;

                    if (MatchDrop.CheckDrop(candyData))
                    {
                        list.Add(candyData);
                    }
                }
            }

            return list;
        }
        
        /// <summary>
        /// A ground can receive a piece when it exists, is neither Lock nor LockGround, and, if
        /// checkCandy is set, holds no live piece. A piece already marked eliminated counts as
        /// empty.
        /// </summary>
        public static bool CheckGroundCanDrop(GroundData groundData, bool checkCandy = true)
        {
            if (groundData == null) return false;
            if (groundData.Lock) return false;
            if (groundData.LockGround) return false;
            if (checkCandy)
            {
                var candyData = CandyDatas[groundData.X, groundData.Y];
                if (candyData != null && candyData.IsEliminated == false) return false;
            }
            return true;
        }
        
        /// <summary>
        /// A ground can be fallen through when it exists and is not LockGround; Lock alone does not
        /// stop passing. With checkCandy, it must also hold no piece at all (an eliminated one
        /// included) and must not be a teleporter exit. So a cell with an eliminated piece can
        /// receive a piece but cannot be passed.
        /// </summary>
        public static bool CheckGroundCanPass(GroundData groundData, bool checkCandy = true)
        {
            if (groundData == null) return false; 
            if (groundData.LockGround) return false;
            if (checkCandy)
            {
                var candyData = CandyDatas[groundData.X, groundData.Y];
                if (groundData.IsTeleporterExit) return false;
                if (candyData != null) return false;
            }
            return true;
        }

        /// <summary>
        /// For each column with an open supply ground, creates a normal piece at the first cell of
        /// the column that can take one and lifts its view supplyHeight + 1 item heights above that
        /// cell. Its queue holds the start position and then one position per item height down to
        /// the cell, supplyHeight + 2 entries in all: with supplyHeight 1, the entries sit 2, 1 and
        /// 0 heights above. Returns how many columns were supplied, at most one per column.
        /// </summary>
        public static int DoSupply(int step, int supplyHeight, List<CandyData> supplyCandies)
        {
            // Snapshot of the board taken before any new piece is spawned; it is used only for the
            // empty-board case below.
            var boardCandies = GetCandies(null, true, true);
            var emptyCount = 0;

            for (var x = 0; x < Width; x++)
            {
                var groundData = GetTopSupplyGround(x);
                if (groundData == null) continue;

                var topGround = GetTopGround(x);
                var topY = topGround.Y;

                var candyData = CreateCandyData(Level, MatchCandyType.Normal);
                var candyItem = SpawnCandyItem(candyData, x, topY);
                var ground = GroundItems[x, topY];

                var moveX = ground.transform.localPosition.x;
                // Local Y grows upward here, so adding item heights places the view above the
                // cell.
                var moveY = ground.transform.localPosition.y + CandyBoard.ItemHeight * (supplyHeight + 1);
                candyItem.transform.localPosition = new Vector3(moveX, moveY, 0);
                
                candyItem.MovePosList.Add(candyItem.transform.position);
                for (var y = supplyHeight; y >= 0; y--)
                {
                    var localPos = new Vector3(moveX, ground.transform.localPosition.y + CandyBoard.ItemHeight * y, 0);
                    // Local positions are converted to world positions through the view's parent,
                    // because the other move-queue entries in this class are world positions read
                    // from ground transforms.
                    var worldPos = candyItem.transform.parent.TransformPoint(localPos);
                    candyItem.MovePosList.Add(worldPos);
                }

                supplyCandies.Add(candyData);
                emptyCount++;
            }

            // Runs only when called with step 0 on a board that was empty before this call: the
            // pieces now present are sorted by drop priority and each gets one Drop.
            if (step == 0 && boardCandies.Count == 0)
            {
                boardCandies = GetCandies();
                boardCandies = SortWithDropPriority(boardCandies);
                for (var i = 0; i < boardCandies.Count; i++)
                {
                    var candyData = boardCandies[i];
                    Drop(candyData);
                }
            }
            
            return emptyCount;
        }

        /// <summary>
        /// Returns true as soon as any column has a ground at its top that can take a new piece.
        /// </summary>
        public static bool CheckNeedSupply()
        {
            for (var x = 0; x < Width; x++)
            {
                var groundData = GetTopSupplyGround(x);
                if (groundData != null) return true;
            }
            return false;
        }

        /// <summary>
        /// Walks down from row 0 through cells a piece can fall through and returns the first cell
        /// that can receive one. The walk stops with null at a non-passable cell, a teleporter
        /// exit, a hole or the board's end; a column whose row 0 holds a live piece returns null at
        /// once. Moving down goes through GetNeighbourGround, so a teleporter entrance leads to its
        /// linked ground.
        /// </summary>
        public static GroundData GetTopSupplyGround(int x)
        {
            var ground = GroundDatas[x, 0];
            GroundData holderGround = null;
            var topSupplyGround = ground;
            while (CheckGroundCanDrop(topSupplyGround) || CheckGroundCanPass(topSupplyGround))
            {
                // A teleporter exit ends the walk even when it could receive a piece, so it is
                // never returned as a supply ground.
                if (topSupplyGround != null && topSupplyGround.IsTeleporterExit) break;
                
                if (CheckGroundCanDrop(topSupplyGround))
                {
                    holderGround = topSupplyGround;
                    break;
                }

                if (CheckGroundCanPass(topSupplyGround))
                {
                    topSupplyGround = GetNeighbourGround(topSupplyGround, MatchDirectionType.Down);
                    if (topSupplyGround == null) break;
                }
                else
                {
                    break;
                }
            }
            return holderGround;
        }

        /// <summary>
        /// Rerolls the colours of newly supplied pieces that sit in ready-made matches. Each pass
        /// finds the current matches, rerolls every supplied piece in the first match that contains
        /// any, then searches again. Matches with no supplied pieces are left alone. Passes are
        /// capped at twice the supply count (10 for 5 supplied pieces), so a match can survive if
        /// the rerolls keep producing one.
        /// </summary>
        public static void SupplyOptimize(List<CandyData> supplyCandies)
        {
            List<MatchActionBase> matchList;
            var testCount = 0;
            var limit = supplyCandies.Count * 2;
            do
            {
                matchList = GetMatch();
                if (matchList.Count == 0) break;

                for (var i = 0; i < matchList.Count; i++)
                {
                    var replace = false;
                    var matchAction = matchList[i];
                    for (var j = 0; j < matchAction.Items.Length; j++)
                    {
                        var candyData = matchAction.Items[j];
                        if (supplyCandies.Contains(candyData) == false) continue;

                        replace = true;
                        // The reroll ignores RandomValue and any explicit colour, and updates the
                        // sprite when a view is attached.
                        candyData.Value = GetRandColorIndex(Level);
                        if (candyData.Item != null)
                        {
                            candyData.Item.SetRender();
                        }
                    }

                    if (replace) break;
                }
                
                testCount++;
            } while (matchList.Count > 0 && testCount < limit);
        }
        
        /// <summary>
        /// Each supplied normal piece without a countdown is converted independently with the
        /// level's probability; with 0.05 and 20 pieces, about one becomes a blocker on average.
        /// Conversion is in place: type, value 1, sprite and settings change, while the data and
        /// view stay the same objects and stay in the list.
        /// </summary>
        public static void SupplyPortableMultilayerBlockers(List<CandyData> supplyCandies)
        {
            for (var i = 0; i < supplyCandies.Count; i++)
            {
                var candyData = supplyCandies[i];
                if (candyData.Type == MatchCandyType.Normal && candyData.CountDown == false)
                {
                    var prob = (float)Level.PortableMultilayerBlockersSupplyProbability;
                    var isTargetCandy = RandUtil.RandFloat(0, 1) <= prob;
                    if (isTargetCandy)
                    {
                        candyData.Type = MatchCandyType.PortableMultilayerBlocker;
                        candyData.Value = 1;
                        candyData.Item.SetRender();
                        candyData.ResetSetting();
                    }
                }
            }
        }
        
        /// <summary>
        /// Turns some supplied pieces into drop items while the board holds fewer than the level's
        /// limit; a limit of 3 with 1 present allows 2 more. Each replacement takes a random entry
        /// out of the drop-item pool for its value, builds new data at the same cell, puts it in
        /// the data grid, gives it the existing view, and swaps it into supplyCandies in place of
        /// the old data.
        /// </summary>
        public static void SupplyDropItem(List<CandyData> supplyCandies)
        {
            var existCount = Status.ExistDropItemCount;
            var poolCount = Status.DropItemPool.Count;
            var limit = Level.DropItemLimit;
            var count = limit - existCount;
            
            if (count <= 0) return;

            // The old data leaves the grid and the list, but its view is reused, so CandyItems
            // needs no change.
            Action<CandyData> createDropItem = replaceData =>
            {
                supplyCandies.Remove(replaceData);
                var dropItemData = Status.DropItemPool.Random();
                Status.DropItemPool.Remove(dropItemData);

                var x = replaceData.X;
                var y = replaceData.Y;
                var value = dropItemData.Value;
                var replaceItem = replaceData.Item;
                var candyData = MatchCore.CreateCandyData(Level, MatchCandyType.DropItem, x, y, value);
                
                Status.ExistDropItemCount++;
                CandyDatas[x, y] = candyData;
                candyData.Item = replaceItem;
                replaceItem.Data = candyData;
                replaceItem.SetRender();
                
                supplyCandies.Add(candyData);
            };

            // With the config flag set, supply counts accumulate across calls, and one drop item
            // is placed each time the total reaches the level's interval while the pool is
            // non-empty. An interval of 30 with 12 pieces per refill yields a drop item on the
            // third refill.
            if (GameClient.Client.Config.DropAlgorithmTest)
            {
                Status.DropItemSpwanIntervialCount += supplyCandies.Count;
                if (Status.DropItemSpwanIntervialCount >= Level.DropItemSpwanInterval && poolCount > 0)
                {
                    Status.DropItemSpwanIntervialCount = 0;
                    var replaceData = supplyCandies.Random();
                    createDropItem(replaceData);
                }
            }
            else
            {
                // Otherwise candidates are ordered top first by Y and the first nine are taken.
                // Random picks are then converted until the allowance or the pool size is reached,
                // or Random yields null. Candidates that are already drop items are discarded
                // without using up the allowance.
                supplyCandies.Sort((c1, c2) => c1.Y - c2.Y);
                var topCandies = supplyCandies.First(9);
                var createCount = 0;
                while (createCount < count && createCount < poolCount)
                {
                    var replaceData = topCandies.Random();
                    if (replaceData == null) break;
                    topCandies.Remove(replaceData);
                    if (replaceData.Type == MatchCandyType.DropItem) continue;

                    createDropItem(replaceData);
                    createCount++;
                }
            }
        }

        /// <summary>
        /// Collects drop items on the board that sit at or below their column's collect row; with
        /// CollectDropItemHeight[2] = 8, a drop item in column 2 at Y 8 or 9 on a 10-row board
        /// qualifies. A qualifying item is cleared from both grids at once and then told to collect
        /// with clearStatus false, since the grids are already empty. Its view moves to the first
        /// sibling position in its parent. Returns whether any item was collected.
        /// </summary>
        public static bool CheckDropCollectAfterDrop()
        {
            var canCollect = false;
            var dropItems = GetCandies(candy => candy.Type == MatchCandyType.DropItem &&
                                                candy.Y >= Level.CollectDropItemHeight[candy.X], false, true);
            for (var i = 0; i < dropItems.Count; i++)
            {
                var dropData = dropItems[i];
                if (CheckCollect(dropData))
                {
                    var x = dropData.X;
                    var y = dropData.Y;
                    
                    dropData.IsEliminated = true;
                    CandyItems[x, y] = null;
                    Status.Candy[x, y] = null;
                    dropData.Item.ClearMoveStatus();
                    dropData.Logic.Collect(dropData, clearStatus: false, wait: true);
                    dropData.Item.transform.SetAsFirstSibling();
                    
                    canCollect = true;
                }
            }
            return canCollect;
        }

        /// <summary>
        /// Dispatches by runtime type to the matching overload and returns true when any level
        /// target accepts the object; null, an empty target list or any other type gives false. The
        /// MatchActionBase test is a separate if rather than part of the else chain, so an object
        /// that is also a MatchActionBase is still tested against it after an earlier branch has
        /// run.
        /// </summary>
        public static bool CheckCollect(object obj)
        {
            if (obj == null) return false;
            var targets = Status.Target;

            if (obj is CandyData)
            {
                var candyData = obj as CandyData;
                for (var i = 0; i < targets.Count; i++)
                {
                    if (CheckCollect(targets[i], candyData) == false) continue;
                    return true;
                }
            }
            else if (obj is BlockData)
            {
                var blockData = obj as BlockData;
                for (var i = 0; i < targets.Count; i++)
                {
                    if (CheckCollect(targets[i], blockData) == false) continue;
                    return true;
                }
            }
            else if (obj is MatchActionSpecialPairBase)
            {
                // Assigning to a variable of the exact type makes the compiler pick the overload
                // for that type, because the argument's static type, not its runtime type, decides
                // the overload.
                var matchAction = obj as MatchActionSpecialPairBase;
                for (var i = 0; i < targets.Count; i++)
                {
                    if (CheckCollect(targets[i], matchAction) == false) continue;
                    return true;
                }
            }
            if (obj is MatchActionBase)
            {
                var matchAction = obj as MatchActionBase;
                for (var i = 0; i < targets.Count; i++)
                {
                    if (CheckCollect(targets[i], matchAction) == false) continue;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each two-argument overload delegates to the level-target class for its kind.
        /// </summary>
        public static bool CheckCollect(LevelTargetBase levelTarget, CandyData candyData)
        {
            return LevelTargetCollectCandyItem.Check(levelTarget, candyData);
        }

        public static bool CheckCollect(LevelTargetBase levelTarget, BlockData blockData)
        {
            return LevelTargetCollectBlockItem.Check(levelTarget, blockData);
        }

        public static bool CheckCollect(LevelTargetBase levelTarget, MatchActionBase matchAction)
        {
            return LevelTargetCollectMatch.Check(levelTarget, matchAction);
        }

        public static bool CheckCollect(LevelTargetBase levelTarget, MatchActionSpecialPairBase matchAction)
        {
            return LevelTargetCollectSpecialPair.Check(levelTarget, matchAction);
        }

        /// <summary>
        /// Returns true as soon as any enabled action reports a match on the current board, with no
        /// swap applied.
        /// </summary>
        public static bool CheckMatch()
        {
            var result = false;
            for (var i = 0; i < MatchActionList.Count; i++)
            {
                var matchAction = MatchActionList[i];
                if (matchAction.Enable == false) continue;
                
                var canMatch = matchAction.CheckMatch();
                if (canMatch)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Probes only Down and Right from each cell, since Up and Left are the same swaps seen
        /// from the neighbouring cell. Empty cells return false in the overload below.
        /// </summary>
        public static bool CheckMatchByMove()
        {
            for (var x = 0; x < Width; x++)
            {
                for (var y = 0; y < Height; y++)
                {
                    var candyData = CandyDatas[x, y];
                    var result = CheckMatchByMove(candyData);
                    if (result) return true;
                }
            }

            return false;
        }

        public static bool CheckMatchByMove(CandyData candyData)
        {
            if (candyData == null) return false;

            var result = CheckMatchByMove(candyData, MatchDirectionType.Down);
            if (result) return true;
            
            result = CheckMatchByMove(candyData, MatchDirectionType.Right);
            if (result) return true;

            return false;
        }

        /// <summary>
        /// Swaps the two pieces with test true, which skips the drop-item collection in MoveTo, and
        /// runs the enabled actions. It then swaps back and clears From and To, leaving the board
        /// as it was found. An off-board or empty neighbour, or LockOperate on either ground,
        /// returns false with nothing changed.
        /// </summary>
        public static bool CheckMatchByMove(CandyData candyData, MatchDirectionType direction)
        {
            var target = GetNeighbourCandy(candyData, direction);
            if (target == null) return false;

            var moveable = candyData.Ground.LockOperate == false && target.Ground.LockOperate == false;
            if (moveable == false) return false;
            
            Switch(candyData, target, true);
            From = candyData;
            To = target;
            
            var canMatch = false;
            for (var i = 0; i < MatchActionList.Count; i++)
            {
                var matchAction = MatchActionList[i];
                if (matchAction.Enable == false) continue;
                
                var match = matchAction.CheckMatch();
                if (match)
                {
                    canMatch = true;
                    break;
                }
            }
            
            Switch(candyData, target, true);
            From = null;
            To = null;
            
            return canMatch;
        }

        /// <summary>
        /// Returns true when any piece of the new match already belongs to an accepted result; this
        /// keeps each piece in at most one match.
        /// </summary>
        public static bool CheckMatchRepeat(List<MatchActionBase> results, MatchActionBase match)
        {
            for (var j = 0; j < match.Items.Length; j++)
            {
                var item = match.Items[j];
                for (var i = 0; i < results.Count; i++)
                {
                    var exist = results[i];
                    if (exist.Items.Contains(item)) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first swappable pair that makes a match, as [piece, neighbour], or an empty
        /// list if there is none. Cells are scanned column by column from the top, and each piece
        /// tries Up, Down, Left and Right in that order. The inner break only leaves the column
        /// loop, so the match flag is needed to stop the outer one.
        /// </summary>
        public static List<CandyData> GetMoveableCandies()
        {
            var result = new List<CandyData>();
            var match = false;
            for (var x = 0; x < Width; x++)
            {
                for (var y = 0; y < Height; y++)
                {
                    var candyData = CandyDatas[x, y];
                    if (candyData == null) continue;

                    var matchUpList = GetMatchByMove(candyData, MatchDirectionType.Up);
                    if (matchUpList != null && matchUpList.Count > 0)
                    {
                        result.Add(candyData);
                        result.Add(GetNeighbourCandy(candyData, MatchDirectionType.Up));
                        match = true;
                        break;
                    }

                    var matchDownList = GetMatchByMove(candyData, MatchDirectionType.Down);
                    if (matchDownList != null && matchDownList.Count > 0)
                    {
                        result.Add(candyData);
                        result.Add(GetNeighbourCandy(candyData, MatchDirectionType.Down));
                        match = true;
                        break;
                    }

                    var matchLeftList = GetMatchByMove(candyData, MatchDirectionType.Left);
                    if (matchLeftList != null && matchLeftList.Count > 0)
                    {
                        result.Add(candyData);
                        result.Add(GetNeighbourCandy(candyData, MatchDirectionType.Left));
                        match = true;
                        break;
                    }

                    var matchRightList = GetMatchByMove(candyData, MatchDirectionType.Right);
                    if (matchRightList != null && matchRightList.Count > 0)
                    {
                        result.Add(candyData);
                        result.Add(GetNeighbourCandy(candyData, MatchDirectionType.Right));
                        match = true;
                        break;
                    }
                }

                if (match) break;
            }

            return result;
        }

        /// <summary>
        /// Returns the match list of the first swap, in column-by-column scan order, that produces
        /// any match, or null when no swap does.
        /// </summary>
        public static List<MatchActionBase> GetMatchByMove()
        {
            for (var x = 0; x < Width; x++)
            {
                for (var y = 0; y < Height; y++)
                {
                    var candyData = CandyDatas[x, y];
                    var result = GetMatchByMove(candyData);
                    if (result != null && result.Count > 0) return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null for an empty cell, or when neither the Down nor the Right swap matches.
        /// </summary>
        public static List<MatchActionBase> GetMatchByMove(CandyData candyData)
        {
            if (candyData == null) return null;

            var result = GetMatchByMove(candyData, MatchDirectionType.Down);
            if (result != null && result.Count > 0) return result;

            result = GetMatchByMove(candyData, MatchDirectionType.Right);
            if (result != null && result.Count > 0) return result;

            return null;
        }

        /// <summary>
        /// Same probe as the boolean CheckMatchByMove, but returns the full GetMatch result found
        /// while the swap was applied; the board is swapped back before returning. Null means the
        /// swap could not be tried.
        /// </summary>
        public static List<MatchActionBase> GetMatchByMove(CandyData candyData, MatchDirectionType direction)
        {
            var target = GetNeighbourCandy(candyData, direction);
            if (target == null) return null;

            var moveable = candyData.Ground.LockOperate == false && target.Ground.LockOperate == false;
            if (moveable == false) return null;
            
            Switch(candyData, target, true);
            From = candyData;
            To = target;

            var result = GetMatch();
            
            Switch(candyData, target, true);
            From = null;
            To = null;

            return result;
        }

        /// <summary>
        /// Collects matches from every enabled action in list order, skipping those that cannot be
        /// triggered and those that share a piece with a match already kept. If an earlier action
        /// reports pieces A–E and a later one reports A, B and C, only the earlier match is
        /// returned.
        /// </summary>
        public static List<MatchActionBase> GetMatch()
        {
            var results = new List<MatchActionBase>();
            for (var i = 0; i < MatchActionList.Count; i++)
            {
                var matchAction = MatchActionList[i];
                if (matchAction.Enable == false) continue;

                var matchs = matchAction.GetMatch();
                for (var j = 0; j < matchs.Count; j++)
                {
                    var match = matchs[j];
                    if (match.CanBeTriggered == false) continue;
                    if (CheckMatchRepeat(results, match)) continue;
                    results.Add(match);
                }
            }
            return results;
        }
        
        /// <summary>
        /// Runs the before-match hook of every piece and every top block and returns the longest
        /// time any of them reports, so a caller can wait for the slowest. With no hooks, or only
        /// non-positive times, it returns 0.
        /// </summary>
        public static float BeforeMatch()
        {
            var time = 0f;
            
            ForEachEverything(candyData =>
            {
                var t = candyData.Logic.BeforeMatch(candyData);
                if (t > time) time = t;
            }, null, blockData =>
            {
                var t = blockData.Logic.BeforeMatch(blockData);
                if (t > time) time = t;
            });
            
            return time;
        }
        
        /// <summary>
        /// Same pattern for the after-match hook: the result is the maximum, not the sum, of the
        /// reported times.
        /// </summary>
        public static float AfterMatch()
        {
            var time = 0f;
            
            ForEachEverything(candyData =>
            {
                var t = candyData.Logic.AfterMatch(candyData);
                if (t > time) time = t;
            }, null, blockData =>
            {
                var t = blockData.Logic.AfterMatch(blockData);
                if (t > time) time = t;
            });
            
            return time;
        }
        
        /// <summary>
        /// Same pattern for the operate hook, which also runs on pieces that cannot be eliminated.
        /// </summary>
        public static float OnOperate()
        {
            var time = 0f;
            
            ForEachEverything(candyData =>
            {
                var t = candyData.Logic.OnOperate(candyData);
                if (t > time) time = t;
            }, null, blockData =>
            {
                var t = blockData.Logic.OnOperate(blockData);
                if (t > time) time = t;
            });
            
            return time;
        }
        
        /// <summary>
        /// Same pattern for the turn-over hook.
        /// </summary>
        public static float OnTurnOver()
        {
            var time = 0f;
            
            ForEachEverything(candyData =>
            {
                var t = candyData.Logic.OnTurnOver(candyData);
                if (t > time) time = t;
            }, null, blockData =>
            {
                var t = blockData.Logic.OnTurnOver(blockData);
                if (t > time) time = t;
            });
            
            return time;
        }
        
        /// <summary>
        /// Returns 0 without calling the piece logic for null, or for a piece that cannot currently
        /// be eliminated or activated; otherwise returns whatever time the logic reports.
        /// </summary>
        public static float EliminateOrActivate(CandyData candyData, bool immediately = false)
        {
            if (candyData == null) return 0;
            if (candyData.CanEliminatedOrActive == false) return 0;
            return candyData.Logic.EliminateOrActivate(candyData, immediately);
        }

        /// <summary>
        /// Nothing around is hit when the piece's own ground has a top block with IsCoverCandy or
        /// Setting.PersistCandy set.
        /// </summary>
        public static void EliminateAround(CandyData candyData, float delayTime = 0)
        {
            if (candyData == null) return;

            var block = candyData.Ground.TopBlock;
            if (block != null)
            {
                if (block.IsCoverCandy || block.Setting.PersistCandy) return;
            }

            EliminateAround(candyData.X, candyData.Y, 0f);
        }

        /// <summary>
        /// Hits the four orthogonal neighbours of (x, y), those with |dx| + |dy| = 1, so (3,4) hits
        /// (2,4), (4,4), (3,3) and (3,5). If a neighbour's top block has IsCoverCandy or
        /// PersistCandy, or the neighbour has a block but no piece, the hit goes to the block when
        /// it allows CanEliminatedAround. Otherwise the neighbour's piece is hit if its setting
        /// allows. The grids are read when the delayed action runs, not when it is scheduled.
        /// </summary>
        public static void EliminateAround(int x, int y, float delayTime = 0)
        {
            Action action = () =>
            {
                ForEachGround(groundData =>
                {
                    var diffX = Mathf.Abs(groundData.X - x);
                    var diffY = Mathf.Abs(groundData.Y - y);
                    if (diffX + diffY != 1) return;
                
                    var blockData = groundData.TopBlock;
                    var candyData = CandyDatas[groundData.X, groundData.Y];
                    // && binds tighter than ||, so this reads as (the block covers or persists) or
                    // (a block sits on an empty cell).
                    if (blockData != null && (blockData.IsCoverCandy || blockData.Setting.PersistCandy) ||
                        blockData != null && candyData == null)
                    {
                        if (blockData.Setting.CanEliminatedAround)
                        {
                            blockData.Logic.Eliminate(blockData);
                        }
                    }
                    else if (candyData != null)
                    {
                        if (candyData.Setting.CanEliminatedAround == false) return;
                        candyData.Logic.Eliminate(candyData);
                    }
                });
            };
            
            GameModeBase.Ins.Delay(action, delayTime);
        }

        /// <summary>
        /// Only the top block of the piece's ground is hit, and only when its setting allows direct
        /// elimination; the piece itself is untouched.
        /// </summary>
        public static void EliminateBlockDirect(CandyData candyData, float delayTime = 0)
        {
            if (candyData == null) return;
            EliminateBlockDirect(candyData.X, candyData.Y, delayTime);
        }

        public static void EliminateBlockDirect(int x, int y, float delayTime = 0)
        {
            Action action = () =>
            {
                var groundData = GroundDatas[x, y];
                var blockData = groundData.TopBlock;
                if (blockData == null) return;
                if (blockData.Setting.CanEliminatedDirect == false) return;
                blockData.Logic.Eliminate(blockData);
            };
            
            GameModeBase.Ins.Delay(action, delayTime);
        }
        
        /// <summary>
        /// Ignores the block's settings. The hit goes to whatever is the top block at the block's
        /// coordinates when the delay ends, which is the given block only if it is still on top.
        /// </summary>
        public static void EliminateBlockForce(BlockData blockData, float delayTime = 0)
        {
            if (blockData == null) return;
            EliminateBlockForce(blockData.X, blockData.Y, delayTime);
        }

        public static void EliminateBlockForce(int x, int y, float delayTime = 0)
        {
            Action action = () =>
            {
                var groundData = GroundDatas[x, y];
                var blockData = groundData.TopBlock;
                if (blockData == null) return;
                blockData.Logic.Eliminate(blockData);
            };
            
            GameModeBase.Ins.Delay(action, delayTime);
        }

        /// <summary>
        /// Picks the cell where a piece created by a match appears. A match made by a swap prefers
        /// the cell of To, then From, provided that piece is part of the match and the cell is
        /// empty or eliminated and does not hold a wrapped piece. Otherwise the match's pieces are
        /// ordered by distance to their integer centre, and the first eliminated, non-wrapped one
        /// is used. Returns null when no cell qualifies.
        /// </summary>
        public static Vector2Int? GetSpawnPos(MatchActionBase matchAction)
        {
            Vector2Int? result = null;
            var from = matchAction.From;
            var to = matchAction.To;
            var items = matchAction.Items;
            
            if (from != null && to != null)
            {
                Vector2Int? switchPos = null;
                if (items.Contains(to))
                {
                    switchPos = new Vector2Int(to.X, to.Y);
                }
                else if (items.Contains(from))
                {
                    switchPos = new Vector2Int(from.X, from.Y);
                }

                if (switchPos != null)
                {
                    var candyData = CandyDatas[switchPos.Value.x, switchPos.Value.y];
                    var empty = candyData == null || candyData.IsEliminated;
                    var valid = candyData == null || 
                                candyData.Type != MatchCandyType.Wrapped1 &&
                                candyData.Type != MatchCandyType.Wrapped2;
                    if (valid && empty) result = switchPos;
                }
            }

            if (result != null) return result;

            // The fallback prefers the eliminated piece nearest the match's centre. For a line at
            // (1,5), (2,5) and (3,5), the centre is (2,5), so the middle cell is chosen when it
            // was eliminated.
            var centerPos = GetCenterPos(items);
            var orderBy = new List<CandyData>();
            orderBy.AddRange(items);
            orderBy.Sort((c1, c2) =>
            {
                var d1 = Vector2.Distance(new Vector2(c1.X, c1.Y), centerPos);
                var d2 = Vector2.Distance(new Vector2(c2.X, c2.Y), centerPos);
                return (int) (d1 - d2);
            });

            for (var i = 0; i < orderBy.Count; i++)
            {
                var item = orderBy[i];
                if (item.Type == MatchCandyType.Wrapped1) continue;
                if (item.Type == MatchCandyType.Wrapped2) continue;
                if (item.IsEliminated == false) continue;
                result = new Vector2Int(item.X, item.Y);
                break;
            }

            return result;
        }
        
        /// <summary>
        /// Delegates to the registered piece kind, which decides how the spawn follows from the
        /// match, and passes back its returned time.
        /// </summary>
        public static float SpawnWithMatch(MatchActionBase matchAction, MatchCandyType type, float delayTime = 0)
        {
            var matchCandy = MatchCandyDic.GetValue(type);
            return matchCandy.SpawnWithMatch(matchAction, delayTime);
        }

        /// <summary>
        /// Creates and places the piece through SpawnCandyItem, then returns the time its Spawn
        /// logic reports for the given delay.
        /// </summary>
        public static float Spawn(MatchCandyType type, int x, int y, int value, MatchAxisType axis, float delayTime = 0f)
        {
            var item = MatchCore.SpawnCandyItem(type, x, y, value, axis);
            return item.Data.Logic.Spawn(item.Data, delayTime);
        }
        
        /// <summary>
        /// Both moves pass clearOriginal false, so each cell is overwritten by the incoming piece
        /// and neither cell ends up empty.
        /// </summary>
        public static void Switch(CandyData candy1, CandyData candy2, bool test = false)
        {
            // candy1's coordinates are saved before the first move because candy2 must go to
            // candy1's old cell.
            var originalX = candy1.X;
            var originalY = candy1.Y;
            MoveTo(candy1, GroundDatas[candy2.X, candy2.Y], clearOriginal:false, test:test);
            MoveTo(candy2, GroundDatas[originalX, originalY], clearOriginal:false, test:test);
        }

        /// <summary>
        /// Updates both the view and the data arrays for a move; with clearOriginal false the old
        /// cell is left as it is, which Switch needs because its second move writes into that cell.
        /// </summary>
        public static void MoveTo(CandyData candyData, GroundData groundData, bool clearOriginal = true, bool test = false)
        {
            var x = candyData.X;
            var y = candyData.Y;
            var candyItem = candyData.Item;
            
            // Negative coordinates mean the piece was not on the board yet, so there is no old
            // cell to clear.
            if (x >= 0 && y >= 0 && clearOriginal)
            {
                CandyItems[x, y] = null;
                Status.Candy[x, y] = null;
            }

            candyItem.X = groundData.X;
            candyItem.Y = groundData.Y;
            
            // The grid cell is read from candyData after the view's coordinates change, and both
            // grids are written at that cell.
            x = candyData.X;
            y = candyData.Y;
            CandyItems[x, y] = candyItem;
            Status.Candy[x, y] = candyData;
            
            // Only on a real move: a drop item that reaches its column's collect row while some
            // target wants it is taken off both grids at once and its queued path is played.
            // Collection starts 0.01 seconds after the time that path reports, so a 0.4 second
            // path collects at 0.41.
            if (test == false && candyData.Type == MatchCandyType.DropItem &&
                y >= Level.CollectDropItemHeight[x] && CheckCollect(candyData))
            {
                candyItem.IsEliminated = true;
                CandyItems[x, y] = null;
                Status.Candy[x, y] = null;
                var time = candyData.Item.MovePosition(false);
                candyData.Item.ClearMoveStatus();
                
                candyItem.transform.SetAsFirstSibling();
                GameModeBase.Ins.Delay(() =>
                {
                    candyData.Logic.Collect(candyData, clearStatus: false, wait: true);
                }, time + 0.01f);
            }
        }

        /// <summary>
        /// True when the two are one step apart on each axis at most; a diagonal pair counts as
        /// neighbours too.
        /// </summary>
        public static bool IsNeighbour(CandyData data1, CandyData data2)
        {
            // The larger of the two axis distances must be exactly 1. (2,2) and (3,3) give 1 and
            // are neighbours; the same cell gives 0 and (2,2) with (4,2) gives 2, and neither
            // counts.
            var valueX = Mathf.Abs(data1.X - data2.X);
            var valueY = Mathf.Abs(data1.Y - data2.Y);
            return Mathf.Max(valueX, valueY) == 1;
        }

        /// <summary>
        /// Same rule for grounds.
        /// </summary>
        public static bool IsNeighbour(GroundData data1, GroundData data2)
        {
            var valueX = Mathf.Abs(data1.X - data2.X);
            var valueY = Mathf.Abs(data1.Y - data2.Y);
            return Mathf.Max(valueX, valueY) == 1;
        }

        /// <summary>
        /// Up is Y minus 1, since row 0 is the top. Off the board gives null, and a direction with
        /// no case, such as None, returns the ground itself. Down from a teleporter entrance
        /// returns its linked ground instead of the grid neighbour, even from the bottom row.
        /// </summary>
        public static GroundData GetNeighbourGround(GroundData groundData, MatchDirectionType direction)
        {
            if (groundData == null) return null;
            
            var x = groundData.X;
            var y = groundData.Y;
            var plusX = 0;
            var plusY = 0;
            switch (direction)
            {
                case MatchDirectionType.Left: plusX--; break;
                case MatchDirectionType.Right: plusX++; break;
                case MatchDirectionType.Up: plusY--; break;
                case MatchDirectionType.Down: plusY++; break;
                case MatchDirectionType.LeftUp: plusX--; plusY--; break;
                case MatchDirectionType.RightUp: plusX++; plusY--; break;
                case MatchDirectionType.LeftDown: plusX--; plusY++; break;
                case MatchDirectionType.RightDown: plusX++; plusY++; break;
            }

            x += plusX;
            y += plusY;
            GroundData nextGroundData;
            if (x < 0 || x >= Level.Width || y < 0 || y >= Level.Height)
            {
                nextGroundData = null;
            }
            else
            {
                nextGroundData = GroundDatas[x, y];
            }

            if (direction == MatchDirectionType.Down && groundData.IsTeleporterEnter)
            {
                nextGroundData = groundData.Teleporter;
            }
            return nextGroundData;
        }

        /// <summary>
        /// Uses the same offsets as GetNeighbourGround, but with no teleporter link and no null
        /// guard for the input. Off the board or an empty cell gives null.
        /// </summary>
        public static CandyData GetNeighbourCandy(CandyData candyData, MatchDirectionType direction)
        {
            var x = candyData.X;
            var y = candyData.Y;
            var plusX = 0;
            var plusY = 0;
            switch (direction)
            {
                case MatchDirectionType.Left: plusX--; break;
                case MatchDirectionType.Right: plusX++; break;
                case MatchDirectionType.Up: plusY--; break;
                case MatchDirectionType.Down: plusY++; break;
                case MatchDirectionType.LeftUp: plusX--; plusY--; break;
                case MatchDirectionType.RightUp: plusX++; plusY--; break;
                case MatchDirectionType.LeftDown: plusX--; plusY++; break;
                case MatchDirectionType.RightDown: plusX++; plusY++; break;
            }

            x += plusX;
            y += plusY;
            if (x < 0 || x >= Level.Width || y < 0 || y >= Level.Height) return null;

            return CandyDatas[x, y];
        }
        
        /// <summary>
        /// Like GetTopSupplyGround, but the walk condition ignores pieces, so it passes through
        /// occupied cells and does not stop at a teleporter exit. It returns the first cell from
        /// the top that can receive a piece, or null at a hole, a LockGround cell or the board's
        /// end. DoSupply spawns new pieces at its Y.
        /// </summary>
        public static GroundData GetTopGround(int x)
        {
            var ground = GroundDatas[x, 0];
            GroundData holderGround = null;
            var topSupplyGround = ground;
            while (CheckGroundCanDrop(topSupplyGround, false) || CheckGroundCanPass(topSupplyGround, false))
            {
                if (CheckGroundCanDrop(topSupplyGround))
                {
                    holderGround = topSupplyGround;
                    break;
                }

                topSupplyGround = GetNeighbourGround(topSupplyGround, MatchDirectionType.Down);
                if (topSupplyGround == null) break;
            }
            return holderGround;
        }
        
        /// <summary>
        /// Mirror of GetTopGround: walks up from the bottom row and returns the lowest cell that
        /// can receive a piece.
        /// </summary>
        public static GroundData GetBottomGround(int x)
        {
            var ground = GroundDatas[x, Height - 1];
            GroundData holderGround = null;
            var topSupplyGround = ground;
            while (CheckGroundCanDrop(topSupplyGround, false) || CheckGroundCanPass(topSupplyGround, false))
            {
                if (CheckGroundCanDrop(topSupplyGround))
                {
                    holderGround = topSupplyGround;
                    break;
                }

                topSupplyGround = GetNeighbourGround(topSupplyGround, MatchDirectionType.Up);
                if (topSupplyGround == null) break;
            }
            return holderGround;
        }
        
        /// <summary>
        /// The same cell gives Both, the same column Vertical, the same row Horizontal, and any
        /// other pair None; the cells need not be adjacent.
        /// </summary>
        public static MatchAxisType GetAxis(CandyData left, CandyData right)
        {
            if (left.X == right.X && left.Y == right.Y) return MatchAxisType.Both;
            if (left.X == right.X) return MatchAxisType.Vertical;
            if (left.Y == right.Y) return MatchAxisType.Horizontal;
            return MatchAxisType.None;
        }

        /// <summary>
        /// Null or empty input gives (0,0). Otherwise integer division truncates, so X values 1, 2
        /// and 4 give 7 / 3 = 2.
        /// </summary>
        public static Vector2Int GetCenterPos(CandyData[] candies)
        {
            int sumX = 0;
            int sumY = 0;
            if (candies == null || candies.Length == 0) return Vector2Int.zero;
            for (var i = 0; i < candies.Length; i++)
            {
                var candy = candies[i];
                sumX += candy.X;
                sumY += candy.Y;
            }
            return new Vector2Int(sumX / candies.Length, sumY / candies.Length);
        }

        /// <summary>
        /// Sorts in place and returns the same list: larger Y first (bottom rows first), then
        /// smaller X. For example, (0,3), (2,5), (1,5) becomes (1,5), (2,5), (0,3).
        /// </summary>
        public static List<CandyData> SortWithPos(List<CandyData> candyDatas)
        {
            candyDatas.Sort((data1, data2) =>
            {
                var y = data2.Y - data1.Y;
                if (y == 0) return data1.X - data2.X;
                return y;
            });
            return candyDatas;
        }

        /// <summary>
        /// Sorts in place: straight-down droppers come first, lower ones first among them. Two
        /// diagonal droppers are ordered by a coin flip on each comparison, so their order varies
        /// between calls. Any other pair is ordered by Y, bottom rows first.
        /// </summary>
        public static List<CandyData> SortWithDropPriority(List<CandyData> candyDatas)
        {
            candyDatas.Sort((data1, data2) =>
            {
                var drop1 = MatchDrop.GetDrop(data1);
                var drop2 = MatchDrop.GetDrop(data2);

                var y = data2.Y - data1.Y;
                if (drop1.DropDirection == MatchDirectionType.Down && drop2.DropDirection == MatchDirectionType.Down)
                {
                    return y;
                }
                if (drop1.DropDirection == MatchDirectionType.Down) return -1;
                if (drop2.DropDirection == MatchDirectionType.Down) return 1;

                if (drop1.DropDirection == MatchDirectionType.LeftDown || drop1.DropDirection == MatchDirectionType.RightDown)
                {
                    if (drop2.DropDirection == MatchDirectionType.LeftDown || drop2.DropDirection == MatchDirectionType.RightDown)
                    {
                        return RandUtil.RandInt(0, 100) > 49 ? -1 : 1;
                    }
                }
                
                return y;
            });
            return candyDatas;
        }
    }
}
