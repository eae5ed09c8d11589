/*
 * Shows one cross-promotion native ad from CrossAdManager inside a fixed frame, either as a still
 * image fitted to the frame or as a GIF played by GifAdPlay, and opens the ad's link when the
 * image is tapped. ShowNativeAd fetches the ad through GetNativeAd each time and stores it in
 * NativeData, which the tap handler set up in Start reads later. When there is no ad or no
 * texture, the Renderer object is hidden and a failure is reported.
 */
using TorviVio.CrossAd;
using UnityEngine;
using UnityEngine.UI;
using Dorrimex.UI;

public class NativeAdTorviVio : MonoBehaviour
{

    public GameObject Renderer;
    public RawImage MainImage;
    public RectTransform Rect;
    /// <summary>
    /// 广告内容
    /// </summary>
    public CrossAdData NativeData;
    /// <summary>
    /// Gif图片播放组件
    /// </summary>
    public GifAdPlay GifAdPlay;

    /// <summary>
    /// 原始边框尺寸
    /// </summary>
    float Width, Height;

    void Start()
    {
        // Taps before any ad has been fetched do nothing; after that, the click is reported and
        // the stored ad's Url is opened.
        UIEventListener.Get(MainImage.gameObject).onClick = delegate
        {
            //广告点击上报
            if (NativeData != null)
            {
                CrossAdAnalysis.Event("NativeAd_Click", "Name", NativeData.Name);
                Application.OpenURL(NativeData.Url);
            }
        };
    }

    /// <summary>
    /// 获取QL服务器推送过来的可用广告数据
    /// </summary>
    public CrossAdData GetNativeAd()
    {
        // May return null; the result also replaces NativeData, so the tap handler always follows
        // the most recently fetched ad.
        NativeData = CrossAdManager.Instance.GetAvailableCrossAd(CrossAdType.NativeAd);
        if (NativeData != null)
        {
            CrossAdAnalysis.Event("NativeAd_Ready", "Name", NativeData.Name);
        }
        return NativeData;
    }

    /// <summary>
    /// 显示原生广告
    /// </summary>
    public void ShowNativeAd()
    {
        //原生广告贴图对象
        RectTransform RectImage = MainImage.transform.GetComponent<RectTransform>();

        //原生广告贴图
        Texture2D AdTex;

        // The frame size is read from Rect on every call and used to fit static images.
        Width = Rect.rect.size.x;
        Height = Rect.rect.size.y;

        GetNativeAd();
        if (NativeData != null)
        {
            CrossAdAnalysis.Event("NativeAd_Show", "Name", NativeData.Name);

            if (!Renderer.activeSelf)
            {
                Renderer.SetActive(true);
            }
            // Only the first asset of the ad is used.
            switch (NativeData.AssetList[0].Type)
            {
                case CrossAdAssetType.StaticImage:
                    AdTex = NativeData.AssetList[0].Texture;
                    MainImage.texture = AdTex;
                    if (AdTex != null)
                    {
                        // Fits the texture inside the frame and keeps its aspect ratio: a texture
                        // no wider for its height than the frame fills the frame height, a wider
                        // one fills its width. Example: in a 400x300 frame, a 200x400 texture
                        // becomes 150x300 and an 800x200 texture becomes 400x100.
                        if (AdTex.width * Height <= AdTex.height * Width)
                        {
                            RectImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Height);
                            RectImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Height * AdTex.width / AdTex.height);
                        }
                        else
                        {
                            RectImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Width);
                            RectImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Width * AdTex.height / AdTex.width);
                        }
                    }
                    else
                    {
                        if (Renderer.activeSelf)
                        {
                            Renderer.SetActive(false);
                        }
                    }
                    break;

                case CrossAdAssetType.Gif:
                    NativeData.AssetList[0].GifFrames.GetNextFrame(out AdTex, out float Delay);
                    // A GIF is sized from the frame returned here, at that frame's pixel size, not
                    // fitted to the frame; the frame sequence is then handed to GifAdPlay.
                    RectImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, AdTex.height);
                    RectImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, AdTex.width);
                    GifAdPlay.Init(NativeData.AssetList[0].GifFrames);
                    break;

                default:
                    AdTex = NativeData.AssetList[0].Texture;
                    break;
            }
        }
        else
        {
            if (Renderer.activeSelf)
            {
                Renderer.SetActive(false);
            }
            CrossAdAnalysis.Event("NativeAd_Show_Fail", "Message", "No Available Resources");
        }
    }

}
