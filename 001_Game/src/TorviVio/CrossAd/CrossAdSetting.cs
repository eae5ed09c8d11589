/*
 * Settings of the cross-promotion SDK: the server it talks to, the app name it reports, and where
 * the interstitial renderer draws.
 */
namespace TorviVio.CrossAd
{
    public class CrossAdSetting : SDKSettingBase<CrossAdSetting>
    {
        /// <summary>
        /// Base address of the cross-promotion server, e.g. "http://127.0.0.1:8080/".
        /// </summary>
        public string ServerUrl;
        public string AppName;
        public bool DebugLog = true;

        public string SortingLayerName = "Default";
        public int SortingOrder = 100;
        public float CameraDepth = 100;

        /// <summary>
        /// Seconds each interstitial image stays before the next one.
        /// </summary>
        public float InterstitialImageSwitchIntervialTime = 3f;
    }
}
