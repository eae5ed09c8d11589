using Dorrimex.UI;
using Game;
using GameClient;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level result shared by UILevelComplete and UILevelShare: shows the won game's score, best score
/// and stars. Next leads to the next level's play popup and Close back to the map; both keep the
/// win's progress first and then let the rate dialog check the won level.
/// </summary>
public abstract class UILevelResult<T> : UIBehaviour<T> where T : UILevelResult<T>
{
    public GameObject NextBtn;
    public GameObject CloseBtn;
    public Text ScoreText;
    public Text BestScoreText;
    public GameObject[] StarNum;

    void Start()
    {
        UIEventListener.Get(NextBtn).onClick = (go, data) => Leave(true);
        UIEventListener.Get(CloseBtn).onClick = (go, data) => Leave(false);
    }

    /// <summary>
    /// Stars are this game's, counted as the in-game star bar counts them.
    /// </summary>
    public override void Enable()
    {
        base.Enable();

        var status = GameModeBase.Ins.Status;
        ScoreText.text = status.Score.ToString();
        BestScoreText.text = status.Level.BestScore.ToString();
        for (int i = 0; i < StarNum.Length; i++)
        {
            StarNum[i].SetActive(i < status.Star);
        }
    }

    void Leave(bool next)
    {
        if (Client.Config.TestLevel)
        {
            Back();
            GameModeBase.Ins.GameRestart();
            return;
        }

        // AfterGameWin unlocks the next level and moves the game's Level onto it, so the won level
        // is read from the status, which keeps it.
        var level = GameModeBase.Ins.Status.Level;
        GameModeBase.Ins.AfterGameWin();

        UIController.Ins.BackTo(UIScrollMap.Ins);
        if (next)
        {
            UIMenuPlay.Ins.Level = GameModeBase.Ins.Level;
            UIMenuPlay.Ins.Show();
        }

        Client.Event.Send(EventEnum.CheckRateShow, (int)level.GeneralIndex);
    }
}
