/*
 * On click, sends a ContactUs event carrying Flag, which UIFeedBackView forwards to analytics, and
 * opens a link: the url field for Facebook and Messenger, or the market URL from ADConfig for
 * GooglePlay. Any other Flag value does nothing.
 */
using UnityEngine;
using Dorrimex.UI;
using UnityEngine.EventSystems;
using Dorrimex.AD;
using GameClient;

public class OpenUrlBtn : MonoBehaviour, IPointerClickHandler
{
    public string url;
    public string Flag;

    public void OnPointerClick(PointerEventData eventData)
    {
        switch (Flag)
        {
            case "Facebook":
                Client.Event.Send(EventEnum.ContactUs, Flag);
                Application.OpenURL(url);
                break;
            case "Messenger":
                Client.Event.Send(EventEnum.ContactUs, Flag);
                Application.OpenURL(url);
                break;
            case "GooglePlay":
                Client.Event.Send(EventEnum.ContactUs, Flag);
                Application.OpenURL(ADConfig.Ins.AppMarketUrl);
                break;
        }
    }
}
