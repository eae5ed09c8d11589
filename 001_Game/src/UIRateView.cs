/*
 * Rating popup driven by two events. CheckRateShow, raised with a level index, may open it at most
 * once per UTC day until a high rating has been given, and RateUs logs the chosen star count.
 * Submitting more than three stars opens the store page and stops future prompts; three or fewer
 * opens the feedback panel with that star count.
 */
using Dorrimex.UI;
using Dorrimex.Util;
using Dorrimex.AD;
using GameClient;
using Game;
using UnityEngine;
using Dorrimex.Analysis;
using UnityEngine.UI;


public class UIRateView : UIBehaviour<UIRateView>
{
    public StarGroups groups;
    public Image sub_image;
    public GameObject feedBack;
    public int StartRateLevelIndex;

    private Color color;
    private string triggerType = "";

    System.DateTime LastTime;
    private bool flag;

    public override void Awake()
    {
        base.Awake();

        Client.Event.AddListener(EventEnum.CheckRateShow, OnLevelCompleted);
        Client.Event.AddListener(EventEnum.RateUs, OnRateUsBack);
    }

    // Use this for initialization
    void Start()
    {
        // The chosen colour is kept aside and the image stays white until OnStarsChange restores
        // it after the first star pick.
        color = sub_image.color;
        sub_image.color = Color.white;
    }

    void OnEnable()
    {
    }

    public void OnStarsChange()
    {
        sub_image.color = color;
    }

    public void OnClickSubmit()
    {
        PlayerData.Ins.isRateDaily.Value = true;
        Client.Event.Send(EventEnum.RateUs, groups.Value);

        if (groups.Value > 3)
        {
            Application.OpenURL(ADConfig.Ins.AppMarketUrl);
            PlayerData.Ins.isRateShowed.Value = true;

            Back();
        }
        else
        {
            Back();
            UIFeedBackView.Ins.StarNum = groups.Value;
            UIFeedBackView.Ins.Show();
        }
    }

    public void OnClickClose()
    {
        Back();

        AnalysisManager.Instance.Event("Rate",
            "Type", UIController.Ins.Current.UIName,
            "Star", groups.Value.ToString());
    }

    private void CheckState()
    {
        if (!PlayerData.Ins.isRateDaily && !PlayerData.Ins.isRateShowed)
        {
            Show();
            PlayerData.Ins.isRateDaily.Value = true;
            PlayerData.Ins.LastRateOfYear.Value = System.DateTime.UtcNow.Year;
            PlayerData.Ins.LastRateOfDay.Value = System.DateTime.UtcNow.DayOfYear;
        }
    }

    void OnLevelCompleted(EventEnum eventType, params object[] args)
    {
        var levelIndex = (int)args[0];

        // Levels below StartRateLevelIndex never trigger the popup.
        if (levelIndex >= StartRateLevelIndex)
        {
            CheckTime(PlayerData.Ins.LastRateOfYear, PlayerData.Ins.LastRateOfDay);
            CheckState();
        }
    }

    void OnRateUsBack(EventEnum eventType, params object[] args)
    {
        AnalysisManager.Instance.Event("Rate",
         "Type", UIController.Ins.Current.UIName,
         "Star", args[0]);
    }

    void CheckTime(int lastRateOfYear, int lastRateOfDay)
    {
        System.DateTime t = System.DateTime.UtcNow;

        // Compares the UTC year and day of year with the stored last prompt; a later day or year
        // clears the daily flag. For example, a last prompt on day 40 with today being day 41
        // resets it, and the year check covers the wrap from day 365 to day 1.
        if (t.Year > lastRateOfYear || t.DayOfYear > lastRateOfDay)
        {
            PlayerData.Ins.isRateDaily.Value = false;
        }
    }
}
