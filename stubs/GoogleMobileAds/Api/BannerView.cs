// Stand-in for GoogleMobileAds.Api.BannerView: the banner loads on the next frame and is then visible until hidden or destroyed.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        internal bool Visible { get; private set; }
        private bool _loaded;
        private bool _hidden;
        private bool _destroyed;

        /// <summary>
        /// The id, size and position are ignored, while the SDK uses them to place the banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            MobileAds.Banners.Add(this);
        }

        public BannerView(string adUnitId, AdSize adSize, int x, int y)
        {
            MobileAds.Banners.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            MobileAds.Post(() =>
            {
                if (_destroyed) return;
                _loaded = true;
                Refresh();
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public void Hide()
        {
            _hidden = true;
            Refresh();
        }

        public void Destroy()
        {
            _destroyed = true;
            Refresh();
            MobileAds.Banners.Remove(this);
        }

        public string MediationAdapterClassName()
        {
            // A fixed name, where the SDK reports the adapter that served the ad.
            return _loaded ? "AdMobAdapter" : null;
        }

        private void Refresh()
        {
            bool visible = _loaded && !_hidden && !_destroyed;
            if (visible && !Visible) MobileAds.Record("Banner");
            Visible = visible;
        }
    }
}
