/*
 * On click, opens a Facebook link share using the URL, title and description from ADConfig, then
 * logs an App/Share analytics event with a count of 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Dorrimex.Analysis;
using Dorrimex.AD;
using Dorrimex.SDK;

namespace UI
{
    public class UIShareBtn : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            SDKDebug.Log("FB Share");
            // System.Uri throws on a malformed ShareUrl, and in that case the analytics event
            // below is not logged.
            Facebook.Unity.FB.ShareLink(
                new System.Uri(ADConfig.Ins.ShareUrl),
                ADConfig.Ins.ShareTitle,
                ADConfig.Ins.ShareDesc);
            AnalysisManager.Instance.Event("App", "Share", string.Empty, 1);
        }
    }
}
