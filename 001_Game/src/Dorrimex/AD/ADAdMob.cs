/*
 * Implements the ad contract on Google Mobile Ads, attaching partner mediation extras to
 * interstitial and rewarded requests. Init starts the SDK and at once configures the interstitial
 * and rewarded units, and each of them starts its first load; banners are built only when shown.
 * Every failed load schedules another attempt after ReloadTime seconds, and closing an
 * interstitial or rewarded video preloads the next one. Show calls run a coroutine that waits
 * frame by frame until the ad is loaded, while loading and showing flags keep requests from
 * overlapping. Each load and show first checks the persisted ad-removal flag together with the
 * per-kind switch in ADConfig.
 */
using GameClient;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.AdColony;
using GoogleMobileAds.Api.Mediation.UnityAds;
using GoogleMobileAds.Api.Mediation.Vungle;
using System;
using System.Collections;
using Dorrimex.Analysis;
using Dorrimex.Async;
using Dorrimex.Util;
using UnityEngine;

namespace Dorrimex.AD
{
    public class ADAdMob : ADBase
    {
        #region Banner

        private BannerView _bannerView;

        /// <summary>
        /// OnInit is called right after Initialize returns, without waiting for any completion
        /// callback from the SDK.
        /// </summary>
        public override void Init(string appID)
        {
            MobileAds.Initialize(appID);
            OnInit(true);
        }

        /// <summary>
        /// SetInterstitial and SetRewardedVideo create the ad objects that the later Load, IsReady
        /// and Show methods dereference, so they must run before any of those are called.
        /// </summary>
        public override void OnInit(bool success)
        {
            SetBanner(ADConfig.Ins.BannerID, ShowLocType.Bottom);
            SetInterstitial(ADConfig.Ins.InterstitialID);
            SetRewardedVideo(ADConfig.Ins.RewardedVideoID);
            UnityAds.SetGDPRConsentMetaData(true);
        }

        public override void SetBanner(string unitID, ShowLocType location = ShowLocType.Bottom)
        {
            ADDebug.Log("Banner Init");
        }

        /// <summary>
        /// Seconds to wait before retrying a failed load; both banner kinds, interstitials and
        /// rewarded videos share it.
        /// </summary>
        public float ReloadTime = 5f;

        public override void ShowBanner()
        {
            if (RemoveAD && ADConfig.Ins.RemoveADBanner)
            {
                ADDebug.Log("Remove AD : Banner");
                return;
            }
            // ShowBanner and ShowNativeBanner share _bannerView, so showing either one destroys
            // the other and at most one banner exists at a time.
            if (_bannerView != null)
            {
                _bannerView.Hide();
                _bannerView.Destroy();
            }
            // Any BannerLocation other than Bottom puts the banner at the top; the configured size
            // vector is truncated to whole units.
            AdPosition position = ADConfig.Ins.BannerLocation == ADLocation.Bottom ? AdPosition.Bottom : AdPosition.Top;
            _bannerView = new BannerView(ADConfig.Ins.BannerID, new AdSize((int)ADConfig.Ins.BannerSize.x, (int)ADConfig.Ins.BannerSize.y), position);
            _bannerView.OnAdLoaded += (sender, args) =>
            {
                ADDebug.Log("Banner Load Success \t" + _bannerView.MediationAdapterClassName());
                AnalysisManager.Instance.Event("AD_Banner_Show");
            };
            _bannerView.OnAdFailedToLoad += (sender, args) =>
            {
                ADDebug.Error("Banner Load Failed : " + (args != null ? args.Message : " Args Null !"));

                // The retry reads the field, not a captured local, so if a newer banner has
                // replaced this one before the delay ends, the newer view is the one reloaded.
                // Every failure schedules another retry, with no limit.
                this.ExecuteDelay(() =>
                {
                    _bannerView.LoadAd(new AdRequest.Builder().Build());
                }, ReloadTime);
            };
            _bannerView.OnAdOpening += (sender, args) => { ADDebug.Log("Banner Open"); };
            _bannerView.OnAdClosed += (sender, args) => { ADDebug.Log("Banner Close"); };
            _bannerView.OnAdLeavingApplication += (sender, args) => { };
            ADDebug.Log("Banner Load Start");
            _bannerView.LoadAd(new AdRequest.Builder().Build());
        }

