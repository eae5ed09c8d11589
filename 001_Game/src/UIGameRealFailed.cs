/*
 * Shows the final score and the level's best score on the failure screen, and offers restart or
 * close. Under the TestLevel config both buttons restart in place. Otherwise close returns to the
 * level map, and restart also opens the play menu. OnRewardAddExtra instead continues the level
 * with five more steps.
 */
using System;
using Dorrimex;
using Dorrimex.UI;
using Dorrimex.Util;
using Game;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIGameRealFailed : UIBehaviour<UIGameRealFailed>
{
    public GameObject RestartBtn;
    public GameObject CloseBtn;
    public Text ScoreText;
    public Text BestScoreText;

    /// <summary>
    /// Starts as an empty delegate so it can be invoked with no subscribers.
    /// </summary>
    public static Action OnGameAddExtra = () => { };

    void Start()
    {
        UIEventListener.Get(CloseBtn).onClick = (go, data) =>
        {
            if (GameClient.Client.Config.TestLevel)
            {
                Back();
                GameModeBase.Ins.GameRestart();
            }
            else
            {
                Back();
                UIController.Ins.BackTo(UIScrollMap.Ins);
            }
        };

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
            }
        };
    }

    private void OnEnable()
    {
        if (GameModeBase.Ins != null)
        {
            // Read on every enable, so the texts follow the current game status each time the
            // screen appears.
            ScoreText.text = GameModeBase.Ins.Status.Score.ToString();
            BestScoreText.text = GameModeBase.Ins.Level.BestScore.ToString();
        }
    }

    public void OnRewardAddExtra()
    {
        var level = GameModeBase.Ins.Status.Level;
        // Raises the level's step limit by five, for example from 20 to 25. It then re-enables the
        // status, closes the current panel and resumes play, and notifies subscribers last.
        level.StepLimit += 5;
        GameModeBase.Ins.Status.Enable();
        UIController.Ins.Current.Back();
        GameModeBase.Ins.GameResume();
        OnGameAddExtra();
    }
}
