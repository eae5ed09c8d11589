/*
 * Works out where a candy can fall next and caches the answer on the candy. GetDrop fills three
 * slots: straight down (0), down-left (1) and down-right (2). When the candy's cell is a
 * teleporter entrance, only slot 0 can be filled. DropDirection reads the first filled slot, so
 * straight down always wins over the diagonals. The MatchDrop is reused through candyData.DropData
 * and cleared on each call, so a held reference changes with the next GetDrop.
 */
using System.Linq;
using UnityEngine;
using Dorrimex.Util;

namespace Game
{
    public class MatchDrop
    {
        public CandyData Candy;
        /// <summary>
        /// GetDrop always builds three slots; a null slot means no drop in that direction.
        /// </summary>
        public GroundData[] DropableGroundList;
        /// <summary>
        /// True when slot 0 holds a teleporter exit, which DropDirection reports as Down regardless
        /// of its column.
        /// </summary>
        public bool PassTeleporter;

        public bool CanDrop
        {
            get
            {
                // Returns false for the empty MatchDrop returned for a null candy.
                return DropableGroundList != null
                    && (DropableGroundList[0] != null || DropableGroundList[1] != null || DropableGroundList[2] != null);
            }
        }

        public MatchDirectionType DropDirection
        {
            get
            {
                if (!CanDrop) return MatchDirectionType.None;

                var ground = DropableGroundList.First(x => x != null);

                if (ground == null) return MatchDirectionType.None;

                // Same column or a teleporter means straight down; otherwise the column comparison
                // picks the diagonal.
                if (ground.X == Candy.X || PassTeleporter)
                    return MatchDirectionType.Down;

                if (ground.X < Candy.X)
                    return MatchDirectionType.LeftDown;

                return MatchDirectionType.RightDown;
            }
        }

        public static MatchDrop GetDrop(CandyData candyData, bool rand = true)
        {
            // This result is not cached anywhere and its list is null, so CanDrop is false.
            if (candyData == null) return new MatchDrop();

            MatchDrop matchDrop = candyData.DropData;
            if (matchDrop == null)
            {
                matchDrop = new MatchDrop() { Candy = candyData, DropableGroundList = new GroundData[3] };
                candyData.DropData = matchDrop;
            }
            else
            {
                matchDrop.DropableGroundList[0] = null;
                matchDrop.DropableGroundList[1] = null;
                matchDrop.DropableGroundList[2] = null;
                matchDrop.PassTeleporter = false;
            }

            var x = candyData.X;
            var y = candyData.Y;

            var ground = MatchCore.GroundDatas[x, y];

            candyData.DropData = matchDrop;

            // A candy on a locked ground gets an empty result.
            if (candyData.Ground.LockGround)
                return matchDrop;

            // A teleporter entrance offers only its exit; when the exit cannot accept a drop, no
            // other direction is tried.
            if (ground.IsTeleporterEnter)
            {
                if (MatchCore.CheckGroundCanDrop(ground.Teleporter, true))
                {
                    ground = ground.Teleporter;
                    matchDrop.DropableGroundList[0] = ground;
                    matchDrop.PassTeleporter = true;
                    return matchDrop;
                }
                else
                    return matchDrop;
            }

            var groundDown = MatchCore.GetNeighbourGround(ground, MatchDirectionType.Down);

            // Scans this column from the cell below toward Level.Height. Missing cells are
            // skipped, a cell that cannot be passed ends the scan, and the first passable cell
            // that can accept a drop is taken. For example, if the cell below is passable but
            // cannot accept a drop and the next one can, the candy targets the next one.
            if (groundDown != null)
                for (int i = groundDown.Y; i < MatchCore.Level.Height; i++)
                {
                    var ground1 = MatchCore.GroundDatas[x, i];
                    if (ground1 == null) continue;

                    bool canDrop = MatchCore.CheckGroundCanDrop(ground1, true);
                    bool canPass = MatchCore.CheckGroundCanPass(ground1, true);

                    if (canPass)
                    {
                        if (canDrop)
                        {
                            matchDrop.DropableGroundList[0] = ground1;
                            break;
                        }
                    }
                    else
                        break;
                }

            var groundLeftDown = MatchCore.GetNeighbourGround(ground, MatchDirectionType.LeftDown);
            if (MatchCore.CheckGroundCanDrop(groundLeftDown, true))
                matchDrop.DropableGroundList[1] = groundLeftDown;

            var groundRightDown = MatchCore.GetNeighbourGround(ground, MatchDirectionType.RightDown);
            if (MatchCore.CheckGroundCanDrop(groundRightDown, true))
                matchDrop.DropableGroundList[2] = groundRightDown;

            // With rand, a roll above 50 calls SwitchPos on slots 1 and 2, so when both diagonals
            // are free, which one DropDirection picks can vary.
            if (rand)
            {
                var r = RandUtil.RandInt(0, 100);
                if (r > 50)
                    matchDrop.DropableGroundList.SwitchPos(1, 2);
            }
            return matchDrop;
        }


        /// <summary>
        /// Also refreshes the candy's cached DropData as a side effect, using random diagonal
        /// order.
        /// </summary>
        public static bool CheckDrop(CandyData candyData)
        {
            if (candyData == null) return false;
            var matchDrop = GetDrop(candyData);
            return matchDrop.CanDrop;
        }
    }
}
