// Gameplay on the board (issue 5): each level file played by swipes from the start prefab in
// test-level mode. Cells are (x, y) with y counted from the top row; colours 1..5.
using GameClient;
using static Tests.Play;

namespace Tests
{
    public class GameplayBoardTests
    {
        [Fact]
        public void LoadsALevelFile()
        {
            // Each scenario runs in its own isolated run, one after the other within this single
            // test.
            Isolated.Run(typeof(GameplayBoardTests), nameof(Load));
            Isolated.Run(typeof(GameplayBoardTests), nameof(EvenWidth));
        }

        [Fact]
        public void SwapsMatchesAndRefills()
        {
            Isolated.Run(typeof(GameplayBoardTests), nameof(SwapMatchRefill));
            Isolated.Run(typeof(GameplayBoardTests), nameof(RefillInOneStep));
        }

        [Fact] public void MakesAndFiresSpecials() => Isolated.Run(typeof(GameplayBoardTests), nameof(Specials));
        [Fact] public void FiresSpecialPairs() => Isolated.Run(typeof(GameplayBoardTests), nameof(SpecialPairs));
        [Fact] public void DamagesBlockers() => Isolated.Run(typeof(GameplayBoardTests), nameof(Blockers));
        [Fact] public void CollectsDropItems() => Isolated.Run(typeof(GameplayBoardTests), nameof(DropItems));
        [Fact] public void CountsHiddenItemsHitByEffects() => Isolated.Run(typeof(GameplayBoardTests), nameof(HiddenItems));
        [Fact] public void CarriesCandiesThroughTeleporters() => Isolated.Run(typeof(GameplayBoardTests), nameof(Teleporters));
        [Fact] public void CountsDownToAFail() => Isolated.Run(typeof(GameplayBoardTests), nameof(CountDown));