        /// <summary>
        /// Hides the banner without destroying it; the next ShowBanner discards this view and
        /// builds a new one.
        /// </summary>
        public override void HideBanner()
        {
            if (_bannerView == null)
                return;
            _bannerView.Hide();
        }

        /// <summary>
        /// Banner广告显示
        /// </summary>
        /// <param name="offPos"></param>
        public void ShowNativeBanner(Vector3 offPos)
        {
            if (RemoveAD && ADConfig.Ins.RemoveADBanner)
            {
                ADDebug.Log("Remove AD : Native Banner");
                return;
            }
            // Converts a screen-pixel point into an offset from the screen centre in 160-dpi
            // units, the same units as ScreenWidth and ScreenHeight below. Y is negated because
            // Unity screen Y grows upward while the ad position grows downward. Example: a
            // 1080x1920 screen at 480 dpi with offPos (540, 1260) gives OffX 0 and OffY
            // -(300*160/480) = -100.
            int OffX = (int)((offPos.x - Screen.width / 2) * 160 / Screen.dpi);
            int OffY = (int)(-((offPos.y - Screen.height / 2) * 160 / Screen.dpi));
            ADDebug.Log("Native Banner Init; 偏移量：（ " + OffX + " , " + OffY + " )");

            if (_bannerView != null)
            {
                _bannerView.Hide();
                _bannerView.Destroy();
            }

            int ScreenWidth = (int)(Screen.width * 160 / Screen.dpi);
            int ScreenHeight = (int)(Screen.height * 160 / Screen.dpi);

            // Places a medium rectangle centred horizontally and shifted by OffX, with its top
            // edge at mid-screen plus OffY. Continuing the example, the screen is 360 by 640
            // units, so a 300-wide rectangle gets x = (360 - 300) / 2 + 0 = 30 and y = 320 - 100 =
            // 220.
            _bannerView = new BannerView(ADConfig.Ins.BannerID, AdSize.MediumRectangle, (ScreenWidth - AdSize.MediumRectangle.Width) / 2 + OffX, ScreenHeight / 2 + OffY);
            _bannerView.OnAdLoaded += (sender, args) =>
            {
                ADDebug.Log("Native Banner Load Success \t" + _bannerView.MediationAdapterClassName());
                AnalysisManager.Instance.Event("AD_NativeBanner_Show");
            };
            _bannerView.OnAdFailedToLoad += (sender, args) =>
            {
                ADDebug.Error("Native Banner Load Failed : " + (args != null ? args.Message : " Args Null !"));

                this.ExecuteDelay(() =>
                {
                    _bannerView.LoadAd(new AdRequest.Builder().Build());
                }, ReloadTime);
            };
            _bannerView.OnAdOpening += (sender, args) => { ADDebug.Log("Native Banner Open"); };
            _bannerView.OnAdClosed += (sender, args) => { ADDebug.Log("Native Banner Close"); };
            _bannerView.OnAdLeavingApplication += (sender, args) => { };
            ADDebug.Log("Native Banner Load Start");
            _bannerView.LoadAd(new AdRequest.Builder().Build());
        }

        #endregion Banner

        #region Interstitial

        private InterstitialAd _interstitial;
        private Coroutine _InterstitialCoroutine;
        /// <summary>
        /// Set just before Show and cleared on close or by StopInterstitial; while it is true,
        /// ShowInterstitial does nothing.
        /// </summary>
        private bool _isInterstitialShowing;
        /// <summary>
        /// True from LoadAd until the loaded or failed event arrives, so repeated LoadInterstitial
        /// calls don't send overlapping requests.
        /// </summary>
        private bool _isInterstitialLoading;

