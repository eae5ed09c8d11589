// The start (issue 4): through the start prefab to the level map, or in test-level mode straight
// into a level, as the Player runs it.
using Dorrimex.Sound;

namespace Tests
{
    /// <summary>
    /// Each fact hands a public static scenario to Isolated.Run by type and method name, and nameof
    /// keeps that name in step with a rename.
    /// </summary>
    public class BootTests
    {
        [Fact]
        public void BootsThroughLoadingToTheMap() => Isolated.Run(typeof(BootTests), nameof(BootToMap));

        [Fact]
        public void BootsInTestLevelModeIntoTheLevel() => Isolated.Run(typeof(BootTests), nameof(BootToTestLevel));

        public static void BootToMap()
        {
            using (Boot.Start())
            {
                // Advance(3) lets the loading finish, the same wait Boot.ToMap uses, so the tap
                // screen is up and Loading is gone.
                Engine.Advance(3);
                var tapToStart = Engine.Find("TapToStart");
                Assert.NotNull(tapToStart);
                Assert.Null(Engine.Find("Loading"));
                Assert.True(SfxManager.Ins.BGMSource.isPlaying);
                Assert.Same(GameSetting.Sound.BGM_Menu, SfxManager.Ins.BGMSource.clip);

                Engine.Tap(Engine.CenterOf(tapToStart));
                Engine.Advance(1);
                Assert.Null(Engine.Find("UILoading"));
                Assert.True(UIScrollMap.Ins.gameObject.activeInHierarchy);
                // Only active buttons are kept, ordered by GeneralIndex so that buttons[0] is the
                // one expected to hold LevelDatas[0].
                var buttons = Object.FindObjectsOfType<UILevelBtn>().Where(b => b.gameObject.activeInHierarchy).OrderBy(b => (int)b.Level.GeneralIndex).ToList();
                Assert.True(buttons.Count > 1);
                Assert.Same(GameSetting.Level.LevelDatas[0], buttons[0].Level);
                Assert.Equal("1", buttons[0].LevelText.text);
                // The first button's center must fall inside the 720x1280 screen area.
                Assert.True(new Rect(0, 0, 720, 1280).Contains(Engine.CenterOf(buttons[0].gameObject)));
                // On a fresh save only the first level is unlocked; every later button shows its
                // lock.
                Assert.True(buttons[0].UnlockObj.activeSelf && !buttons[0].LockObj.activeSelf);
                Assert.All(buttons.Skip(1), b => Assert.True(b.LockObj.activeSelf && !b.UnlockObj.activeSelf));
                // Any error logged during the run fails the test.
                Assert.Empty(Engine.Errors);
            }
        }

        public static void BootToTestLevel()
        {
            // Test-level mode skips the map; Advance(5) gives the level time to load and reach the
            // Gaming phase.
            using (Boot.TestLevel("Level/1_1"))
            {
                Engine.Advance(5);
                Assert.Null(Engine.Find("UILoading"));
                Assert.True(UIGame.Ins.gameObject.activeInHierarchy);
                Assert.Equal(GamePhase.Gaming, GameModeBase.Ins.GamePhase);
                Assert.Equal("1_1", GameModeBase.Ins.Status.Level.FileName);
                Assert.Same(GameSetting.Sound.BGM_Game, SfxManager.Ins.BGMSource.clip);
                Assert.Empty(Engine.Errors);
            }
        }
    }
}
