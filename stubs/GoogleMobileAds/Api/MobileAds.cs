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
