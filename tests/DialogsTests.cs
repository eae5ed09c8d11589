// The dialogs (issue 6): settings, rate and feedback, and the shops, opened and closed by taps from
// the map through their prefabs.
using Dorrimex.AD;
using Dorrimex.Sound;
using GameClient;
using static Tests.Play;

namespace Tests
{
    public class DialogsTests
    {
        /// <summary>
        /// Each fact runs its static scenario through Isolated.Run by name, and every scenario
        /// starts from its own Boot.
        /// </summary>
        [Fact]
        public void SettingsTogglesSoundAndMusicAndOpensRate() => Isolated.Run(typeof(DialogsTests), nameof(Settings));

        [Fact]
        public void ShopsOpenAndClose() => Isolated.Run(typeof(DialogsTests), nameof(Shops));

        [Fact]
        public void RateShowsOnceADayAndLeadsToStoreOrFeedback() => Isolated.Run(typeof(DialogsTests), nameof(Rate));

        public static void Settings()
        {
            using (Boot.Start())
            {
                Boot.ToMap();
                // Tap and Shown come from Play through using static; they are given an object name
                // or a slash path under it.
                Tap("SettingsBtn");
                // A dialog opened from the map is tracked as UIController's Dialog.Current rather
                // than as its Current screen.
                Assert.Same(UISettings.Ins, UIController.Ins.Dialog.Current);
                Assert.False(UISettings.Ins.SoundsOff.activeSelf);

                // Each toggle is checked in three places: the off icon, the saved PlayerData flag
                // and the volume SfxManager reports.
                Tap("UISettings/Panel/SoundsBtn");
                Assert.True(UISettings.Ins.SoundsOff.activeSelf);
                Assert.False(PlayerData.Ins.VolumeSE.Value);
                Assert.Equal(0, SfxManager.Ins.GetVolume(SfxType.SE));
                Tap("UISettings/Panel/MusicBtn");
                Assert.True(UISettings.Ins.MusicOff.activeSelf);
                Assert.False(PlayerData.Ins.VolumeBGM.Value);
                Assert.Equal(0, SfxManager.Ins.GetVolume(SfxType.BGM));
                // A second tap turns music back on, so the buttons toggle and the volume returns
                // to 1.
                Tap("UISettings/Panel/MusicBtn");
                Assert.False(UISettings.Ins.MusicOff.activeSelf);
                Assert.Equal(1, SfxManager.Ins.GetVolume(SfxType.BGM));

                Tap("UISettings/Panel/RateBtn");
                Assert.True(Shown("UIRate"));
                // Rating from the settings dialog opens the store URL from ADConfig, which
                // Application records as LastOpenedURL.
                Tap("UIRate/Panel/RateBtn");
                Assert.Equal(ADConfig.Ins.AppMarketUrl, Application.LastOpenedURL);
                Tap("UIRate/Panel/CloseBtn");
                Assert.False(Shown("UIRate"));
                Tap("UISettings/Panel/CloseBtn");
                Assert.False(Shown("UISettings"));
                // After the dialogs close, the map is still the current screen.
                Assert.Same(UIScrollMap.Ins, UIController.Ins.Current);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void Shops()
        {
            using (Boot.Start())
            {
                Boot.ToMap();
                Tap("GemsBtn");
                Assert.True(Shown("UIGemsShop"));
                Tap("UIGemsShop/Panel/CloseBtn");
                Assert.False(Shown("UIGemsShop"));

                Tap("BoostBtn");
                // The info dialog opens on top of the boost shop without closing it, and closing
                // it leaves the shop shown.
                Tap("UIBoostShop/Panel/InfoBtn");
                Assert.True(Shown("UIBoostInfo") && Shown("UIBoostShop"));
                Tap("UIBoostInfo/Panel/CloseBtn");
                Assert.False(Shown("UIBoostInfo"));
                Assert.True(Shown("UIBoostShop"));
                Tap("UIBoostShop/Panel/CloseBtn");
                Assert.False(Shown("UIBoostShop"));
                Assert.Same(UIScrollMap.Ins, UIController.Ins.Current);
                Assert.Empty(Engine.Errors);
            }
        }

        public static void Rate()
        {
            using (Boot.Start())
            {
                Boot.ToMap();
                // StartRateLevelIndex is the first level index that may show the rate view: one
                // below stays hidden, the first shows it, and the next one after a close stays
                // hidden the same day.
                int from = UIRateView.Ins.StartRateLevelIndex;
                Client.Event.Send(EventEnum.CheckRateShow, from - 1);
                Assert.False(Shown("UIRateView"));
                Client.Event.Send(EventEnum.CheckRateShow, from);
                Assert.True(Shown("UIRateView"));
                Tap("UIRateView/Panel/CloseBtn");
                Assert.False(Shown("UIRateView"));
                Client.Event.Send(EventEnum.CheckRateShow, from + 1);
                Assert.False(Shown("UIRateView"));

                // More than three stars go to the store.
                UIRateView.Ins.Show();
                Tap("Stars/Star5");
                Tap("UIRateView/Panel/Submit");
                Assert.Equal(ADConfig.Ins.AppMarketUrl, Application.LastOpenedURL);
                Assert.False(Shown("UIRateView"));

                // Three or fewer go to the feedback screen, whose contact buttons open their addresses.
                UIRateView.Ins.Show();
                Tap("Stars/Star2");
                // Tapping Star2 lights the stars up to the second only, as Star3/On stays off.
                Assert.True(Shown("Star2/On") && !Shown("Star3/On"));
                Tap("UIRateView/Panel/Submit");
                Assert.False(Shown("UIRateView"));
                // The chosen star count is handed on to the feedback view.
                Assert.Equal(2, UIFeedBackView.Ins.StarNum);
                Tap("UIFeedBackView/Panel/Facebook");
                Assert.Equal("https://www.facebook.com/", Application.LastOpenedURL);
                Tap("UIFeedBackView/Panel/Messenger");
                Assert.Equal("https://m.me/", Application.LastOpenedURL);
                Tap("UIFeedBackView/Panel/CloseBtn");
                Assert.False(Shown("UIFeedBackView"));
                Assert.Empty(Engine.Errors);
            }
        }
    }
}
