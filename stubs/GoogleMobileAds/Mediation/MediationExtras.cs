// Stand-in for the GoogleMobileAds mediation extras (AdColony, Vungle, UnityAds): they keep the values set on them.
using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    public abstract class MediationExtras
    {
        public Dictionary<string, string> Extras = new Dictionary<string, string>();
    }
}

namespace GoogleMobileAds.Api.Mediation.AdColony
{
    public class AdColonyMediationExtras : MediationExtras
    {
        public void SetUserId(string userId) { Extras["user_id"] = userId; }
        public void SetZoneId(string zoneId) { Extras["zone_id"] = zoneId; }
        public void SetShowPrePopup(bool show) { Extras["show_pre_popup"] = show.ToString(); }
        public void SetShowPostPopup(bool show) { Extras["show_post_popup"] = show.ToString(); }
        public void SetTestMode(bool testMode) { Extras["test_mode"] = testMode.ToString(); }
        public void SetGDPRRequired(bool required) { Extras["gdpr_required"] = required.ToString(); }
        public void SetGDPRConsentString(string consent) { Extras["gdpr_consent_string"] = consent; }
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleInterstitialMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { Extras["all_placements"] = string.Join(",", placements); }
    }

    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { Extras["all_placements"] = string.Join(",", placements); }
    }
}

namespace GoogleMobileAds.Api.Mediation.UnityAds
{
    public static class UnityAds
    {
        public static bool GDPRConsent { get; private set; }

        public static void SetGDPRConsentMetaData(bool consent) { GDPRConsent = consent; }
    }
}