        public override void SetInterstitial(string unitID)
        {
            ADDebug.Log("Interstitial Init");
            _interstitial = new InterstitialAd(unitID);
            _interstitial.OnAdLoaded += (sender, args) =>
            {
                _isInterstitialLoading = false;
                ADDebug.Log("Interstitial Load Success \t" + _interstitial.MediationAdapterClassName());
            };
            _interstitial.OnAdFailedToLoad += (sender, args) =>
            {
                _isInterstitialLoading = false;
                ADDebug.Error("Interstitial Load Failed : " + (args != null ? args.Message : " Args Null !"));
                // The retry goes through LoadInterstitial, so it is skipped if an ad has loaded in
                // the meantime, another load is running, or ads were removed.
                this.ExecuteDelay(() => { LoadInterstitial(); }, ReloadTime);
            };
            _interstitial.OnAdOpening += (sender, args) => { ADDebug.Log("Interstitial Open"); };
            _interstitial.OnAdClosed += (sender, args) =>
            {
                _isInterstitialShowing = false;
                ADDebug.Log("Interstitial Close");
                // Preloads the next interstitial as soon as one closes, so the next show normally
                // has no wait.
                LoadInterstitial();
            };
            _interstitial.OnAdLeavingApplication += (sender, args) => { ADDebug.Log("Interstitial Leave App"); };
            LoadInterstitial();
        }

        public override void LoadInterstitial(Action onDone = null)
        {
            if (RemoveAD && ADConfig.Ins.RemoveADInterstitial)
            {
                ADDebug.Log("Remove AD : Interstitial");
                return;
            }
            // The guards run in this order: ad removal, a request already in flight, an ad already
            // loaded; a new request is built only when all three pass.
            if (_isInterstitialLoading)
            {
                ADDebug.Log("Interstitial Is Loading");
                return;
            }
            if (_interstitial.IsLoaded())
            {
                ADDebug.Log("Interstitial IsLoaded");
                return;
            }
            ADDebug.Log("Interstitial Load Start");
            var vungleExtras = new VungleInterstitialMediationExtras();
            // Both partners' extras go on one request, so the mediation adapters get their
            // placement, zone and user settings from ADConfig.
            vungleExtras.SetAllPlacements(new[] { ADConfig.Ins.VungleIntersitialID });
            var adColonyExtras = new AdColonyMediationExtras();
            adColonyExtras.SetUserId(ADConfig.Ins.AdColonyUserID);
            adColonyExtras.SetZoneId(ADConfig.Ins.AdColonyIntersitialZoneID);
            adColonyExtras.SetShowPrePopup(false);
            adColonyExtras.SetShowPostPopup(false);
            adColonyExtras.SetTestMode(false);
            adColonyExtras.SetGDPRRequired(true);
            adColonyExtras.SetGDPRConsentString("1");
            var request = new AdRequest.Builder()
                .AddMediationExtras(adColonyExtras)
                .AddMediationExtras(vungleExtras)
                .Build();
            // The flag is raised before LoadAd, so a load event that arrives during the call still
            // clears it afterwards.
            _isInterstitialLoading = true;
            _interstitial.LoadAd(request);
        }

        public override bool IsInterstitialReady()
        {
            return _interstitial.IsLoaded();
        }

        public override void ShowInterstitial()
        {
            if (RemoveAD && ADConfig.Ins.RemoveADInterstitial)
            {
                ADDebug.Log("Remove AD : Interstitial");
                return;
            }
            if (_isInterstitialShowing)
            {
                ADDebug.Log("Interstitial IsShowing");
                return;
            }
            // Stops any earlier waiting coroutine, so only one coroutine can call Show when the ad
            // becomes ready.
            if (_InterstitialCoroutine != null)
            {
                StopCoroutine(_InterstitialCoroutine);
                _InterstitialCoroutine = null;
            }
            _InterstitialCoroutine = StartCoroutine(ShowInterstitialDelay());
        }

        /// <summary>
        /// Calls LoadInterstitial, which returns at once if an ad is ready or already loading, then
        /// polls every frame until IsLoaded is true. Failed loads keep retrying through the failure
        /// handler, so the wait lasts until an ad arrives or StopInterstitial ends it.
        /// </summary>
        private IEnumerator ShowInterstitialDelay()
        {
            if (_isInterstitialShowing)
                yield break;
            LoadInterstitial();
            while (!_interstitial.IsLoaded())
                yield return null;
            ADDebug.Log("Interstitial Show");
            AnalysisManager.Instance.Event("AD_Interstitial_Show");
            _isInterstitialShowing = true;
            _interstitial.Show();
        }

