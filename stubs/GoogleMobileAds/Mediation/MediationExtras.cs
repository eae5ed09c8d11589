// Stand-in for the GoogleMobileAds mediation extras (AdColony, Vungle, UnityAds): the values set on them go nowhere.
namespace GoogleMobileAds.Api.Mediation
{
    public abstract class MediationExtras
    {
    }
}

namespace GoogleMobileAds.Api.Mediation.AdColony
{
    public class AdColonyMediationExtras : MediationExtras
    {
        /// <summary>
        /// These setters keep nothing, unlike the real extras, which pass their values on to the
        /// AdColony adapter.
        /// </summary>
        public void SetUserId(string userId) { }
        public void SetZoneId(string zoneId) { }
        public void SetShowPrePopup(bool show) { }
        public void SetShowPostPopup(bool show) { }
        public void SetTestMode(bool testMode) { }
        public void SetGDPRRequired(bool required) { }
        public void SetGDPRConsentString(string consent) { }
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleInterstitialMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { }
    }

    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { }
    }
}

namespace GoogleMobileAds.Api.Mediation.UnityAds
{
    public static class UnityAds
    {
        public static void SetGDPRConsentMetaData(bool consent) { }
    }
}