        public static void Load()
        {
            // The using block disposes whatever Level returns once the checks are done.
            using (Level("Level/1_2"))
            {
                // Level 1_2 must load as 9 by 9, with no candy at (0,0), a hidden grid at (8,8)
                // and a shown one at (1,8).
                Assert.Equal((9, 9), (CandyBoard.Ins.Width, CandyBoard.Ins.Height));
                Assert.Null(Candy(0, 0));
                Assert.False(CandyBoard.Ins.Grids[8, 8].Renderer.gameObject.activeSelf);
                Assert.True(CandyBoard.Ins.Grids[1, 8].Renderer.gameObject.activeSelf);
                // The bottom-row candies at x = 1..4 must have colours 3, 1, 1, 3.
                Assert.Equal(new[] { 3, 1, 1, 3 }, new[] { 1, 2, 3, 4 }.Select(x => Candy(x, 8).Value));
                Assert.Equal("Ground1", CandyBoard.Ins.Grids[1, 8].Ground.sprite.name);
                Assert.Equal("Blue", Candy(3, 0).Item.Icon.sprite.name);
                // The blocks are read from each ground's TopBlock, and the cell holding the
                // multilayer blocker at (3,6) holds no candy.
                Assert.Equal(MatchBlockType.BottomMultilayer1, Ground(5, 0).TopBlock.Type);
                Assert.Equal(MatchBlockType.MultilayerBlocker1, Ground(3, 6).TopBlock.Type);
                Assert.Null(Candy(3, 6));
                Assert.NotNull(Engine.Find("Block_5_0_BottomMultilayer1"));
                // Assert.Single makes sure the level has exactly one target, a score target of
                // 100000; the level data must give 3 moves and star scores of 200, 400 and 600,
                // and the HUD must show the 3.
                var target = Assert.IsType<LevelTargetScore>(Assert.Single(Status.Target));
                Assert.Equal(100000, target.Count);
                Assert.Equal((3, 200, 400, 600), ((int)Mode.Level.StepLimit, (int)Mode.Level.Score1, (int)Mode.Level.Score2, (int)Mode.Level.Score3));
                Assert.Equal("3", Text("Top/Limit"));

                // A restart builds a new board mask and releases the old one.
                var mask = CandyBoard.Ins.CandyMask.sprite;
                // The old mask sprite must then compare equal to null, which Unity's equality
                // gives for a destroyed object, while the board holds a new, non-null mask.
                Restart();
                Assert.True(mask == null && CandyBoard.Ins.CandyMask.sprite != null);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void EvenWidth()
        {
            // Adds the tests' Data folder, so the BdEven level in it can be loaded by name.
            Resources.AddFolder(FrameworkUITests.Data);
            using (Level("BdEven"))
            {
                // The ground tiles make a checker pattern at an even width too.
                var grids = CandyBoard.Ins.Grids;
                // At these four cells, those with an even x + y get Ground2 and those with an odd
                // x + y get Ground1.
                Assert.Equal(new[] { "Ground2", "Ground1", "Ground1", "Ground2" },
                    new[] { grids[0, 0], grids[1, 0], grids[0, 1], grids[1, 1] }.Select(g => g.Ground.sprite.name));
                Assert.Empty(Engine.Errors);
            }
        }

        public static void SwapMatchRefill()
        {
            using (Level("Level/1_2"))
            {
                // Swiping (6,2) right makes no match, so the same candy must be back in its cell
                // with no move used.
                var a = Candy(6, 2);
                Swipe(6, 2, MatchDirectionType.Right);
                Assert.Same(a, Candy(6, 2));
                Assert.Equal(0, (int)Status.Step);

                // The three reds go; the greens above them fall into a line and go too; the cell under
                // the stone refills only by a candy sliding in from the side.
                var three = new[] { Candy(2, 8), Candy(3, 8), Candy(4, 7) };
                var cascade = new[] { Candy(2, 7), Candy(3, 7), Candy(4, 8) };
                // The candy at (4,7) moves down beside the reds at (2,8) and (3,8), and the one at
                // (4,8) moves up to (4,7). Once the reds go, (2,7), (3,7) and that moved candy
                // fall into row 8 as a line and go as well.
                Swipe(4, 7, MatchDirectionType.Down);
                Assert.Equal(1, (int)Status.Step);
                Assert.All(three.Concat(cascade), c => Assert.True(c.IsEliminated));
                Assert.True(Status.Score >= 180);
                for (int x = 0; x < 9; x++)
                    for (int y = 0; y < 9; y++)
                    {
                        // Cells with Lock or LockGround are skipped; every other cell must hold a
                        // live candy whose item sits exactly on its grid position, so the falls
                        // have finished.
                        if (Ground(x, y).Lock || Ground(x, y).LockGround) continue;
                        var c = Candy(x, y);
                        Assert.False(c == null || c.IsEliminated, $"cell {x},{y} empty");
                        Assert.Equal(CandyBoard.Ins.Grids[x, y].transform.position, c.Item.transform.position);
                    }
                // After the cascade no match may remain, and the HUD must show 2 moves left along
                // with the current score.
                Assert.False(MatchCore.CheckMatch());
                Assert.Equal("2", Text("Top/Limit"));
                Assert.Equal(Status.Score.ToString(), Text("Top/Score"));
                Assert.Empty(Engine.Errors);
            }
        }

        public static void RefillInOneStep()
        {
            // The drop resolved in one step (DropAlgorithmTest off): the refills fall down their
            // columns, and on the way no candy leaves the board's columns.
            using (Boot.Start(config => { config.TestMode = config.TestLevel = true; config.TestLevelPath = "Level/1_2"; config.DropAlgorithmTest = false; }))
            {
                // Boot.Start is used here so DropAlgorithmTest can be set off; Settle runs before
                // the first swipe.
                Settle();
                // Columns 0 and 8 bound the board; the check handed to Swipe requires every
                // CandyItem's x to stay within one unit outside them.
                float left = CandyBoard.Ins.Grids[0, 0].transform.position.x, right = CandyBoard.Ins.Grids[8, 0].transform.position.x;
                Swipe(4, 7, MatchDirectionType.Down, () => Assert.All(Object.FindObjectsOfType<CandyItem>(), c => Assert.InRange(c.transform.position.x, left - 1, right + 1)));
                Assert.Equal(1, (int)Status.Step);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void Specials()
        {
            using (Level("Level/1_3"))
            {
                // Level 1_3: this swipe must leave a vertical striped candy of colour 1 at (3,8)
                // and count 1 toward the first target.
                Swipe(3, 7, MatchDirectionType.Down);
                Assert.Equal((MatchCandyType.Striped, MatchAxisType.Vertical, 1), (Candy(3, 8).Type, Candy(3, 8).Axis, Candy(3, 8).Value));
                Assert.Equal(1, Status.Target[0].Value);

                Restart();
                // Each scenario restarts the level, so it starts from the same board.
                Swipe(3, 2, MatchDirectionType.Left);
                Assert.Single(MatchCore.GetCandies(c => c.Type == MatchCandyType.Wrapped1 && c.Value == 3));

                Restart();
                // The eight candies of row 1 at x = 0..7, plus the swiped candy at (8,2), must all
                // be eliminated by this one swipe.
                var row = Enumerable.Range(0, 8).Select(x => Candy(x, 1)).Append(Candy(8, 2)).ToList();
                Swipe(8, 2, MatchDirectionType.Up);
                Assert.All(row, c => Assert.True(c.IsEliminated));

                Restart();
                // The 3 by 3 block at x 5..7 and y 6..8 must be cleared.
                var blast = Enumerable.Range(5, 3).SelectMany(x => Enumerable.Range(6, 3).Select(y => Candy(x, y))).ToList();
                // Cast is lazy, so the recorded events are read only when the assertions below
                // enumerate them, after the swipe has taken place.
                var eliminated = Record(EventEnum.EliminateCandy).Cast<CandyData>();
                Swipe(8, 6, MatchDirectionType.Down);
                Assert.All(blast, c => Assert.True(c.IsEliminated, c.ToString()));
                // Both a Wrapped1 and a Wrapped2 must be among the eliminated candies.
                Assert.Contains(eliminated, c => c.Type == MatchCandyType.Wrapped1);
                Assert.Contains(eliminated, c => c.Type == MatchCandyType.Wrapped2);

                Restart();
                // The first swipe must leave a colour bomb at (4,5); its colour target is then
                // read from (4,4), the candy the bomb is swiped with.
                Swipe(4, 4, MatchDirectionType.Down);
                var bomb = Candy(4, 5);
                Assert.Equal(MatchCandyType.ColorBomb, bomb.Type);
                int colour = Candy(4, 4).Value;
                var sameColour = MatchCore.GetCandies(c => c.Type == MatchCandyType.Normal && c.Value == colour);
                Swipe(4, 5, MatchDirectionType.Up);
                Assert.True(bomb.IsEliminated);
                Assert.All(sameColour, c => Assert.True(c.IsEliminated));
                Assert.Empty(Engine.Errors);
            }
        }

        public static void SpecialPairs()
        {
            using (Level("Level/1_4"))
            {
                // Each entry names the left cell of a pair; the pair is that cell and its right
                // neighbour, swiped right.
                var pairs = new (int x, int y, MatchActionSpecialPairType type)[]
                {
                    (1, 1, MatchActionSpecialPairType.StripedStriped), (5, 1, MatchActionSpecialPairType.StripedWrapped),
                    (1, 3, MatchActionSpecialPairType.WrappedWrapped), (5, 3, MatchActionSpecialPairType.ColorBombNormal),
                    (1, 5, MatchActionSpecialPairType.StripedColorBomb), (5, 5, MatchActionSpecialPairType.WrappedColorBomb),
                    (1, 7, MatchActionSpecialPairType.ColorBombColorBomb),
                };
                var actions = Record(EventEnum.MatchAction);
                var eliminated = Record(EventEnum.EliminateCandy);
                foreach (var (x, y, type) in pairs)
                {
                    // The first pair is played on the freshly loaded board; each later pair
                    // restarts the level so that earlier blasts cannot change its cells.
                    if (type != MatchActionSpecialPairType.StripedStriped) Restart();
                    actions.Clear();
                    eliminated.Clear();
                    var pair = new[] { Candy(x, y), Candy(x + 1, y) };
                    Swipe(x, y, MatchDirectionType.Right);
                    // The first recorded MatchAction must be the pair action of the expected type;
                    // each pair must clear at least 9 candies, counting the pair itself.
                    Assert.Equal(type, Assert.IsAssignableFrom<MatchActionSpecialPairBase>(actions[0]).PairType);
                    Assert.All(pair, c => Assert.True(c.IsEliminated));
                    Assert.True(eliminated.Count >= 9, type + " cleared " + eliminated.Count);
                    if (type == MatchActionSpecialPairType.StripedStriped) Assert.Equal(1, Status.Target[0].Value);
                }
                Assert.Empty(Engine.Errors);
            }
        }

        public static void Blockers()
        {
            using (Level("Level/1_5"))
            {
                // Counts the grounds whose top block is a Clone.
                int Clones() => CountBlocks(MatchBlockType.Clone);
                var locked = Candy(3, 4);
                Assert.Equal(new[] { 1, 1, 1 }, new[] { 2, 3, 4 }.Select(y => Candy(4, y).Value));
                // The candy at (3,4) is locked: swiping it must leave it in place and use no move.
                Swipe(3, 4, MatchDirectionType.Left);
                Assert.Same(locked, Candy(3, 4));
                Assert.Equal(0, (int)Status.Step);

                // After this move the lock at (3,4) and the block at (4,3) must be gone, with the
                // locked candy unmoved. The multilayer blocks at (4,4) and (4,5) must each keep a
                // single layer, (6,4) must be cleared and refilled, and exactly one portable
                // blocker of value 1 must remain.
                Swipe(5, 5, MatchDirectionType.Up);
                Assert.Same(locked, Candy(3, 4));
                Assert.Empty(Ground(3, 4).Blocks);
                Assert.Empty(Ground(4, 3).Blocks);
                Assert.Equal(MatchBlockType.BottomMultilayer1, Assert.Single(Ground(4, 4).Blocks).Type);
                Assert.Equal(MatchBlockType.TopMultilayerBlocker1, Assert.Single(Ground(4, 5).Blocks).Type);
                Assert.Empty(Ground(6, 4).Blocks);
                Assert.NotNull(Candy(6, 4));
                Assert.Single(MatchCore.GetCandies(c => c.Type == MatchCandyType.PortableMultilayerBlocker && c.Value == 1));
                Assert.Equal(1, Status.Target[0].Value);
                Assert.Equal(3, Clones());

                Restart();
                // On a fresh board, this swipe must clear the block at (3,8) and leave a single
                // clone.
                Swipe(2, 7, MatchDirectionType.Down);
                Assert.Empty(Ground(3, 8).Blocks);
                Assert.Equal(1, Clones());
                Assert.Empty(Engine.Errors);
            }
        }

        /// <summary>
        /// Only each ground's TopBlock is counted, so a matching block beneath another block is not
        /// counted.
        /// </summary>
        static int CountBlocks(MatchBlockType type)
        {
            int n = 0;
            MatchCore.ForEachGround(g => n += g.TopBlock != null && g.TopBlock.Type == type ? 1 : 0);
            return n;
        }

        public static void DropItems()
        {
            using (Level("Level/1_6"))
            {
                // Level 1_6 has a drop item at (4,5), and the bottom of column 4 shows the drop
                // tip; the swipe must collect it and count 1 toward the target.
                var drop = Candy(4, 5);
                Assert.Equal(MatchCandyType.DropItem, drop.Type);
                Assert.True(CandyBoard.Ins.Grids[4, 8].DropBottomTip.gameObject.activeSelf);
                Swipe(3, 8, MatchDirectionType.Right);
                Assert.True(drop.IsEliminated);
                Assert.Equal(1, Status.Target[0].Value);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void HiddenItems()
        {
            using (Level("Level/1_11"))
            {
                // Eliminating the candy at (4,5) must complete the target, and that alone must
                // move the game into the Complete phase.
                var hidden = Candy(4, 5);
                Swipe(3, 8, MatchDirectionType.Right);
                Assert.True(hidden.IsEliminated);
                Assert.True(Status.Target[0].Complete);
                Assert.Equal(GamePhase.Complete, Mode.GamePhase);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void Teleporters()
        {
            using (Level("Level/1_7"))
            {
                // The teleporter enters at (1,8) and exits at (7,0); after the swipe the candy
                // from (1,8) must sit at (7,0), with its item on that grid.
                Assert.True(CandyBoard.Ins.Grids[1, 8].TeleporterEnter.gameObject.activeSelf);
                Assert.True(CandyBoard.Ins.Grids[7, 0].TeleporterExit.gameObject.activeSelf);
                var carried = Candy(1, 8);
                Swipe(7, 1, MatchDirectionType.Up);
                Assert.Same(carried, Candy(7, 0));
                Assert.Equal(CandyBoard.Ins.Grids[7, 0].transform.position, carried.Item.transform.position);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void CountDown()
        {
            using (Level("Level/1_8"))
            {
                var countDown = Candy(0, 0);
                // Each move lowers the countdown shown on the candy by one. When it reaches 0 the
                // phase becomes Complete while the failed screen shows, so Complete alone does not
                // mean a win.
                Assert.Equal("2", countDown.Item.CountDownValue.text);
                Swipe(3, 7, MatchDirectionType.Down);
                Assert.Equal("1", countDown.Item.CountDownValue.text);
                Assert.Equal(GamePhase.Gaming, Mode.GamePhase);
                Swipe(8, 7, MatchDirectionType.Down);
                Engine.Advance(1);
                Assert.Equal(0, countDown.CountDownValue);
                Assert.Equal(GamePhase.Complete, Mode.GamePhase);
                Assert.True(UIGameFailed.Ins.gameObject.activeInHierarchy);
                Assert.Empty(Engine.Errors);
            }
        }
    }
}
