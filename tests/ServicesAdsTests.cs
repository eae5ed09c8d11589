// Ads, rewarded videos and the store (issue 7), through the game's screens over the ad SDK stand-in.
using Dorrimex.AD;
using Dorrimex.IAP;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using static Tests.Play;

namespace Tests
{
    public class ServicesAdsTests
    {
        [Fact] public void AdsShowAroundPauseSettingsAndEveryThirdWinFromLevel7() => Isolated.Run(typeof(ServicesAdsTests), nameof(Ads));
        [Fact] public void RemoveAdsPurchaseKeepsBannerAndInterstitialsAway() => Isolated.Run(typeof(ServicesAdsTests), nameof(AdsRemoved));

        [Fact] public void RewardedVideosPayIntoTheirItemsAndBoosters() => Isolated.Run(typeof(ServicesAdsTests), nameof(VideoBooster));

        static int Count(string kind) => MobileAds.Shown.Count(k => k == kind);

        public static void Ads()
        {
            var log = Log();
            using (Boot.Start(config => { config.TestMode = true; config.UnlockAllLevel = true; }))
            {
                Boot.ToMap();
                // The store set up at boot is the one for this platform, with the configured products.
                Assert.Contains("[IAP]\tInit IAPGooglePlay : " + IAPConfig.Ins.Products.Count + " products", log.ToString());
                Assert.Empty(MobileAds.Shown);

                // Settings: an interstitial (its native ad is the cross-promotion one); closing
                // brings the banner.
                Tap("SettingsBtn");
                Engine.Advance(0.5f);
                Assert.Equal(1, Count("Interstitial"));
                Tap("UISettings/Panel/CloseBtn");
                Engine.Advance(0.5f);
                Assert.True(MobileAds.BannerVisible);

                // Wins from level 7 on: the fourth shows an interstitial (counts 3, 6, ...).
                for (int win = 1; win <= 4; win++)
                {
                    WinLevel10();
                    Assert.Equal(win < 4 ? 1 : 2, Count("Interstitial"));
                }

                // Pause: the banner hides, an interstitial and the native ad show; resume: banner back.
                OpenLevel(9);
                Tap("UIMenuPlay/Panel/PlayBtn");
                Settle();
                Tap("Top/Pause");
                Engine.Advance(0.5f);
                Assert.False(MobileAds.BannerVisible);
                Assert.Equal(3, Count("Interstitial"));
                var native = UIGamePause.Ins.NativeAd;
                Assert.True(native.Renderer.activeSelf);
                Assert.Equal(("Test Ad", "Test ad body text", "Install"), (native.TextTitle.text, native.TextMain.text, native.TextBtnCall.text));
                Assert.NotNull(native.ImageMainList[0].GetComponent<RawImage>().texture);
                Tap("Btns/ResumeBtn");
                Engine.Advance(0.5f);
                Assert.True(MobileAds.BannerVisible);
                Assert.False(ADManager.Instance.RemoveAD);
                Assert.False(PlayerPrefs.HasKey("IAP_RemoveAD"));
                Assert.Empty(Engine.Errors);
            }
        }

        public static void AdsRemoved()
        {
            // The remove-ads purchase, as a purchase saves it.
            PlayerPrefs.SetInt("IAP_RemoveAD", 1);
            using (Play.Level("Level/1_9"))
            {
                Assert.True(ADManager.Instance.RemoveAD);
                Tap("Top/Pause");
                Engine.Advance(0.5f);
                Tap("Btns/ResumeBtn");
                Engine.Advance(0.5f);
                // The big native banner the settings screen can show stays away as well.
                ((ADAdMob)ADManager.Instance).ShowNativeBanner(Vector3.zero);
                Engine.Frame();
                Assert.Empty(MobileAds.Shown);
                Assert.False(MobileAds.BannerVisible);
                Assert.True(ADManager.Instance.IsRewardedVideoReady());
                Assert.Empty(Engine.Errors);
            }
        }

        public static void VideoBooster()
        {
            using (Boot.Start(config => { config.TestMode = true; config.UnlockAllLevel = true; }))
            {
                Boot.ToMap();
                OpenLevel(9);
                var button = Engine.Find("UIMenuPlay/Panel/AdsBtn").GetComponent<Image>();
                Assert.Equal("AdsBtn", button.sprite.name);
                int coins = PlayerData.Ins.Coin;

                Tap("UIMenuPlay/Panel/AdsBtn");
                Engine.Advance(0.5f);
                Assert.Equal(1, Count("RewardedVideo"));
                Assert.Equal(coins + 1, PlayerData.Ins.Coin.Value);
                Assert.Equal(coins + 1, PlayerPrefs.GetInt("Coin"));
                Assert.Equal("AdsBtnOff", button.sprite.name);
                Assert.Same(UIAdsPlay.Ins, UIController.Ins.Current);

                Tap("UIAdsPlay/Panel/PlayBtn");
                Settle();
                var specials = MatchCore.GetCandies(c => c.Type != MatchCandyType.Normal).Select(c => c.Type).OrderBy(t => t);
                Assert.Equal(new[] { MatchCandyType.Striped, MatchCandyType.Striped, MatchCandyType.Wrapped1, MatchCandyType.Wrapped1, MatchCandyType.ColorBomb }, specials);

                // The next video has loaded: the button shows it ready again.
                Tap("Top/Pause");
                Tap("Btns/QuitBtn");
                Engine.Advance(0.5f);
                OpenLevel(9);
                Assert.Equal("AdsBtn", button.sprite.name);

                // On Android the plugin's answer reaches the callback the video was shown with.
                var android = new GameObject("ADAndroid").AddComponent<ADAndroidBase>();
                bool? rewarded = null;
                android.ShowRewardedVideo(success => rewarded = success);
                android.gameObject.SendMessage("OnJavaShowRewardedVideo", "0", SendMessageOptions.RequireReceiver);
                Assert.True(rewarded);
                Assert.Empty(Engine.Errors);
            }
        }
    }
}
