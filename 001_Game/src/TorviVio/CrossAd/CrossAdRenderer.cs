/*
 * Shows a full-screen cross-promotion interstitial that cycles through an ad's images while the
 * game is paused. Instance finds the renderer in the scene or creates it from the
 * "CrossAdRenderer" resource, and the object persists across scene loads. ShowInterstitial sets
 * Time.timeScale to 0 and starts the image loop. Close sets timeScale back to 1 and hides the
 * object. Both report to CrossAdManager and CrossAdAnalysis.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace TorviVio.CrossAd
{

    public class CrossAdRenderer : MonoBehaviour
    {
        [NonSerialized]
        protected static CrossAdRenderer Ins;
        public Image Image;
        public Button CloseBtn;
        [NonSerialized]
        public CrossAdData CrossAdData;
        protected int ShowAssetIndex;

        protected Coroutine InterstitialCoroutine;

        public static CrossAdRenderer Instance
        {
            get
            {
                if (Ins == null)
                {
                    Ins = FindObjectOfType(typeof(CrossAdRenderer)) as CrossAdRenderer;
                    if (Ins == null)
                    {
                        var obj = Resources.Load("CrossAdRenderer");
                        GameObject go = Instantiate(obj) as GameObject;
                        go.name = "CrossAdRenderer";
                        Ins = go.GetComponent<CrossAdRenderer>();
                    }
                }

                return Ins;
            }
        }

        public Canvas Canvas { get; private set; }
        public Camera Camera { get; private set; }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Canvas = GetComponent<Canvas>();

            // Sorting layer, sorting order and camera depth come from CrossAdSetting; the root
            // needs a Canvas and a child needs a Camera.
            Canvas.sortingLayerName = SDKSettingBase<CrossAdSetting>.Ins.SortingLayerName;
            Canvas.sortingOrder = SDKSettingBase<CrossAdSetting>.Ins.SortingOrder;
            Camera = GetComponentInChildren<Camera>();
            Camera.depth = SDKSettingBase<CrossAdSetting>.Ins.CameraDepth;
        }

        void OnDisable()
        {
            // Close hides the object, which triggers this method and stops the image loop.
            if (InterstitialCoroutine != null)
            {
                StopCoroutine(InterstitialCoroutine);
                InterstitialCoroutine = null;
            }
        }

        protected IEnumerator ShowInterstitialCoroutine()
        {
            while (true)
            {
                var assets = this.CrossAdData.AssetList;
                var asset = assets[ShowAssetIndex];
                var texture = asset.Texture;
                SetImage(texture);
                // The index wraps, so with three assets the images go 0, 1, 2, 0 and so on.
                ShowAssetIndex++;

                if (ShowAssetIndex >= assets.Count)
                {
                    ShowAssetIndex = 0;
                }

                // Waiting in real time keeps images switching while timeScale is 0.
                yield return new WaitForSecondsRealtime(SDKSettingBase<CrossAdSetting>.Ins.InterstitialImageSwitchIntervialTime);
            }
        }

        protected void SetImage(Texture2D texture)
        {
            // A new sprite is made on each switch, with its pivot at the bottom-left corner; the
            // one it replaces is released.
            if (Image.sprite != null) Destroy(Image.sprite);
            Image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }

        public void ShowInterstitial(CrossAdData adData)
        {
            this.CrossAdData = adData;
            // Each show restarts from the first image.
            ShowAssetIndex = 0;
            Instance.gameObject.SetActive(true);
            InterstitialCoroutine = StartCoroutine(ShowInterstitialCoroutine());
            Time.timeScale = 0;

            CrossAdManager.Instance.OnInterstitialShow(this.CrossAdData);
            CrossAdAnalysis.Event("Interstitial_Show", new[]{"Name",CrossAdData.Name});
        }

        public void OpenAdUrl()
        {
            // Opens the ad link and logs the click; the interstitial stays open until Close.
            Application.OpenURL(this.CrossAdData.Url);
            CrossAdAnalysis.Event("Interstitial_Click", new[] { "Name", CrossAdData.Name });
        }

        public void Close()
        {
            // Sets the speed to 1, not to whatever it was before ShowInterstitial.
            Time.timeScale = 1;
            Instance.gameObject.SetActive(false);
            CrossAdManager.Instance.OnInterstitialClose(this.CrossAdData);
            CrossAdAnalysis.Event("Interstitial_Close", new[] { "Name", CrossAdData.Name });
        }
    }

}
