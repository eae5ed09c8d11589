/*
 * Level-failed panel that shows the run's score and the level's best score. It plays a countdown
 * effect when any normal candy on the board has a countdown and a crying effect otherwise. Its
 * buttons go back to the scroll map, or restart in place on test levels. The two reward methods
 * continue a failed run: one adds five moves and resumes play, the other adds five to every
 * countdown candy.
 */
using System;
using UnityEngine;
using Dorrimex.UI;
using Dorrimex;
using Game;
using UnityEngine.UI;
using Dorrimex.Analysis;
using Dorrimex.AD;
using Dorrimex.Util;

public class UIGameFailed : UIBehaviour<UIGameFailed> {
    public GameObject RestartBtn;
    public GameObject CloseBtn;
    public Text ScoreText;
    public Text BestScoreText;
    public ParticleSpwaner Effect_Cry;
    public ParticleSpwaner Effect_Cutdown;
    
    void Start () {

        UIEventListener.Get(CloseBtn).onClick =

            (go, point) =>
            {
                // On a test level, closing restarts the level without leaving the game screen.
                if (GameClient.Client.Config.TestLevel)
                {
                    Back();
                    GameModeBase.Ins.GameRestart();
                }
                else
                {
                    Back();
                    UIController.Ins.BackTo(UI.UIScrollMap.Ins);
                }
            };
        UIEventListener.Get(RestartBtn).onClick = (go, point) =>
        {
            if (GameClient.Client.Config.TestLevel)
            {
                Back();
                GameModeBase.Ins.GameRestart();
            }
            else
            {
                // Outside test levels, restart goes back to the map and opens the level menu, and
                // the level is started again from there.
                UIController.Ins.BackTo(UI.UIScrollMap.Ins);
                UIMenuPlay.Ins.Show();
            }
        };
    }
    private void OnEnable()
    {
        // Without a game mode, the fields and effects are left as they are. The analytics event
        // gives the level 1-based, as GeneralIndex + 1, so index 0 is reported as level 1.
        if (GameModeBase.Ins != null)
        {
            ScoreText.text = GameModeBase.Ins.Status.Score.ToString();
            BestScoreText.text = GameModeBase.Ins.Level.BestScore.ToString();

            //播放上限不同UI
            if (IsCutDownLevel())
            {
                Effect_Cutdown.Play(true);
            }
            else
            {
                Effect_Cry.Play(true);
            }
            //根据有无广告来分析打赏统计次数
            if (ADManager.Instance.IsRewardedVideoReady())
                AnalysisManager.Instance.Event("RewardVideo", "Type", "UIGameFailed", "Level", GameModeBase.Ins.Status.Level.GeneralIndex + 1, "State", "Ready");

        }
    }
    /// <summary>
    /// Starts as a no-op, so it can be invoked without a null check and others can add handlers
    /// with +=.
    /// </summary>
    public static Action OnGameAddExtra = () => { };

    public void OnRewardAddExtra()
    {
        var level = GameModeBase.Ins.Status.Level;
        // Adds moves to the failed run's own limit; for example, 20 steps become 25.
        level.StepLimit += 5;
        GameModeBase.Ins.Status.Enable();
        // Closes the panel now on top, which should be this one, before the game resumes.
        UIController.Ins.Current.Back();
        GameModeBase.Ins.GameResume();
        OnGameAddExtra();
    }
    public void OnRewardCutdownAddExtra()
    {
        // Adds 5 to each normal countdown candy and redraws it so the shown number matches; for
        // example, 1 becomes 6.
        var candylist = MatchCore.GetCandies(candy => candy.Type == MatchCandyType.Normal&& candy.CountDown);
        candylist.ForEach(candy =>
        {
            candy.CountDownValue += 5;
            candy.Item.SetRender();
        });
       

    }

    public bool IsCutDownLevel()
    {
        // True as soon as one normal candy on the board has a countdown.
        var candylist = MatchCore.GetCandies(candy => candy.Type == MatchCandyType.Normal && candy.CountDown);
        return candylist.Count > 0;
    }
}