        /// <summary>
        /// Cancels a pending wait and clears the showing flag; no SDK call is made, so an ad
        /// already on screen is not closed.
        /// </summary>
        public override void StopInterstitial()
        {
            ADDebug.Log("Interstitial Stop");
            if (_InterstitialCoroutine != null)
            {
                StopCoroutine(_InterstitialCoroutine);
                _InterstitialCoroutine = null;
            }
            _isInterstitialShowing = false;
        }

        #endregion Interstitial

        #region Rewarded Video

        private RewardBasedVideoAd _rewardBasedVideo;
        private string _rewardedVideoID;
        private Coroutine _rewardedVideoCoroutine;
        private bool _isRewardVideoShowing;
        private bool _isRewardVideoLoading;
        private Action<bool> _rewardCallback = delegate { };

        public override void SetRewardedVideo(string unitID)
        {
            ADDebug.Log("Set RewardedVideo");
            // RewardBasedVideoAd.Instance is shared, so the handlers are added to that one object;
            // the unit ID is kept because LoadAd takes it on every request.
            _rewardBasedVideo = RewardBasedVideoAd.Instance;
            _rewardedVideoID = unitID;
            _rewardBasedVideo.OnAdLoaded += (sender, args) =>
            {
                _isRewardVideoLoading = false;
                ADDebug.Log("RewardedVideo Load Success \t" + _rewardBasedVideo.MediationAdapterClassName());
                // Game-facing callbacks are deferred through UnityThread.ExecuteUpdate; the ready
                // event carries the loaded state as read when that deferred action runs.
                UnityThread.ExecuteUpdate(() =>
                {
                    AnalysisManager.Instance.Event("AD_RewardedVideo_Load");
                    OnRewardVideoLoaded();
                    Client.Event.Send(EventEnum.RewardVedioReady, _rewardBasedVideo.IsLoaded());
                });
            };
            _rewardBasedVideo.OnAdFailedToLoad += (sender, args) =>
            {
                _isRewardVideoLoading = false;
                ADDebug.Error("RewardedVideo Load Failed : " + (args != null ? args.Message : " Args Null !"));
                UnityThread.ExecuteUpdate(() =>
                {
                    OnRewardVideoLoadFailed();
                    // The retry is scheduled inside the deferred action, after the
                    // OnRewardVideoLoadFailed subscribers have run.
                    this.ExecuteDelay(() => { LoadRewardedVideo(); }, ReloadTime);
                });
            };
            _rewardBasedVideo.OnAdOpening += (sender, args) =>
            {
                ADDebug.Log("RewardedVideo Open");
                OnRewardVideoOpen();
            };
            _rewardBasedVideo.OnAdStarted += (sender, args) => { ADDebug.Log("RewardedVideo Started"); };
            _rewardBasedVideo.OnAdRewarded += (sender, args) =>
            {
                ADDebug.Log("RewardedVideo Rewarded");
                UnityThread.ExecuteUpdate(() =>
                {
                    AnalysisManager.Instance.Event("AD_RewardedVideo_Reward");
                    // _rewardCallback holds the callback that ShowRewardedVideo was given; it runs
                    // before the OnRewardVideo subscribers. Within this class both are only ever
                    // called with true, on reward; a video closed without a reward calls neither.
                    _rewardCallback(true);
                    OnRewardVideo(true);
                });
            };
            _rewardBasedVideo.OnAdClosed += (sender, args) =>
            {
                ADDebug.Log("RewardedVideo Close");
                _isRewardVideoShowing = false;
                // Clearing the flag and the coroutine handle lets the next ShowRewardedVideo start
                // fresh; the reload is scheduled with zero delay rather than called here directly.
                _rewardedVideoCoroutine = null;
                this.ExecuteDelay(() => { LoadRewardedVideo(); }, 0f);
                OnRewardVideoClosed();
            };
            _rewardBasedVideo.OnAdLeavingApplication += (sender, args) => { ADDebug.Log("RewardedVideo Leave App"); };
            LoadRewardedVideo();
        }

