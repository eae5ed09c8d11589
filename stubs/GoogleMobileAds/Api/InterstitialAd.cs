// Stand-in for GoogleMobileAds.Api.InterstitialAd: loads on the next frame; Show opens it and the viewer closes it a frame later.
namespace GoogleMobileAds.Api
{
    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            Show("Interstitial", delegate { }, delegate { });
        }
    }
}
