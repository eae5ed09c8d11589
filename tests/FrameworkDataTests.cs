// The framework's data jobs: the map reader (issue 2), saves across a restart (issue 2) and the
// c* and s* values' arithmetic (issue 3).
using Dorrimex.Data.Persistent;
using Dorrimex.MapEditor;
using Dorrimex.Security;

namespace Tests
{
    public class FrameworkDataTests
    {
        [Fact]
        public void MapReaderReadsACrlfMap() => Isolated.Run(typeof(FrameworkDataTests), nameof(ReadMap));

        [Fact]
        public void SavesOutliveARestart()
        {
            // Write and ReadBack run in separate isolated runs; the save string Write returns is
            // handed to ReadBack as the state after a restart.
            string save = Isolated.Run(typeof(FrameworkDataTests), nameof(Write));
            Isolated.Run(typeof(FrameworkDataTests), nameof(ReadBack), save);
        }

        [Fact]
        public void CValuesCountAsPlainValues()
        {
            // 5, then ++ gives 6, += 3 gives 9 and -- gives 8; multiplying by 2 gives a plain 16.
            cInt moves = 5;
            moves++;
            moves += 3;
            moves--;
            Assert.Equal(8, (int)moves);
            Assert.Equal(16, moves * 2);
            cFloat time = 1.5f;
            time -= 0.5f;
            Assert.Equal(1f, (float)time);
            // 8 > 7 is true; a default cBool converts to false.
            cBool done = moves > 7;
            Assert.True(done && !(bool)new cBool());
        }

        public static void ReadMap()
        {
            // The test data folder is added so that FwMap resolves through Resources.
            Resources.AddFolder(FrameworkUITests.Data);
            Map map = MapReader.Load("FwMap");
            Assert.Equal(3, map.Width);
            Assert.Equal(2, map.Height);
            Assert.Equal(new[] { "Step", "Score1" }, map.Parameters.ConvertAll(p => p.Key));
            Assert.Equal("1000", map.ParameterDic["Score1"].Value);
            Assert.Equal(2, map.Targets.Count);
            Assert.Equal((3, 2, 0, 10), (map.Targets[1].Type, map.Targets[1].Value1, map.Targets[1].Value2, map.Targets[1].Count));
            Assert.Equal(new[] { "Candy", "Lock" }, map.Layers.ConvertAll(l => l.Name));
            // Items is one flat list per layer; the fifth Candy item carries value 2 and addition
            // 1 and links back to its layer and map.
            MapItem item = map.Layers[0].Items[4];
            Assert.Equal(("2", "1"), (item.Value, item.Addition));
            Assert.Same(map.Layers[0], item.Layer);
            Assert.Same(map, item.Map);
            // The Lock layer, second of the two, serves as the mask layer.
            Assert.Same(map.Layers[1], map.MaskLayer);
            Assert.Equal("0", map.MaskLayer.Items[5].Value);
        }

        public static void Write()
        {
            // sInt keeps its value under the key Coins, starting at 10: += 4 and ++ bring it to
            // 15.
            var coins = new sInt("Coins", 10);
            coins.Value += 4;
            coins++;
            new sBool("Music", true).Value = false;
            new sString("Name", "").Value = "Ann";
            SaveData.Set("Level", 7);
            Assert.Equal(15, (int)coins);
        }

        public static void ReadBack()
        {
            // The saved 15 wins over the default 10 given here.
            Assert.Equal(15, (int)new sInt("Coins", 10));
            Assert.False(new sBool("Music", true));
            Assert.Equal("Ann", new sString("Name", "").Value);
            Assert.Equal(7, SaveData.Get("Level", 0));
            // A key never written gives back the default passed in.
            Assert.Equal(3, SaveData.Get("Never", 3));
        }
    }
}
