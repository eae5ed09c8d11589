// The level screens (issue 6): the map, the level popup, pause, failed and complete, reached by
// taps from the start prefab as a player reaches them.
using Dorrimex.Sound;
using GameClient;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// Each fact runs its bodies through Isolated.Run, so every body boots a new program. Where a
    /// fact chains bodies, the later ones are passed the save folder the first returned, so they
    /// start on what the earlier runs saved.
    /// </summary>
    public class ScreensTests
    {
        [Fact]
        public void MapAndPopupOpenUnlockedLevelsAndKeepTheScroll() => Isolated.Run(typeof(ScreensTests), nameof(Map));

        [Fact]
        public void PauseResumesLeavesAndSavesTheSound()
        {
            // Pause turns sound and music off from the pause screen; PauseAfterRestart then starts
            // on those saves and expects both still off.
            string saves = Isolated.Run(typeof(ScreensTests), nameof(Pause));
            Isolated.Run(typeof(ScreensTests), nameof(PauseAfterRestart), saves);
        }

        [Fact]
        public void ResultScreensKeepTheWinAndLeadOn()
        {
            // The order matters: this run wins level 1, which unlocks level 2 for WinAndGoOn; that
            // run's win unlocks level 3, which Fail plays. Reordering or dropping a run leaves the
            // next one facing a locked level.
            string saves = Isolated.Run(typeof(ScreensTests), nameof(WinOnTheLastMove));
            Isolated.Run(typeof(ScreensTests), nameof(WinAndGoOn), saves);
            Isolated.Run(typeof(ScreensTests), nameof(Fail), saves);
        }

        [Fact]
        public void ReshufflesUntilTheRealFailThatShowsTheScoreAndRestarts() => Isolated.Run(typeof(ScreensTests), nameof(RealFail));

        /// <summary>The map is the screen on top: no dialog and no game over it.</summary>
        static bool OnMap => UIScrollMap.Ins.gameObject.activeInHierarchy && UIController.Ins.Dialog.ShowCount == 0 && !Shown("UIGame");

        /// <summary>Taps level 1 on the map and Play, and does the guide's move of that level.</summary>
        static void PlayLevel1()
        {
            // Button only finds buttons active in the hierarchy, so the map must be on screen when
            // this is called.
            Engine.Tap(Engine.CenterOf(Button(0).gameObject));
            Tap("UIMenuPlay/Panel/PlayBtn");
            Play.Settle();
            // The guide runs only while level 1's guide is not yet saved as done. AnyMove swipes
            // the guided pair, and tapping the Step2 tip ends the guide; Tap fails the test if the
            // tip is not active.
            if (Play.Status.IsInGuideProcess)
            {
                Play.AnyMove();
                Tap("Step2/Tip");
            }
        }

        /// <summary>
        /// Turns a star count into the three star flags shown on screen: 2 gives {true, true,
        /// false}, 0 gives all false, and any count of 3 or more gives all true.
        /// </summary>
        static bool[] Stars(int count) => new[] { count > 0, count > 1, count > 2 };

        public static void Map()
        {
            // Seeds Unity's random generator so the board, and with it the whole run, plays out
            // the same each time.
            UnityEngine.Random.InitState(1);
            using (Boot.Start())
            {
                Boot.ToMap();
                var buttons = Object.FindObjectsOfType<UILevelBtn>().Where(b => b.gameObject.activeInHierarchy).OrderBy(b => (int)b.Level.GeneralIndex).ToList();
                // The active buttons, sorted by level index, must be exactly the first levels of
                // the setting in order, so the map skips no level.
                Assert.Equal(GameSetting.Level.LevelDatas.Take(buttons.Count), buttons.Select(b => b.Level));
                // Every other shown button has a greater screen y than level 1's, so level 1 sits
                // lowest on the map.
                Assert.All(buttons.Skip(1), b => Assert.True(Engine.CenterOf(b.gameObject).y > Engine.CenterOf(buttons[0].gameObject).y));

                Engine.Tap(Engine.CenterOf(Button(1).gameObject));
                // Level 2 is still locked in a new save, so tapping its button opens no popup.
                Assert.False(Shown("UIMenuPlay"));
                Engine.Tap(Engine.CenterOf(Button(0).gameObject));
                Assert.Same(GameSetting.Level.LevelDatas[0], UIMenuPlay.Ins.Level);
                Assert.Equal("Level 1", UIMenuPlay.Ins.LevelText.text);
                Assert.Equal("300", UIMenuPlay.Ins.TargetScoreText.text);
                Assert.True(UIMenuPlay.Ins.TargetScore.activeSelf);
                // No star shows on the popup, because level 1 has not been played yet.
                Assert.All(UIMenuPlay.Ins.StarNum, s => Assert.False(s.activeSelf));
                Tap("UIMenuPlay/Panel/CloseBtn");
                Assert.False(Shown("UIMenuPlay"));
                Assert.True(OnMap);

                // A scrolled map comes back where it was left after a level.
                var scroll = UIScrollMap.Ins.Scroller.ScrollRect;
                float before = scroll.verticalNormalizedPosition;
                Engine.Drag(new Vector2(600, 400), new Vector2(600, 500), 60);
                Engine.Advance(3);
                float scrolled = scroll.verticalNormalizedPosition;
                // The drag must move the map towards 0 by at least 0.05 without reaching the end.
                // The range is empty, and the assert fails, unless the map starts above 0.1.
                Assert.InRange(scrolled, 0.05f, before - 0.05f);

                PlayLevel1();
                Assert.True(UIGame.Ins.gameObject.activeInHierarchy);
                Assert.False(UIScrollMap.Ins.gameObject.activeInHierarchy);
                Assert.Same(GameSetting.Level.LevelDatas[0], GameModeBase.Ins.Level);
                Assert.Equal(GamePhase.Gaming, GameModeBase.Ins.GamePhase);
                Tap("Top/Pause");
                Tap("Btns/QuitBtn");
                Assert.True(OnMap);
                // Compared to three decimal places: quitting the level through pause must bring
                // the map back at the scrolled position, not reset it.
                Assert.Equal(scrolled, scroll.verticalNormalizedPosition, 3);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void Pause()
        {
            UnityEngine.Random.InitState(1);
            using (Boot.Start())
            {
                Boot.ToMap();
                PlayLevel1();
                Tap("Top/Pause");
                Assert.True(Shown("UIGamePause"));
                // Both values are checked in one tuple: pausing sets the phase to Pause and stops
                // time with a time scale of 0.
                Assert.Equal((GamePhase.Pause, 0f), (Play.Mode.GamePhase, Time.timeScale));
                Assert.False(UIGamePause.Ins.SoundsOff.activeSelf || UIGamePause.Ins.MusicOff.activeSelf);
                Tap("Btns/ResumeBtn");
                Assert.False(Shown("UIGamePause"));
                Assert.Equal((GamePhase.Gaming, 1f), (Play.Mode.GamePhase, Time.timeScale));
                Play.AnyMove();
                // The step count is 2 because PlayLevel1 already made the guide's move before this
                // one.
                Assert.Equal(2, (int)Play.Status.Step);

                Tap("Top/Pause");
                Tap("UIGamePause/Panel/SoundsBtn");
                Assert.True(UIGamePause.Ins.SoundsOff.activeSelf);
                // The sound button changes the saved flag and the manager's volume together: flag
                // false, volume 0.
                Assert.Equal((false, 0f), (PlayerData.Ins.VolumeSE.Value, SfxManager.Ins.GetVolume(SfxType.SE)));
                Tap("UIGamePause/Panel/MusicBtn");
                Assert.True(UIGamePause.Ins.MusicOff.activeSelf);
                Assert.Equal((false, 0f), (PlayerData.Ins.VolumeBGM.Value, SfxManager.Ins.GetVolume(SfxType.BGM)));

                // Restart leaves the level for the map and reopens the level's popup.
                Tap("Btns/RestartBtn");
                Assert.True(UIScrollMap.Ins.gameObject.activeInHierarchy && !Shown("UIGame"));
                Assert.True(Shown("UIMenuPlay"));
                Assert.Same(GameSetting.Level.LevelDatas[0], UIMenuPlay.Ins.Level);
                Tap("UIMenuPlay/Panel/PlayBtn");
                Play.Settle();
                // The level played again after Restart starts over, with no step taken.
                Assert.Equal(0, (int)Play.Status.Step);
                Tap("Top/Pause");
                Tap("Btns/QuitBtn");
                Assert.True(OnMap);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void PauseAfterRestart()
        {
            using (Boot.Start())
            {
                Boot.ToMap();
                // These volumes are read before any screen is touched, so they come from what
                // Pause saved.
                Assert.Equal((0f, 0f), (SfxManager.Ins.GetVolume(SfxType.SE), SfxManager.Ins.GetVolume(SfxType.BGM)));
                PlayLevel1();
                Tap("Top/Pause");
                Assert.True(UIGamePause.Ins.SoundsOff.activeSelf && UIGamePause.Ins.MusicOff.activeSelf);
                Tap("UIGamePause/Panel/SoundsBtn");
                Assert.False(UIGamePause.Ins.SoundsOff.activeSelf);
                // A second toggle turns sound back on: saved flag true and volume 1.
                Assert.Equal((true, 1f), (PlayerData.Ins.VolumeSE.Value, SfxManager.Ins.GetVolume(SfxType.SE)));
                Assert.Empty(Engine.Errors);
            }
        }

        /// <summary>Level 1 won on its last move shows the share screen; Close goes back to the map.</summary>
        public static void WinOnTheLastMove()
        {
            UnityEngine.Random.InitState(1);
            using (Boot.Start())
            {
                Boot.ToMap();
                // Recording starts before the level is played, so the event raised when the share
                // screen closes is caught.
                var rate = Play.Record(EventEnum.CheckRateShow);
                var level1 = GameSetting.Level.LevelDatas[0];
                PlayLevel1();
                while (Play.Status.Score < 260 && Play.Mode.GamePhase == GamePhase.Gaming) Play.AnyMove();
                // The next move reaches the score target (300): make it the level's last.
                level1.StepLimit = Play.Status.Step + 1;
                // With the step limit one above the current step, the next move is the last one.
                // If it reaches the target, the level is won on its last move, which leads to the
                // share screen instead of the complete screen.
                PlayOut();
                Assert.True(Shown("UILevelShare"));
                Assert.False(Shown("UILevelComplete"));
                Assert.Equal(Play.Status.Score.ToString(), Text("UILevelShare/Panel/Score"));
                Assert.Equal(level1.BestScore.ToString(), Text("UILevelShare/Panel/BestScore"));
                // The save is new, so this win's score becomes the level's best score.
                Assert.Equal(Play.Status.Score.ToString(), level1.BestScore.ToString());
                Assert.Equal(Stars(Play.Status.Star), UILevelShare.Ins.StarNum.Select(s => s.activeSelf));

                Tap("UILevelShare/Panel/CloseBtn");
                Assert.True(OnMap);
                // CheckRateShow is raised exactly once, with 0 as its first argument.
                Assert.Equal(new object[] { 0 }, rate);
                // After the win the game mode points at the next level.
                Assert.Same(level1.NextLevel, Play.Mode.Level);
                Assert.True(level1.Star1);
                Assert.Equal(new bool[] { level1.Star1, level1.Star2, level1.Star3 }, Button(0).StarNum.Select(s => s.activeSelf));
                // Winning level 1 unlocks level 2's button.
                Assert.True(Button(1).UnlockObj.activeSelf && !Button(1).LockObj.activeSelf);
                Assert.Empty(Engine.Errors);
            }
        }

        /// <summary>After a restart level 2 is open; won, its Next leads to level 3's popup.</summary>
        public static void WinAndGoOn()
        {
            UnityEngine.Random.InitState(1);
            using (Boot.Start())
            {
                Boot.ToMap();
                var level1 = GameSetting.Level.LevelDatas[0];
                // The stars saved by the previous run show on level 1's map button and, below, on
                // its popup.
                Assert.Equal(new bool[] { level1.Star1, level1.Star2, level1.Star3 }, Button(0).StarNum.Select(s => s.activeSelf));
                // Level 3 stays locked until level 2 is won.
                Assert.True(level1.Star1 && Button(1).UnlockObj.activeSelf && Button(2).LockObj.activeSelf);
                Engine.Tap(Engine.CenterOf(Button(0).gameObject));
                Assert.Equal(Button(0).StarNum.Select(s => s.activeSelf), UIMenuPlay.Ins.StarNum.Select(s => s.activeSelf));
                Tap("UIMenuPlay/Panel/CloseBtn");

                // Recording starts only here, so only the events from playing level 2 are
                // collected.
                var rate = Play.Record(EventEnum.CheckRateShow);
                Engine.Tap(Engine.CenterOf(Button(1).gameObject));
                Tap("UIMenuPlay/Panel/PlayBtn");
                Play.Settle();
                // The seeded board must let PlayOut win level 2 within its 40 moves; otherwise the
                // complete screen is not shown.
                PlayOut();
                Assert.True(Shown("UILevelComplete"));
                Assert.Equal(Play.Status.Score.ToString(), Text("UILevelComplete/Panel/Score"));
                Assert.Equal(Stars(Play.Status.Star), UILevelComplete.Ins.StarNum.Select(s => s.activeSelf));

                Tap("UILevelComplete/Panel/NextBtn");
                Assert.False(Shown("UILevelComplete") || Shown("UIGame"));
                Assert.True(Shown("UIMenuPlay"));
                Assert.Same(GameSetting.Level.LevelDatas[2], UIMenuPlay.Ins.Level);
                Assert.False(UIMenuPlay.Ins.Level.Lock);
                // This time CheckRateShow carries 1 as its first argument.
                Assert.Equal(new object[] { 1 }, rate);
                Assert.Empty(Engine.Errors);
            }
        }

        /// <summary>Level 3 (three moves for a score out of reach) fails: +5 moves, Restart and Close.</summary>
        public static void Fail()
        {
            UnityEngine.Random.InitState(1);
            using (Boot.Start())
            {
                Boot.ToMap();
                // Level 3 was unlocked by WinAndGoOn in the earlier run on these saves.
                var level3 = GameSetting.Level.LevelDatas[2];
                Engine.Tap(Engine.CenterOf(Button(2).gameObject));
                Tap("UIMenuPlay/Panel/PlayBtn");
                Play.Settle();
                PlayOut();
                Assert.True(Shown("UIGameFailed"));
                Assert.Equal(Play.Status.Score.ToString(), Text("UIGameFailed/Panel/Score"));
                Assert.Equal(level3.BestScore.ToString(), Text("UIGameFailed/Panel/BestScore"));
                // A lost level still saves its best score.
                Assert.True(level3.BestScore > 0);

                Tap("UIGameFailed/Panel/AddMovesBtn");
                Engine.Advance(0.5f);
                Assert.False(Shown("UIGameFailed"));
                // Add moves returns to play with exactly 5 moves left; the next move leaves 4.
                Assert.Equal((GamePhase.Gaming, 5), (Play.Mode.GamePhase, Play.Status.StepRemain));
                Play.AnyMove();
                Assert.Equal(4, Play.Status.StepRemain);
                // PlayOut uses up the remaining moves, so the failed screen shows again.
                PlayOut();
                Assert.True(Shown("UIGameFailed"));

                Tap("UIGameFailed/Panel/RestartBtn");
                // Restart goes back to the map and reopens level 3's popup, not the board.
                Assert.True(UIScrollMap.Ins.gameObject.activeInHierarchy && !Shown("UIGame"));
                Assert.Same(level3, UIMenuPlay.Ins.Level);
                Tap("UIMenuPlay/Panel/PlayBtn");
                Play.Settle();
                PlayOut();
                Tap("UIGameFailed/Panel/CloseBtn");
                Assert.True(OnMap);
                // Closing after a loss leaves level 3 unlocked but not passed.
                Assert.True(level3.Lock == false && !level3.Pass);
                Assert.Empty(Engine.Errors);
            }
        }

        /// <summary>A board with no move left is reshuffled; after five reshuffles it fails for good.</summary>
        public static void RealFail()
        {
            using (Boot.TestLevel("Level/1_10"))
            {
                // After 4 seconds the board has been reshuffled at least once but fewer than five
                // times, and play goes on.
                Engine.Advance(4);
                var row = Enumerable.Range(0, 5).Select(x => Play.Candy(x, 4)).ToList();
                Assert.Equal(GamePhase.Gaming, Play.Mode.GamePhase);
                Assert.InRange((int)Play.Status.RefreshCount, 1, 4);
                Engine.Advance(1.5f);
                // The fifth row's candies are captured before the wait; another reshuffle must
                // change them.
                Assert.NotEqual(row, Enumerable.Range(0, 5).Select(x => Play.Candy(x, 4)));
                Engine.Advance(10);
                // The fifth reshuffle ends the level on the real-failed screen.
                Assert.Equal(5, (int)Play.Status.RefreshCount);
                Assert.Same(UIGameRealFailed.Ins, UIController.Ins.Current);
                Assert.Equal(Play.Status.Score.ToString(), Text("UIGameRealFailed/Panel/Score"));
                Assert.Equal(Play.Mode.Level.BestScore.ToString(), Text("UIGameRealFailed/Panel/BestScore"));
                Tap("UIGameRealFailed/Panel/RestartBtn");
                Assert.False(Shown("UIGameRealFailed"));
                // Restart from the real-failed screen resets the reshuffle count to 0 and returns
                // to play.
                Assert.Equal((GamePhase.Gaming, 0), (Play.Mode.GamePhase, (int)Play.Status.RefreshCount));
                // After 20 seconds the level has reached the real-failed screen again; this time
                // Close is tapped.
                Engine.Advance(20);
                Tap("UIGameRealFailed/Panel/CloseBtn");
                Assert.False(Shown("UIGameRealFailed"));
                Assert.Equal(GamePhase.Gaming, Play.Mode.GamePhase);
                Assert.Empty(Engine.Errors);
            }
        }
    }
}
