/*
 * Runs the in-game pause panel. Showing it through Enable pauses any running game mode, swaps the
 * banner ad for an interstitial and one native ad, and syncs the sound and music icons with the
 * stored settings. Disable restores the time scale and brings the banner back. Start wires the
 * five buttons once. Resume closes the panel and resumes play. Restart and quit either restart in
 * place under the TestLevel config, or go back to the level map and send a Restart or Quit
 * analytics event. The two toggles flip the stored volume flags.
 */
using System;
using Dorrimex;
using Dorrimex.AD;
using Dorrimex.Analysis;
using Dorrimex.Sound;
using Dorrimex.UI;
using Dorrimex.Util;
using Game;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIGamePause : UIBehaviour<UIGamePause>
{
    public GameObject ResumeBtn;
    public GameObject RestartBtn;
    public GameObject QuitBtn;
    public GameObject SoundsBtn;
    public GameObject SoundsOff;
    public GameObject MusicBtn;
    public GameObject MusicOff;
    public GameObject Btns;
    public Dorrimex.AD.NativeAdRenderer NativeAd;
    public NativeAdTorviVio NativeAdTorviVio;
    public bool IsShowTorviVio = false;

    void Start()
    {
        UIEventListener.Get(ResumeBtn).onClick = (go, data) =>
        {
            Back();
            GameModeBase.Ins.GameResume();
        };

        // Under TestLevel the level restarts in place. Otherwise the player goes back to the map
        // and the play menu opens, and a Restart event records the level's step, time, star and
        // collect progress at that moment.
        UIEventListener.Get(RestartBtn).onClick = (go, data) =>
        {
            if (GameClient.Client.Config.TestLevel)
            {
                Back();
                GameModeBase.Ins.GameRestart();
            }
            else
            {
                UIController.Ins.BackTo(UIScrollMap.Ins);
                UIMenuPlay.Ins.Show();
                AnalysisManager.Instance.Event("Level",
                    "Level", GameModeBase.Ins.Status.Level.GeneralIndex + 1,
                    "Type", GameModeBase.Ins.Status.Level.Type,
                    "State", "Restart",
                    "Step", GameModeBase.Ins.Status.Step,
                    "Time", GameModeBase.Ins.Status.Time,
                    "Star", GameModeBase.Ins.Status.Star,
                    "CollectType", GameModeBase.Ins.GetTargetType(),
                    "Collect", GameModeBase.Ins.GetCurrentNum());
            }
        };

        // Quit differs from restart only in its State value and in not opening the play menu.
        // Under TestLevel both do the same in-place restart.
        UIEventListener.Get(QuitBtn).onClick = (go, data) =>
        {
            if (GameClient.Client.Config.TestLevel)
            {
                Back();
                GameModeBase.Ins.GameRestart();
            }
            else
            {
                AnalysisManager.Instance.Event("Level",
                    "Level", GameModeBase.Ins.Status.Level.GeneralIndex + 1,
                    "Type", GameModeBase.Ins.Status.Level.Type,
                    "State", "Quit",
                    "Step", GameModeBase.Ins.Status.Step,
                    "Time", GameModeBase.Ins.Status.Time,
                    "Star", GameModeBase.Ins.Status.Star,
                    "CollectType", GameModeBase.Ins.GetTargetType(),
                    "Collect", GameModeBase.Ins.GetCurrentNum());
                UIController.Ins.BackTo(UIScrollMap.Ins);
            }
        };

        UIEventListener.Get(SoundsBtn).onClick = (go, data) =>
        {
            // Flipping the flag drives both the off icon and the volume: on gives volume 1 and off
            // gives 0, with no level in between.
            PlayerData.Ins.VolumeSE.Value = !PlayerData.Ins.VolumeSE.Value;
            SoundsOff.SetActive(!PlayerData.Ins.VolumeSE.Value);
            SfxManager.Ins.SetVolume(SfxType.SE, PlayerData.Ins.VolumeSE.Value ? 1.0f : 0.0f);
            AnalysisManager.Instance.Event("FunctionBtn", "Type", "SoundsBtn", "State", PlayerData.Ins.VolumeSE);
        };

        UIEventListener.Get(MusicBtn).onClick = (go, data) =>
        {
            PlayerData.Ins.VolumeBGM.Value = !PlayerData.Ins.VolumeBGM.Value;
            MusicOff.SetActive(!PlayerData.Ins.VolumeBGM.Value);
            SfxManager.Ins.SetVolume(SfxType.BGM, PlayerData.Ins.VolumeBGM.Value ? 1.0f : 0.0f);
            AnalysisManager.Instance.Event("FunctionBtn", "Type", "MusicBtn", "State", PlayerData.Ins.VolumeBGM);
        };
    }

    public override void Disable()
    {
        base.Disable();
        // Sets time back to normal speed when the panel closes, whatever the pause left it at.
        Time.timeScale = 1;
        ADManager.Instance.ShowBanner();
    }

    public override void Enable()
    {
        // The null check lets the panel open with no game mode, in which case nothing is paused.
        if (GameModeBase.Ins != null)
        {
            GameModeBase.Ins.GamePause();
        }

        ADManager.Instance.HideBanner();

        // Ads wait for GameClient initialisation; before that only the banner is hidden.
        if (GameClient.Client.Ins.isInit)
        {
            ADManager.Instance.ShowInterstitial();
        }

        // IsShowTorviVio picks exactly one of the two native ad renderers.
        if (GameClient.Client.Ins.isInit && !IsShowTorviVio)
        {
            NativeAd.ShowNativeAd();
        }

        if (GameClient.Client.Ins.isInit && IsShowTorviVio)
        {
            NativeAdTorviVio.ShowNativeAd();
        }

        // Re-synced on each show so the off icons match the stored flags rather than the state the
        // panel was last left in.
        SoundsOff.SetActive(!PlayerData.Ins.VolumeSE.Value);
        MusicOff.SetActive(!PlayerData.Ins.VolumeBGM.Value);
    }

    void Update()
    {
    }
}
