/*
 * Feedback panel that closes on its close button and, from Start on, forwards each ContactUs event
 * to analytics, using the first event argument as the contact type.
 */
using UnityEngine;
using Dorrimex.UI;
using GameClient;
using Dorrimex.Analysis;
public class UIFeedBackView : UIBehaviour<UIFeedBackView>
{
    public GameObject CloseBtn;
    [HideInInspector]
    public int StarNum;
    // Use this for initialization
    void Start()
    {
        this.UIEventListener(CloseBtn).onClick = (go, data) =>
        {
            Back();
        };
        Client.Event.AddListener(EventEnum.ContactUs, OnContactUsBack);
    }
    void OnContactUsBack(EventEnum eventType, params object[] args)
    {
        AnalysisManager.Instance.Event("ContactUs", "Type", args[0]);
    }
}
