/*
 * Routes the ADBase ad calls to an Android plugin object through AndroidHelper and turns the
 * plugin's string replies into typed callbacks. Each Set or Show method invokes the Java method of
 * the same name. The Java side answers through the OnJava methods, with "0" for success and any
 * other code for failure. Only a successful init registers the bottom banner, the interstitial and
 * the rewarded video from ADConfig, so init has to complete before those units are set up.
 */
using System;
using Dorrimex.CrossPlatform;
using GameClient;

namespace Dorrimex.AD
{
    /// <summary>
    /// 安卓广告
    /// </summary>
    public class ADAndroidBase : ADBase
    {
        private AndroidHelper _androidHelper;
        private Action<bool> _rewardCallback = delegate { };

        public const string CODE_SUCCESS = "0";
        public const string CODE_FAIL = "-1";

        protected AndroidHelper AndroidHelper
        {
            get
            {
                // Created on first use from ADConfig's DefaultADPackageName and reused afterwards.
                if (_androidHelper == null)
                {
                    _androidHelper = new AndroidHelper(ADConfig.Ins.DefaultADPackageName, "getInstance");
                }
                return _androidHelper;
            }
        }

        #region Android Callback

        /// <summary>
        /// 广告初始化的回调
        /// </summary>
        /// <param name="msg">成功为 0</param>
        public void OnJavaInit(string msg)
        {
            // Any code other than "0", including "-1", counts as failure.
            OnInit(msg == CODE_SUCCESS);
        }

        /// <summary>
        /// 调用展示横幅回调
        /// </summary>
        /// <param name="msg">成功为 0</param>
        public void OnJavaShowBanner(string msg)
        {
            OnBanner(msg == CODE_SUCCESS);
        }

        /// <summary>
        /// 调用展示插页广告的回调
        /// </summary>
        /// <param name="msg">成功为 0</param>
        public void OnJavaShowInterstitial(string msg)
        {
            OnInterstitial(msg == CODE_SUCCESS);
        }

        /// <summary>
        /// 调用展示积分广告的回调
        /// </summary>
        /// <param name="msg">
        /// 	msg.Split('_')
        ///     [0] 成功为 0 ,失败为其他
        ///     [1] 得分
        /// </param>
        public void OnJavaShowIntegral(string msg)
        {
            // The reply has the form code_score, so "0_25" means success with a score of 25. A
            // reply without an underscore throws on result[1], and a non-numeric score throws from
            // Convert.ToInt32.
            string[] result = msg.Split(new[] {'_'});
            bool succ = result[0] == CODE_SUCCESS;
            int score = Convert.ToInt32(result[1]);
            OnIntegral(succ, score);
        }

        /// <summary>
        /// 调用展示视频广告的回调
        /// </summary>
        /// <param name="msg">成功为 0</param>
        public void OnJavaShowVideo(string msg)
        {
            OnVideo(msg == CODE_SUCCESS);
        }

        /// <summary>
        /// 调用展示激励视频广告的回调
        /// </summary>
        /// <param name="msg">成功为 0</param>
        public void OnJavaShowRewardedVideo(string msg)
        {
            // The callback that ShowRewardedVideo was given runs before the OnRewardVideo
            // subscribers.
            _rewardCallback(msg == CODE_SUCCESS);
            OnRewardVideo(msg == CODE_SUCCESS);
        }

        #endregion
        #region AD Api

        public override void Init(string appID)
        {
            // Base setup runs first, then the plugin's init, whose result arrives later through
            // OnJavaInit.
            base.Init(appID);

            Dorrimex.AD.ADDebug.Log("init");

            AndroidHelper.Invoke("init", appID);
        }

        public override void OnInit(bool success)
        {
            // On failure nothing is configured here, so no banner, interstitial or rewarded unit
            // gets set.
            if (success)
            {
                SetBanner(ADConfig.Ins.BannerID, ShowLocType.Bottom);
                SetInterstitial(ADConfig.Ins.InterstitialID);
                SetRewardedVideo(ADConfig.Ins.RewardedVideoID);
            }
        }

        public override void SetBanner(string unitID, ShowLocType location = ShowLocType.Bottom)
        {
            // The location enum is passed to Java as its integer value.
            AndroidHelper.Invoke("setBanner", unitID, (int)location);
        }

        public override void ShowBanner()
        {
            AndroidHelper.Invoke("showBanner");
        }

        public override void OnShowBanner(bool success)
        {
            // Forwards to the same banner handler that OnJavaShowBanner calls.
            OnBanner(success);
        }

        public override void SetInterstitial(string unitID)
        {
            AndroidHelper.Invoke("setInterstitial", unitID);
        }

        public override void ShowInterstitial()
        {
            AndroidHelper.Invoke("showInterstitial");
        }

        public override void SetIntegral(string unitID)
        {
            AndroidHelper.Invoke("setIntegral", unitID);
        }

        public override void ShowIntegral()
        {
            AndroidHelper.Invoke("showIntegral");
        }

        public override void SetVideo(string unitID)
        {
            AndroidHelper.Invoke("setVideo", unitID);
        }

        public override void ShowVideo()
        {
            AndroidHelper.Invoke("showVideo");
        }

        public override void SetRewardedVideo(string unitID)
        {
            AndroidHelper.Invoke("setRewardedVideo", unitID);
        }

        public override void ShowRewardedVideo(Action<bool> callback)
        {
            _rewardCallback = callback;
            AndroidHelper.Invoke("showRewardedVideo");
        }

        #endregion
    }
}
