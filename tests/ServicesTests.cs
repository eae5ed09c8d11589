// Analytics, cross-promotion, sharing, sound and saves (issue 7), run from the start prefab with
// the cross-promotion server stand-in.
using System;
using System.Collections.Generic;
using Dorrimex.Sound;
using TorviVio.CrossAd;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// Each fact runs its bodies through Isolated.Run. Chained bodies are passed the save folder
    /// the first one returned, so the later runs start on the earlier run's saves.
    /// </summary>
    public class ServicesTests
    {
        [Fact] public void AnalyticsEventsReachTheInstanceAndTheLog() => Isolated.Run(typeof(ServicesTests), nameof(Analytics));

        [Fact] public void SoundsAndShareFollowThePlay() => Isolated.Run(typeof(ServicesTests), nameof(ShareAndSound));

        [Fact]
        public void CrossPromotionShowsOpensClosesAndSendsItsEvents()
        {
            // CrossAds leaves an Interstitial_Close event queued and unsent; the second run checks
            // that the event is sent at start.
            string save = Isolated.Run(typeof(ServicesTests), nameof(CrossAds));
            Isolated.Run(typeof(ServicesTests), nameof(CrossAdEventsSentAtStart), save);
        }

        [Fact]
        public void SavesSurviveARestartAndOldSavesMoveToNewKeys()
        {
            // OldSave moves old slots to new keys and OldSaveAfterRestart reuses those saves.
            // VersionChange is not passed the folder, so it starts on its own new saves.
            string save = Isolated.Run(typeof(ServicesTests), nameof(OldSave));
            Isolated.Run(typeof(ServicesTests), nameof(OldSaveAfterRestart), save);
            Isolated.Run(typeof(ServicesTests), nameof(VersionChange));
        }

        /// <summary>Runs frames until the condition holds, letting the loopback server answer in real time.</summary>
        static void Until(Func<bool> condition)
        {
            // Waits at most 500 rounds of a 10 ms sleep plus one frame, about five seconds of real
            // time. The final assert fails the test if the condition never holds.
            for (int i = 0; i < 500 && !condition(); i++)
            {
                System.Threading.Thread.Sleep(10);
                Engine.Frame();
            }
            Assert.True(condition());
        }

        /// <summary>Both native ads and the interstitial have loaded (asking only moves their turn on).</summary>
        static bool CrossAdsLoaded()
        {
            var manager = CrossAdManager.Instance;
            // Each request moves the ad's turn on. Two native requests in a row returning
            // different ads means at least two native ads have loaded. Calling this also shifts
            // which native ad comes next.
            var native = manager.GetAvailableCrossAd(CrossAdType.NativeAd);
            return native != null && native != manager.GetAvailableCrossAd(CrossAdType.NativeAd) && manager.GetAvailableCrossAd(CrossAdType.Interstitial) != null;
        }

        static void Seed(params (string key, object value)[] saves)
        {
            foreach (var (key, value) in saves)
            {
                // Strings are saved as strings. Any other value is cast to int, so a value of
                // another type throws.
                if (value is string s) PlayerPrefs.SetString(key, s);
                else PlayerPrefs.SetInt(key, (int)value);
            }
            // Written to disk before Boot.Start, so the booting program reads these values.
            PlayerPrefs.Save();
        }

        public static void Analytics()
        {
            // The log is taken before boot, so the launch line is captured too.
            var log = Log();
            using (Boot.Start(config => { config.TestMode = true; config.UnlockAllLevel = true; }))
            {
                Boot.ToMap();
                // Level 10 is won by one swipe, level 3 is lost, level 1 starts with its guide.
                WinLevel10();
                OpenLevel(2);
                Tap("UIMenuPlay/Panel/PlayBtn");
                Settle();
                // Three moves use up level 3's moves, so the failed screen follows.
                for (int i = 0; i < 3; i++) AnyMove();
                Engine.Advance(1);
                Tap("UIGameFailed/Panel/CloseBtn");
                Engine.Advance(0.5f);
                OpenLevel(0);
                Tap("UIMenuPlay/Panel/PlayBtn");
                Engine.Advance(1);

                // The launch and the guide are each logged exactly once in this run.
                Assert.Equal((1, 1), (Analysed(log, "GameLaunch"), Analysed(log, "Guide\t")));
                foreach (var line in new[] { "UIInterview\tType:UIScrollMap", "UIInterview\tType:UIGameFailed",
                    "Level\tLevel:1\tType:Score\tState:Start", "Level\tLevel:10\tType:Score\tState:Start", "Level\tLevel:10\tType:Score\tState:Win\tStep:1",
                    "Level\tLevel:3\tType:Score\tState:Fail\tStep:3" })
                {
                    // The line itself is the failure message, so a missing line is named in the
                    // failure.
                    Assert.True(Analysed(log, line) > 0, line);
                }
                Assert.Empty(Engine.Errors);
            }
        }

        public static void CrossAds()
        {
            // The object returned by Boot.Start records every event batch the game posts to it.
            using (var server = Boot.Start())
            {
                Boot.ToMap();
                Until(CrossAdsLoaded);
                // The settings screen's native ad: each open shows the next ad from the server,
                // fitted (a still image) or played (a GIF); a tap opens its address.
                var shown = new List<CrossAdAssetType>();
                for (int i = 0; i < 3; i++)
                {
                    Tap("SettingsBtn");
                    Engine.Advance(0.5f);
                    var native = UISettings.Ins.NativeAdTorviVio;
                    var asset = native.NativeData.AssetList[0];
                    Assert.True(native.Renderer.activeInHierarchy);
                    shown.Add(asset.Type);
                    if (asset.Type == CrossAdAssetType.StaticImage)
                    {
                        Assert.Same(asset.Texture, native.MainImage.texture);
                        // A still image is fitted to a width of 560.
                        Assert.Equal(560, ((RectTransform)native.MainImage.transform).rect.width);
                    }
                    else
                    {
                        var frames = new HashSet<Texture>();
                        // A GIF changes texture as frames run; over 60 frames exactly two distinct
                        // textures appear.
                        for (int f = 0; f < 60; f++, Engine.Frame()) frames.Add(native.MainImage.texture);
                        Assert.Equal(2, frames.Count);
                    }
                    Tap("NativeAdTorviVio/Renderer/Main");
                    Assert.Equal(native.NativeData.Url, Application.LastOpenedURL);
                    Tap("UISettings/Panel/CloseBtn");
                    Engine.Advance(0.5f);
                }
                // Over three opens, both asset types were shown.
                Assert.Equal(2, shown.Distinct().Count());

                // The full-screen interstitial: its images take turns, a tap opens the address, Close
                // resumes time and sends the queued events, which the server takes.
                var ad = CrossAdManager.Instance.GetAvailableCrossAd(CrossAdType.Interstitial);
                CrossAdRenderer.Instance.ShowInterstitial(ad);
                var renderer = CrossAdRenderer.Instance;
                var first = renderer.Image.sprite.texture;
                // Showing the interstitial stops time.
                Assert.Equal(0, Time.timeScale);
                Engine.Advance(3.1f);
                // After 3.1 seconds the second asset's image is shown.
                Assert.Same(ad.AssetList[1].Texture, renderer.Image.sprite.texture);
                Assert.NotSame(first, renderer.Image.sprite.texture);
                Tap("CrossAdRenderer/Image");
                Assert.Equal(ad.Url, Application.LastOpenedURL);
                // The queue's end index before Close is the number of events the sent batch must
                // hold.
                int queued = EventCache.EndIndex;
                Tap("CrossAdRenderer/Close");
                Until(() => !CrossAdAnalysis.IsSending);
                Assert.Equal(1, Time.timeScale);
                Assert.False(renderer.gameObject.activeSelf);
                string batch = Assert.Single(server.EventBatches);
                // The batch holds exactly the events that were queued when Close was tapped.
                Assert.Equal(queued, EventsIn(batch));
                Assert.Contains("\"EventId\":\"NativeAd_Click\"", batch);
                Assert.Contains("\"EventId\":\"Interstitial_Click\"", batch);
                // The sent events left the queue; the close event came after the send and waits.
                Assert.Equal(1, EventCache.EndIndex - EventCache.StartIndex);
                Assert.Equal("Interstitial_Close", EventCache.GetEvent(EventCache.StartIndex).EventId);
                Assert.Empty(Engine.Errors);
            }
        }

        /// <summary>
        /// Splitting on the quoted EventId key gives one more part than there are occurrences: two
        /// events give three parts, so 2.
        /// </summary>
        static int EventsIn(string batch) => batch.Split("\"EventId\"").Length - 1;

        public static void CrossAdEventsSentAtStart()
        {
            using (var server = Boot.Start())
            {
                // Waits until the queue restarts at 0. The single batch sent at start carries the
                // close event left by CrossAds.
                Until(() => EventCache.EndIndex == 0);
                Assert.Contains("\"EventId\":\"Interstitial_Close\"", Assert.Single(server.EventBatches));
                Assert.Equal(0, EventCache.StartIndex);
                Until(CrossAdsLoaded);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void ShareAndSound()
        {
            // Adds the test data folder so the "SvLastMove" level path can be loaded.
            Resources.AddFolder(FrameworkUITests.Data);
            using (Play.Level("SvLastMove"))
            {
                var se = SfxManager.Ins.SESource.OneShots;
                var bgm = SfxManager.Ins.BGMSource;
                Engine.Advance(3);
                Assert.True(bgm.isPlaying);
                Assert.Same(GameSetting.Sound.BGM_Game, bgm.clip);

                Tap("Top/Pause");
                Engine.Frame();
                // Tapping pause plays only the button sound effect.
                Assert.Equal(new[] { GameSetting.Sound.SE_Button }, se);
                Tap("Btns/ResumeBtn");
                Engine.Advance(0.5f);

                // The one move matches and wins on the last move: the share screen.
                se.Clear();
                Swipe(4, 7, MatchDirectionType.Down);
                Engine.Advance(3);
                Assert.Contains(se, clip => clip.name == "SE_Match");
                Assert.Contains(GameSetting.Sound.SE_LevelComplete, se);
                Assert.Same(UILevelShare.Ins, UIController.Ins.Current);
                Tap("UILevelShare/Panel/ShareBtn");
                var config = Dorrimex.AD.ADConfig.Ins;
                // Sharing posts one link made of the configured address, title and description,
                // joined by '|'.
                Assert.Equal(new[] { config.ShareUrl + "|" + config.ShareTitle + "|" + config.ShareDesc }, Facebook.Unity.FB.SharedLinks);
                Assert.True(bgm.isPlaying);

                // A track started while the music fades out for a pause keeps playing.
                var sfx = SfxManager.Ins;
                sfx.PauseBGM(1);
                sfx.PlayBGM(GameSetting.Sound.BGM_Menu, true);
                Engine.Advance(2);
                Assert.True(bgm.isPlaying);
                // The new track keeps full volume after the fade that was already running ends.
                Assert.Equal((GameSetting.Sound.BGM_Menu, 1f), (bgm.clip, sfx.GetVolume(SfxType.BGM)));
                Assert.Empty(Engine.Errors);
            }
        }

        public static void OldSave()
        {
            // A player of 1.0.4: levels saved under their old slots, level 3 the highest open.
            Seed(("PlayCount", 4), ("Coin", 250), ("Diamond", 7), ("VolumeBGM", 0),
                ("0_Lock", 0), ("0_Pass", 1), ("0_BestScore", 120), ("0_Star1", 1), ("0_Star2", 1), ("1_Lock", 0), ("1_BestScore", 90000));
            // Seeds the board so the loss on level 3 plays out the same way each run.
            UnityEngine.Random.InitState(1);
            using (Boot.Start())
            {
                Boot.ToMap();
                // Moved to the level keys, and the levels in memory show them in the same run.
                Assert.Equal((120, 1, 1, 90000), (PlayerPrefs.GetInt("Level_1_1_BestScore"), PlayerPrefs.GetInt("Level_1_1_Pass"),
                    PlayerPrefs.GetInt("Level_1_1_Star1"), PlayerPrefs.GetInt("Level_1_2_BestScore")));
                var levels = GameSetting.Level.LevelDatas;
                // The two seeded stars of old slot 0 show on the second button and, below, on its
                // popup.
                Assert.Equal(new[] { true, true, false }, Button(1).StarNum.Select(s => s.activeSelf));
                Engine.Tap(Engine.CenterOf(Button(1).gameObject));
                Assert.Equal(new[] { true, true, false }, UIMenuPlay.Ins.StarNum.Select(s => s.activeSelf));
                Tap("UIMenuPlay/Panel/CloseBtn");

                // A lower score lost on level 3 leaves the moved best score.
                OpenLevel(2);
                Tap("UIMenuPlay/Panel/PlayBtn");
                Settle();
                PlayOut();
                // A lower score on a loss leaves the moved best score of 90000, both on the screen
                // and in the save.
                Assert.Equal("90000", Text("UIGameFailed/Panel/BestScore"));
                Assert.Equal(90000, PlayerPrefs.GetInt("Level_1_2_BestScore"));
                Tap("UIGameFailed/Panel/CloseBtn");
                // Exactly the first three levels are unlocked; every later one stays locked.
                Assert.All(levels.Take(3), l => Assert.False(l.Lock));
                Assert.All(levels.Skip(3), l => Assert.True(l.Lock));
                Assert.Equal("1.0.5", PlayerPrefs.GetString("VersionUpdate_CurrentVersion"));
                Assert.Equal((250, 7), (PlayerData.Ins.Coin.Value, PlayerData.Ins.Diamond.Value));
                // The seeded VolumeBGM of 0 leaves music off.
                Assert.Equal(0, SfxManager.Ins.GetVolume(SfxType.BGM));

                Tap("SettingsBtn");
                Tap("UISettings/Panel/SoundsBtn");
                // Sound was on, so the settings button turns it off.
                Assert.Equal(0, SfxManager.Ins.GetVolume(SfxType.SE));
                Assert.Empty(Engine.Errors);
            }
        }

        public static void OldSaveAfterRestart()
        {
            // The old slots changed after the move are not read again.
            Seed(("0_BestScore", 999));
            using (Boot.Start())
            {
                Boot.ToMap();
                var levels = GameSetting.Level.LevelDatas;
                Assert.Equal(("Level_1_1", 120, true, true, 90000), (levels[1].Key, (int)levels[1].BestScore, (bool)levels[1].Pass, (bool)levels[1].Star1, (int)levels[2].BestScore));
                Assert.Equal(new[] { false, false, false, true }, levels.Take(4).Select(l => (bool)l.Lock));
                // Coins and diamonds are carried over. PlayCount was seeded as 4 and reads 6 after
                // two starts.
                Assert.Equal((250, 7, 6), (PlayerData.Ins.Coin.Value, PlayerData.Ins.Diamond.Value, PlayerData.Ins.PlayCount.Value));
                // Both volumes keep the off state saved during OldSave.
                Assert.Equal((0f, 0f), (SfxManager.Ins.GetVolume(SfxType.SE), SfxManager.Ins.GetVolume(SfxType.BGM)));
                Assert.True(UIScrollMap.Ins.gameObject.activeInHierarchy);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void VersionChange()
        {
            // Saved by an older version: level 5 open and passed, levels 2 to 4 locked.
            Seed(("PlayCount", 2), ("VersionUpdate_CurrentVersion", "1.0.4"), ("VersionUpdate_Update_104_105", 1),
                ("Level_0_1_Lock", 0), ("Level_1_4_Lock", 0), ("Level_1_4_Pass", 1));
            using (Boot.Start())
            {
                Boot.ToMap();
                var levels = GameSetting.Level.LevelDatas;
                // With level 1_4 passed, the first six levels are unlocked and the seventh stays
                // locked, even though levels 2 to 4 were seeded as locked.
                Assert.Equal(new[] { false, false, false, false, false, false, true }, levels.Take(7).Select(l => (bool)l.Lock));
                // The saved version is set to 1.0.5 after the update.
                Assert.Equal("1.0.5", PlayerPrefs.GetString("VersionUpdate_CurrentVersion"));
                Assert.Empty(Engine.Errors);
            }
        }
    }
}
