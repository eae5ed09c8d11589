// Stand-in for GoogleMobileAds.Api.MobileAds: no network; ads "load" on the next frame and every shown ad is recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Stand-in record: the kind of every ad shown, in order ("Banner", "Interstitial", "RewardedVideo").</summary>
        public static readonly List<string> Shown = new List<string>();

        internal static readonly List<BannerView> Banners = new List<BannerView>();

        /// <summary>Stand-in record: whether a loaded, not hidden, not destroyed banner is on screen.</summary>
        public static bool BannerVisible
        {
            get { return Banners.Exists(b => b.Visible); }
        }

        public static void Initialize(string appId)
        {
            Debug.Log("[MobileAds] Initialize " + appId);
        }

        internal static void Record(string kind)
        {
            Shown.Add(kind);
            Debug.Log("[MobileAds] Show " + kind);
        }

        /// <summary>Runs the action on a later frame, as the SDK answers from its own thread.</summary>
        internal static void Post(Action action)
        {
            AdFrameQueue.Post(action);
        }
    }

    /// <summary>
    /// What the interstitial and the rewarded video share: an ad loads on the next frame; shown, it
    /// opens, plays and closes a frame later, and is used up (the next one has to be loaded).
    /// </summary>
    public abstract class FullScreenAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private bool _loaded;

        protected void Load()
        {
            MobileAds.Post(() =>
            {
                _loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        protected void Show(string kind, Action opened, Action ended)
        {
            if (!_loaded) return;
            _loaded = false;
            MobileAds.Record(kind);
            MobileAds.Post(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                opened();
                MobileAds.Post(() =>
                {
                    ended();
                    if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
                });
            });
        }

        public string MediationAdapterClassName()
        {
            return _loaded ? "AdMobAdapter" : null;
        }
    }

    /// <summary>Flushes the ad events once per frame from a hidden object.</summary>
    internal class AdFrameQueue : MonoBehaviour
    {
        private static AdFrameQueue _ins;
        private static List<Action> _pending = new List<Action>();

        internal static void Post(Action action)
        {
            if (_ins == null)
            {
                var go = new GameObject("MobileAdsEvents");
                go.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(go);
                _ins = go.AddComponent<AdFrameQueue>();
            }
            _pending.Add(action);
        }

        void Update()
        {
            // Events posted while flushing wait for the next frame.
            var actions = _pending;
            _pending = new List<Action>();
            foreach (var action in actions)
            {
                action();
            }
        }
    }
}
