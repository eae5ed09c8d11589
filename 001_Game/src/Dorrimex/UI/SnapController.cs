/*
 * Turns off the EnhancedScroller's snapping while the user drags and turns it back on when the
 * drag ends, so the list snaps only after release. The scroller must sit on the same GameObject,
 * since Awake fetches it from there.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using EnhancedUI.EnhancedScroller;

namespace Dorrimex.UI
{
    public class SnapController : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        [System.NonSerialized]
        public EnhancedScroller Scroller;

        public void Awake()
        {
            Scroller = GetComponent<EnhancedScroller>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Scroller.snapping = false;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Scroller.snapping = true;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