        public override void LoadRewardedVideo(Action onDone = null)
        {
            // Readiness is broadcast before any guard, so listeners get the current state even
            // when ad removal or an in-flight load makes this call return early.
            Client.Event.Send(EventEnum.RewardVedioReady, _rewardBasedVideo.IsLoaded());
            if (RemoveAD && ADConfig.Ins.RemoveADRewardedVideo)
            {
                ADDebug.Log("Remove AD : RewardedVideo");
                return;
            }
            if (_isRewardVideoLoading)
            {
                ADDebug.Log("RewardedVideo Is Loading");
                return;
            }
            if (_rewardBasedVideo.IsLoaded())
            {
                ADDebug.Log("RewardedVideo IsLoaded Succeed");
                return;
            }
            ADDebug.Log("RewardedVideo Load Start");
            var vungleExtras = new VungleRewardedVideoMediationExtras();
            vungleExtras.SetAllPlacements(new[] { ADConfig.Ins.VungleRewardedVideoID });
            var adColonyExtras = new AdColonyMediationExtras();
            adColonyExtras.SetUserId(ADConfig.Ins.AdColonyUserID);
            adColonyExtras.SetZoneId(ADConfig.Ins.AdColonyRewardedVideoZoneID);
            adColonyExtras.SetShowPrePopup(false);
            adColonyExtras.SetShowPostPopup(false);
            adColonyExtras.SetTestMode(false);
            adColonyExtras.SetGDPRRequired(true);
            adColonyExtras.SetGDPRConsentString("1");
            var request = new AdRequest.Builder()
                .AddMediationExtras(adColonyExtras)
                .AddMediationExtras(vungleExtras)
                .Build();
            _isRewardVideoLoading = true;
            _rewardBasedVideo.LoadAd(request, _rewardedVideoID);
        }

        public override bool IsRewardedVideoReady()
        {
            ADDebug.Log("RewardedVideo Load Status : " + _rewardBasedVideo.IsLoaded());
            return _rewardBasedVideo.IsLoaded();
        }

        public override void ShowRewardedVideo(Action<bool> callback)
        {
            // With rewarded videos removed, the method returns without ever calling callback.
            if (RemoveAD && ADConfig.Ins.RemoveADRewardedVideo)
            {
                ADDebug.Log("Remove AD : RewardedVideo");
                return;
            }
            // Replaces the earlier callback; OnRewardVideo subscribers stay. Because this runs
            // before the showing check, a call made while a video is playing sends that video's
            // reward to the newer callback.
            _rewardCallback = callback;
            if (_isRewardVideoShowing)
            {
                ADDebug.Log("RewardedVideo IsShowing");
                return;
            }
            if (_rewardedVideoCoroutine != null)
            {
                StopCoroutine(_rewardedVideoCoroutine);
                _rewardedVideoCoroutine = null;
            }
            _rewardedVideoCoroutine = StartCoroutine(RewardedVideoDelay());
        }

        private IEnumerator RewardedVideoDelay()
        {
            if (_isRewardVideoShowing)
            {
                yield break;
            }
            LoadRewardedVideo();
            // Same wait as for the interstitial: polls each frame until the ad is loaded, failures
            // are retried by the failure handler, and StopRewardedVideo can cancel the wait.
            while (!_rewardBasedVideo.IsLoaded())
                yield return null;
            ADDebug.Log("RewardedVideo Show ");
            AnalysisManager.Instance.Event("AD_RewardedVideo_Show");
            _isRewardVideoShowing = true;
            _rewardBasedVideo.Show();
        }

        public override void StopRewardedVideo()
        {
            ADDebug.Log("RewardedVideo Stop");
            if (_rewardedVideoCoroutine != null)
            {
                StopCoroutine(_rewardedVideoCoroutine);
                _rewardedVideoCoroutine = null;
            }
            _isRewardVideoShowing = false;
        }

        #endregion Rewarded Video
    }
}
