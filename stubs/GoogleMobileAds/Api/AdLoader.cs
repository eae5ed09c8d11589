// Stand-in for GoogleMobileAds.Api.AdLoader and the native ad types: a unified native ad loads on the next frame with test assets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdLoader
    {
        public event EventHandler<UnifiedNativeAdEventArgs> OnUnifiedNativeAdLoaded;
        public event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        private readonly bool _unified;

        private AdLoader(Builder builder)
        {
            _unified = builder.Unified;
        }

        public void LoadAd(AdRequest request)
        {
            // Always succeeds with a new test ad on a later frame. OnAdFailedToLoad and the custom
            // template event are never raised here, unlike the SDK, which reports failures.
            MobileAds.Post(() =>
            {
                if (_unified && OnUnifiedNativeAdLoaded != null)
                    OnUnifiedNativeAdLoaded(this, new UnifiedNativeAdEventArgs { nativeAd = new UnifiedNativeAd() });
            });
        }

        public class Builder
        {
            internal bool Unified;

            /// <summary>
            /// The ad unit id is ignored.
            /// </summary>
            public Builder(string adUnitId)
            {
            }

            public Builder ForUnifiedNativeAd()
            {
                Unified = true;
                return this;
            }

            public AdLoader Build()
            {
                return new AdLoader(this);
            }
        }
    }

    public class UnifiedNativeAdEventArgs : EventArgs
    {
        public UnifiedNativeAd nativeAd;
    }

    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeTemplateAd nativeAd;
    }

    public class CustomNativeTemplateAd
    {
    }

    /// <summary>A served test ad: an icon, one landscape image and its texts.</summary>
    public class UnifiedNativeAd
    {
        private readonly Texture2D _icon = new Texture2D(128, 128);
        private readonly List<Texture2D> _images = new List<Texture2D> { new Texture2D(1200, 628) };

        public Texture2D GetIconTexture() { return _icon; }
        public List<Texture2D> GetImageTextures() { return _images; }
        public string GetHeadlineText() { return "Test Ad"; }
        public string GetBodyText() { return "Test ad body text"; }
        public string GetCallToActionText() { return "Install"; }

        // Registering tells the SDK which object shows an asset; it succeeds for any object.
        public bool RegisterIconImageGameObject(GameObject go) { return go != null; }
        public bool RegisterHeadlineTextGameObject(GameObject go) { return go != null; }
        public bool RegisterBodyTextGameObject(GameObject go) { return go != null; }
        public bool RegisterCallToActionGameObject(GameObject go) { return go != null; }

        public int RegisterImageGameObjects(List<GameObject> gameObjects)
        {
            return gameObjects == null ? 0 : gameObjects.FindAll(go => go != null).Count;
        }
    }
}
