// Stand-in for GoogleMobileAds.Api.InterstitialAd: loads on the next frame; Show opens it and the viewer closes it a frame later.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public string AdUnitId { get; private set; }
        private bool _loaded;

        public InterstitialAd(string adUnitId)
        {
            AdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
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

        public void Show()
        {
            if (!_loaded) return;
            // A shown ad is used up; the next one has to be loaded.
            _loaded = false;
            MobileAds.Record("Interstitial");
            MobileAds.Post(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                MobileAds.Post(() =>
                {
                    if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
                });
            });
        }

        public string MediationAdapterClassName()
        {
            return _loaded ? "AdMobAdapter" : null;
        }
    }
}
