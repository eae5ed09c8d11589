/*
 * Loads a unified native ad through Google Mobile Ads and fills a Unity UI layout with its assets.
 * ShowNativeAd starts a coroutine that sends a request and then checks every frame until the load
 * callback sets _unifiedNativeAdLoaded. RefreshUnifiedNativeAd then binds the assets in one of two
 * ways: as a single sized image when MainSpriteOnly is set, or as icon, image, headline, body and
 * call-to-action views. A failed load resets both flags and starts a new request after ReloadTime
 * seconds, so loading repeats until one succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Dorrimex.Util;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Dorrimex.AD
{
    public class NativeAdRenderer : MonoBehaviour
    {
        public GameObject Renderer;
        public RawImage ImageLogo;
        public RawImage ImageGoogleLogo;
        public List<GameObject> ImageMainList;
        public Text TextTitle;
        public Text TextMain;
        public Text TextBtnCall;
        public GameObject BtnInstall;

        public Font Font;
        public int FontSize = 30;

        /// <summary>
        /// When true, only the first ad image is shown, in NativeArea, and the Renderer layout
        /// stays hidden.
        /// </summary>
        public bool MainSpriteOnly = false;
        public RawImage NativeArea;
        RectTransform NativeRect;

        /// <summary>
        /// 自定义Native广告对象
        /// </summary>
        private bool _customNativeAdLoaded;   //自定义Native广告加载标识
        private CustomNativeTemplateAd _customNativeAd;  //自定义Native广告

        /// <summary>
        /// 统一Native广告对象
        /// </summary>
        public bool _unifiedNativeAdLoaded;   //统一Native广告加载标识
        private bool _unifiedNativeAdLoading; //统一Native广告加载中标识
        private UnifiedNativeAd _unifiedNativeAd; //统一Native广告

        private Coroutine _loadCoroutine;

        /// <summary>
        /// Seconds to wait before retrying a failed load.
        /// </summary>
        public float ReloadTime = 5f;

        #region abstract implement

        public void Awake()
        {
            Renderer.gameObject.SetActive(false);
            if (NativeArea != null) NativeArea.gameObject.SetActive(false);
        }

        public void ShowNativeAd()
        {
            // While a request is pending a second call is ignored, so repeated calls never stack
            // requests.
            if (_unifiedNativeAdLoading)
            {
                ADDebug.Log("NativeAd Is Loading");
            } else
            {
                LoadNativeAd();
            }
        }
        #endregion

        protected void LoadNativeAd()
        {
            // Stopping the old coroutine first keeps at most one loop waiting on the flags; the
            // failure handler relies on this when it restarts loading.
            if (_loadCoroutine != null) StopCoroutine(_loadCoroutine);
            _loadCoroutine = StartCoroutine(_loadNativeAd());
        }

        protected IEnumerator _loadNativeAd()
        {
            ADDebug.Log("NativeAd Load");
            _unifiedNativeAdLoading = true;
            _unifiedNativeAdLoaded = false;
            RequestNativeAd();
            // Only HandleUnifiedNativeAdLoaded ends this wait; after a failure, LoadNativeAd
            // replaces this coroutine.
            while (!_unifiedNativeAdLoaded)
            {
                yield return null;
            }
            RefreshUnifiedNativeAd();
            _unifiedNativeAdLoading = false;
        }

        protected void RefreshUnifiedNativeAd()
        {
            // Any exception while binding is logged, not thrown, and a main-image area left blank
            // is hidden again; the loaded flag then keeps its value, and the coroutine still
            // clears the loading flag.
            try
            {
                if (MainSpriteOnly)
                {
                    Renderer.gameObject.SetActive(false);
                    NativeArea.gameObject.SetActive(true);

                    _unifiedNativeAd.RegisterImageGameObjects(ImageMainList);
                    var Images = _unifiedNativeAd.GetImageTextures();

                    NativeArea.texture = Images[0];
                    var rect = NativeArea.transform.GetComponent<RectTransform>();
                    // Portrait images get a height of 600 and a proportional width; all others get
                    // a width of 800 and a proportional height. A 300x600 image becomes 300 by
                    // 600, and a 1200x628 image becomes 800 by about 418.7.
                    if(Images[0].height > Images[0].width)
                    {
                        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 600f);
                        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 600f * Images[0].width / Images[0].height);
                    } else
                    {
                        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 800f);
                        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f * Images[0].height / Images[0].width);
                    }
                    
                } else
                {
                    Renderer.gameObject.SetActive(true);
                    var Icon = _unifiedNativeAd.GetIconTexture();
                    // The Register calls tell the ad which GameObjects show each asset; text and
                    // textures are set only when registration returns true.
                    if (_unifiedNativeAd.RegisterIconImageGameObject(ImageLogo.gameObject))
                    {
                        ImageLogo.texture = Icon;
                    }

                    var Images = _unifiedNativeAd.GetImageTextures();
                    _unifiedNativeAd.RegisterImageGameObjects(ImageMainList);
                    if (Images != null && Images.Count > 0)
                    {
                        // Only the first image is drawn, so the first entry of ImageMainList must
                        // carry a RawImage.
                        ImageMainList[0].GetComponent<RawImage>().texture = Images[0];
                    }

                    var headline = _unifiedNativeAd.GetHeadlineText();
                    if (_unifiedNativeAd.RegisterHeadlineTextGameObject(TextTitle.gameObject))
                    {
                        TextTitle.text = headline;
                    }

                    var bodyText = _unifiedNativeAd.GetBodyText();
                    if (_unifiedNativeAd.RegisterBodyTextGameObject(TextMain.gameObject))
                    {
                        TextMain.text = bodyText;
                    }

                    var call = _unifiedNativeAd.GetCallToActionText();
                    if (_unifiedNativeAd.RegisterCallToActionGameObject(BtnInstall))
                    {
                        TextBtnCall.text = call;
                    }
                }
                // Clearing the flag after binding makes the next load wait for a fresh callback
                // instead of reusing this ad.
                _unifiedNativeAdLoaded = false;
                ADDebug.Log("Unified NativeAd Show");
            }
            catch (Exception e)
            {
                ADDebug.Error("Unified NativeAd Show Failed : "+e);
                if (MainSpriteOnly) NativeArea.gameObject.SetActive(false);
            }
        }

        protected void RefreshCustomNativeAd()
        {

        }

        /// <summary>
        /// 请求加载统一模板
        /// </summary>
        protected void RequestNativeAd()
        {
            // Test mode overwrites the shared ADConfig.Ins.NativeID field, so later requests in
            // the session use that ID too.
            if (ADConfig.Ins.NativeADTest)
            {
                ADConfig.Ins.NativeID = "ca-app-pub-3940256099942544/2247696110";
            }
            // A new AdLoader is built for every request and asks only for unified native ads.
            AdLoader adLoader = new AdLoader.Builder(ADConfig.Ins.NativeID)
                .ForUnifiedNativeAd()
                .Build();
            adLoader.OnCustomNativeTemplateAdLoaded += HandleCustomNativeAdLoaded;
            adLoader.OnUnifiedNativeAdLoaded += HandleUnifiedNativeAdLoaded;
            adLoader.OnAdFailedToLoad += HandleNativeAdFailedToLoad;
            adLoader.LoadAd(new AdRequest.Builder().Build());
        }

        /// <summary>
        /// 自定义NativeAd加载事件
        /// </summary>
        protected void HandleCustomNativeAdLoaded(object sender, CustomNativeEventArgs args)
        {
            ADDebug.Log("Custom NativeAd Load Success!");
            _customNativeAd = args.nativeAd;
            _customNativeAdLoaded = true;
        }

        /// <summary>
        /// 统一模板NativeAd加载事件
        /// </summary>
        protected void HandleUnifiedNativeAdLoaded(object sender, UnifiedNativeAdEventArgs args)
        {
            ADDebug.Log("Unified NativeAd Load Success!");
            // Setting this flag is what releases the waiting loop in _loadNativeAd.
            _unifiedNativeAd = args.nativeAd;
            _unifiedNativeAdLoaded = true;
        }

        /// <summary>
        /// NativeAd加载失败事件
        /// </summary>
        protected void HandleNativeAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            ADDebug.Error("NativeAd Load Failed : " + args.Message);
            // Both flags are reset before retrying, so ShowNativeAd does not treat the failed
            // request as still pending.
            _unifiedNativeAdLoading = false;
            _unifiedNativeAdLoaded = false;
            this.ExecuteDelay(LoadNativeAd, ReloadTime);
        }

    }


}
