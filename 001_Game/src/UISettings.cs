/*
 * Settings panel whose sound and music toggles are stored in PlayerData and applied to SfxManager
 * as volume 1 or 0. Each time it is enabled, it shows an interstitial once the client is
 * initialised. It then shows either a native ad, through one of two renderers chosen by
 * IsShowTorviVio, or, when IsShowBigBanner is set, a native banner at BigBanner's screen position.
 * Finally it syncs the off icons to the saved flags. Disabling the panel brings the regular banner
 * back.
 */
using Dorrimex.AD;
using Dorrimex.Analysis;
using Dorrimex.Sound;
using Dorrimex.UI;
using Game;
using GameClient;
using UnityEngine;
using UnityEngine.UI;

public class UISettings : UIBehaviour<UISettings>
{
    public GameObject CloseBtn;

    public GameObject SoundsBtn;
    public GameObject SoundsOff;

    public GameObject MusicBtn;
    public GameObject MusicOff;

    public RectTransform BigBanner;

    public NativeAdRenderer NativeAd;
    public NativeAdTorviVio NativeAdTorviVio;

    public bool IsShowTorviVio = false;
    public bool IsShowBigBanner = false;

    public override void Awake()
    {
        base.Awake();
        Layer = UILayer.Layer2;
    }
    // Use this for initialization
    void Start()
    {
        this.UIEventListener(CloseBtn).onClick = (go, data) =>
        {
            Back();
        };

        this.UIEventListener(SoundsBtn).onClick = (go, data) =>
        {
            // Flips the saved flag; the off icon shows when the flag is false, the channel volume
            // follows the flag, and the new state is logged.
            PlayerData.Ins.VolumeSE.Value = !PlayerData.Ins.VolumeSE.Value;
            SoundsOff.SetActive(!PlayerData.Ins.VolumeSE.Value);
            SfxManager.Ins.SetVolume(SfxType.SE, PlayerData.Ins.VolumeSE.Value ? 1 : 0);

            AnalysisManager.Instance.Event("FunctionBtn",
             "Type", "SoundsBtn",
             "State", PlayerData.Ins.VolumeSE);
        };

        this.UIEventListener(MusicBtn).onClick = (go, data) =>
        {
            PlayerData.Ins.VolumeBGM.Value = !PlayerData.Ins.VolumeBGM.Value;
            MusicOff.SetActive(!PlayerData.Ins.VolumeBGM.Value);
            SfxManager.Ins.SetVolume(SfxType.BGM, PlayerData.Ins.VolumeBGM.Value ? 1 : 0);

            AnalysisManager.Instance.Event("FunctionBtn",
             "Type", "MusicBtn",
             "State", PlayerData.Ins.VolumeBGM);
        };
    }

    public override void Enable()
    {
        base.Enable();

        if (Client.Ins.isInit)
        {
            ADManager.Instance.ShowInterstitial();
        }

        if (!IsShowBigBanner)
        {
            if (Client.Ins.isInit && !IsShowTorviVio)
            {
                NativeAd.ShowNativeAd();
            }
            if (Client.Ins.isInit && IsShowTorviVio)
            {
                NativeAdTorviVio.ShowNativeAd();
            }
        }
        else
        {
            // Converts the placeholder's world position to screen pixels through the UI camera so
            // the banner appears over it. The cast requires the ad manager to be an ADAdMob.
            Vector3 v = UIController.Ins.UICamera.WorldToScreenPoint(BigBanner.position);
            ((ADAdMob)ADManager.Instance).ShowNativeBanner(v);
        }
        SoundsOff.SetActive(!PlayerData.Ins.VolumeSE.Value);
        MusicOff.SetActive(!PlayerData.Ins.VolumeBGM.Value);
    }

    public override void Disable()
    {
        ADManager.Instance.ShowBanner();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
