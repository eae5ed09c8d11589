/*
 * Fires the guide trigger whenever ClickTarget is clicked, listening through UIEventListener only
 * between Enable and Disable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dorrimex.UI.Guide
{
    public class ClickTrigger : GuideTrigger
    {
        public GameObject ClickTarget;

        public override void Enable()
        {
            base.Enable();
            UIEventListener.Get(ClickTarget).onClick += OnClick;
        }

        public override void Disable()
        {
            base.Disable();
            UIEventListener.Get(ClickTarget).onClick -= OnClick;
        }

        /// <summary>
        /// The clicked object and the pointer data are ignored.
        /// </summary>
        public void OnClick(GameObject go, PointerEventData data)
        {
            OnTrigger();
        }
    }
}
