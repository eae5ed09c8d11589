/*
 * Defines the ad-layer contract as a MonoBehaviour whose virtual methods do nothing, so a platform
 * subclass overrides only what it supports and callers can use any instance the same way. Each ad
 * kind follows a Set (configure a unit), Load, IsReady, Show order, and callers subscribe to
 * public Action fields for results. Without an override, every ready check reports true and a
 * rewarded video grants its reward at once, so game code can run with no ad network. The
 * ad-removal purchase flag is persisted here, so every subclass reads the same saved value.
 */
using Dorrimex.Data.Persistent;
using Dorrimex.Security;
using System;
using UnityEngine;

namespace Dorrimex.AD
{
    /// <summary>
    /// 广告基类
    /// </summary>
    public class ADBase : MonoBehaviour
    {

        #region 广告持久化状态

        /// <summary>
        /// Reads and writes the saved key IAP_RemoveAD, which defaults to false when nothing is
        /// stored; subclasses check it before loading or showing each ad kind.
        /// </summary>
        public cBool RemoveAD
        {
            get { return SaveData.Get("IAP_RemoveAD", false); }
            set
            {
                SaveData.Set("IAP_RemoveAD", (bool)value);
            }
        }

        #endregion

        #region 广告平台

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Init(string appID)
        {
        }

        public virtual void OnInit(bool success)
        {

        }

        /// <summary>
        /// 横幅广告放置位置
        /// </summary>
        public virtual void SetBanner(string unitID, ShowLocType location = ShowLocType.Bottom)
        {
        }
        /// <summary>
        /// 展示横幅广告
        /// </summary>
        public virtual void ShowBanner()
        {
        }

        /// <summary>
        /// 隐藏横幅广告
        /// </summary>
        public virtual void HideBanner()
        {
        }

        /// <summary>
        /// Passes the banner result on to every OnBanner subscriber.
        /// </summary>
        public virtual void OnShowBanner(bool success)
        {
            OnBanner(success);
        }

        /// <summary>
        /// The event fields start as empty delegates, so they can be invoked without a null check
        /// while nobody has subscribed.
        /// </summary>
        public Action<bool> OnBanner = delegate { };

        #endregion 广告平台

        #region 插屏广告

        /// <summary>
        /// 插屏广告加载
        /// </summary>
        public virtual void SetInterstitial(string unitID)
        {
        }


        public virtual void LoadInterstitial(Action onDone = null)
        {
        }

        public virtual bool IsInterstitialReady()
        {
            return true;
        }

        /// <summary>
        /// 插屏广告播放
        /// </summary>
        public virtual void ShowInterstitial()
        {
        }

        public virtual void StopInterstitial()
        {
        }

        public Action<bool> OnInterstitial = delegate { };

        #endregion

        #region Integration Ad

        public virtual void SetIntegral(string unitID)
        {
        }


        public virtual void LoadIntegral(Action onDone = null)
        {
        }

        public virtual bool IsIntegralReady()
        {
            return true;
        }

        public virtual void ShowIntegral()
        {
        }

        public Action<bool, int> OnIntegral = delegate { };

        #endregion

        #region 视频广告

        /// <summary>
        /// 初始化视频广告
        /// </summary>
        /// <param name="unitID">视频广告组件ID</param>
        public virtual void SetVideo(string unitID)
        {
        }


        public virtual void LoadVideo(Action onDone = null)
        {
        }

        public virtual bool IsVideoReady()
        {
            return true;
        }

        /// <summary>
        /// 播放视频广告
        /// </summary>
        public virtual void ShowVideo()
        {
        }

        public Action<bool> OnVideo = delegate { };

        #endregion 视频广告

        #region 激励视频广告

        /// <summary>
        /// 初始化激励视频广告
        /// </summary>
        public virtual void SetRewardedVideo(string unitID)
        {
        }

        /// <summary>
        /// 加载激励视频广告
        /// </summary>
        /// <param name="callback">加载完成时的回调</param>
        public virtual void LoadRewardedVideo(Action callback = null)
        {
        }

        /// <summary>
        /// 当前激励视频广告是否准备完毕
        /// </summary>
        public virtual bool IsRewardedVideoReady()
        {
            return true;
        }

        /// <summary>
        /// 播放激励视频广告
        /// </summary>
        /// <param name="callback">激励视频播放结束回调</param>
        public virtual void ShowRewardedVideo(Action<bool> callback)
        {
            // The default flow runs synchronously, in the order a real ad reports it: opened, then
            // the caller's callback with success, then the OnRewardVideo subscribers, then closed.
            OnRewardVideoOpen();
            callback(true);
            OnRewardVideo(true);
            OnRewardVideoClosed();
        }

        public virtual void StopRewardedVideo()
        {
        }

        public Action<bool> OnRewardVideo = delegate { };
        public Action OnRewardVideoLoaded = delegate { };
        public Action OnRewardVideoOpen = delegate { };
        public Action OnRewardVideoClosed = delegate { };
        public Action OnRewardVideoLoadFailed = delegate { };

        #endregion


        /// <summary>
        /// Asks the platform for the advertising identifier asynchronously and only logs the id,
        /// the tracking flag and any error; nothing is stored or returned.
        /// </summary>
        public void AAID()
        {
            Application.RequestAdvertisingIdentifierAsync(delegate (string advertisingId, bool trackingEnabled, string error)
            {
                ADDebug.Log("AAID ".ToMarkup(Color.blue) + advertisingId + " " + trackingEnabled + " " + error);
            });
        }
    }
}
