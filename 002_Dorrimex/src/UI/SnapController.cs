/*
 * Turns off the attached EnhancedScroller's snapping for the length of a drag and turns it back on
 * when the drag ends, so snapping acts only after release. Pointer down and up are handled but do
 * nothing.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dorrimex.UI
{
    public class SnapController : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        [System.NonSerialized]
        public EnhancedUI.EnhancedScroller.EnhancedScroller Scroller;

        public void Awake()
        {
            // Needs an EnhancedScroller on the same object.
            this.Scroller = GetComponent<EnhancedUI.EnhancedScroller.EnhancedScroller>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            this.Scroller.snapping = false;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            this.Scroller.snapping = true;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }



    }
}
