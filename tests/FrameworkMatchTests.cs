// The match actions' shapes (issue 3), each action run on its own on a small board of colours.

namespace Tests
{
    public class FrameworkMatchTests
    {
        [Fact]
        public void MatchActionsFindTheirShapes() => Isolated.Run(typeof(FrameworkMatchTests), nameof(Shapes));

        public static void Shapes()
        {
            new GameObject("Game").AddComponent<GameModeNormal>();
            MatchCore.Game = GameModeBase.Ins;

            // Five in a line, either way, gives a colour bomb; four do not.
            Assert.Equal(new[] { "0,0 1,0 2,0 3,0 4,0" }, Found(new MatchActionColorBomb(), "11111", "23232"));
            Assert.Equal(new[] { "1,0 1,1 1,2 1,3 1,4" }, Found(new MatchActionColorBomb(), "21", "31", "21", "31", "21"));
            Assert.Empty(Found(new MatchActionColorBomb(), "11112", "23232"));
            // Four in a line gives a striped candy.
            Assert.Equal(new[] { "1,1 2,1 3,1 4,1" }, Found(new MatchActionStriped(), "23232", "21111"));
            // An L or a T of five gives a wrapped candy; a line of five is neither.
            Assert.Equal(new[] { "0,0 0,1 0,2 1,2 2,2" }, Found(new MatchActionWrapped(), "122", "133", "111"));
            Assert.Equal(new[] { "0,0 1,0 1,1 1,2 2,0" }, Found(new MatchActionWrapped(), "111", "213", "314"));
            Assert.Equal(new[] { "0,0 0,1 0,2 1,1 2,1" }, Found(new MatchActionWrapped(), "123", "111", "143"));
            Assert.Empty(Found(new MatchActionWrapped(), "11111", "23232", "32323"));
            // A 2x2 block gives a square.
            Assert.Equal(new[] { "1,0 1,1 2,0 2,1" }, Found(new MatchActionSquare(), "2113", "3112"));
            Assert.Empty(Found(new MatchActionSquare(), "2112", "3123"));
        }

        // Rows top to bottom (row index = Y); each match as its cells "x,y" in order.
        static string[] Found(MatchActionBase action, params string[] rows)
        {
            int w = rows[0].Length, h = rows.Length;
            var status = new GameStatus { Candy = new CandyData[w, h], Ground = new GroundData[w, h] };
            GameModeBase.Ins.Level = new LevelData(0, 0) { Width = w, Height = h };
            GameModeBase.Ins.Status = status;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    status.Ground[x, y] = new GroundData { X = x, Y = y };
                    status.Candy[x, y] = new CandyData { Type = MatchCandyType.Normal, Value = rows[y][x] - '0', X = x, Y = y, Setting = new CandySettingData() };
                }
            return action.GetMatch().Select(m => string.Join(" ", m.Items.Select(c => c.X + "," + c.Y).OrderBy(s => s))).ToArray();
        }
    }
}
