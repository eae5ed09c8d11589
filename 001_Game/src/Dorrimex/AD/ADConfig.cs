/*
 * Keeps the ad, store and share settings as serialized fields on one component and exposes a
 * single shared copy through Ins. That copy is loaded from Resources under "ADConfig_Android" the
 * first time Ins is read. The constructor's defaults (empty IDs, both remove flags on) apply only
 * until Unity fills the fields from the saved asset. ADAndroidBase reads the banner, interstitial
 * and rewarded IDs after a successful init, and NativeAdRenderer reads NativeID for each request.
 */
using UnityEngine;

namespace Dorrimex.AD
{
    /// <summary>
    /// 广告配置文件
    /// </summary>
    public class ADConfig : MonoBehaviour
    {
        private static ADConfig _ins;

        /// <summary>
        /// 横幅广告尺寸
        /// </summary>
        public Vector2 BannerSize;

        /// <summary>
        /// When true, NativeAdRenderer replaces NativeID with a fixed ID before each request.
        /// </summary>
        public bool NativeADTest = false;
        public bool RemoveADRewardedVideo = false;

        /// <summary>
        /// DefaultADPackageName is the value ADAndroidBase passes to AndroidHelper.
        /// </summary>
        protected ADConfig()
        {
            //初始化属性
            PackageName = string.Empty;
            StoreAppID = string.Empty;
            AppID = string.Empty;
            BannerID = string.Empty;
            BannerLocation = ADLocation.Bottom;
            InterstitialID = string.Empty;
            IntegralID = string.Empty;
            VideoID = string.Empty;
            RewardedVideoID = string.Empty;
            NativeID = string.Empty;
            VungleIntersitialID = string.Empty;
            VungleRewardedVideoID = string.Empty;
            AdColonyUserID = string.Empty;
            AdColonyIntersitialZoneID = string.Empty;
            AdColonyRewardedVideoZoneID = string.Empty;
            ShareTitle = string.Empty;
            ShareDesc = string.Empty;
            ShareUrl = string.Empty;
            RemoveADBanner = true;
            RemoveADInterstitial = true;

            //默认的Android AD包名
            DefaultADPackageName = "com.Dorrimex.AD.ADManager";
        }
        /// <summary>
        /// 安装包包名
        /// </summary>
        public string PackageName;
        /// <summary>
        /// 商店应用ID
        /// </summary>
        public string StoreAppID;

        /// <summary>
        /// 广告联盟应用ID
        /// </summary>
        public string AppID;

        /// <summary>
        /// 横幅广告ID
        /// </summary>
        public string BannerID;
        /// <summary>
        /// 横幅广告显示位置
        /// </summary>
        public ADLocation BannerLocation;

        /// <summary>
        /// 插页广告ID
        /// </summary>
        public string InterstitialID;

        /// <summary>
        /// 积分墙广告ID
        /// </summary>
        public string IntegralID;

        /// <summary>
        /// 视频广告ID
        /// </summary>
        public string VideoID;

        /// <summary>
        /// 激励视频ID
        /// </summary>
        public string RewardedVideoID;

        /// <summary>
        /// Read by NativeAdRenderer for every native request unless NativeADTest replaces it.
        /// </summary>
        public string NativeID;

        public string VungleIntersitialID;
        public string VungleRewardedVideoID;

        public string AdColonyUserID;
        public string AdColonyIntersitialZoneID;
        public string AdColonyRewardedVideoZoneID;
        /// <summary>
        /// 控制分享内容,可以做到动态控制分享内容
        /// </summary>
        public string ShareTitle;
        [Multiline]
        public string ShareDesc;//分享详情
        [Multiline]
        public string ShareUrl;//分享网址

        /// <summary>
        /// 是否去掉横幅广告
        /// </summary>
        public bool RemoveADBanner;

        /// <summary>
        /// 是否去掉插页广告
        /// </summary>
        public bool RemoveADInterstitial;

        /// <summary>
        /// AD广告联盟的包名[Android],默认为[com.Dorrimex.AD.ADManager]
        /// </summary>
        [Multiline]
        public string DefaultADPackageName;

        public static ADConfig Ins
        {
            get
            {
                // If nothing loads, null is returned and loading is tried again on the next read.
                if (_ins==null)
                {
                    _ins = Resources.Load<ADConfig>("ADConfig_Android");
                }
                return ADConfig._ins;
            }
        }

        public string AppMarketUrl
        {
            get
            {
                return string.Format("market://details?id={0}", PackageName);
            }
        }
    }
}
