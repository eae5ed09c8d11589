// Stand-in for GoogleMobileAds.Api.RewardBasedVideoAd: loads on the next frame; a shown video opens, starts, plays to the end, rewards and closes.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd : FullScreenAd
    {
        private static RewardBasedVideoAd _instance;

        public static RewardBasedVideoAd Instance
        {
            get { return _instance ?? (_instance = new RewardBasedVideoAd()); }
        }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        public void Show()
        {
            // The video plays to its end on the frame after it starts.
            Show("RewardedVideo", () =>
            {
                if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
            }, () =>
            {
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
            });
        }
    }
}
