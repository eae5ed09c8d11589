/*
 * Blocks input everywhere except at registered holes. GuideMask is a graphic that draws nothing
 * but still receives UI raycasts. Its raycast filter rejects hits inside any registered
 * RectTransform, so clicks there reach the UI beneath it. While enabled, each GuideMaskItem
 * registers its own RectTransform with the shared instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dorrimex.UI.Guide
{
    public class GuideMask : MaskableGraphic, ICanvasRaycastFilter
    {
        public static GuideMask Ins;
        private readonly HashSet<RectTransform> _masks = new HashSet<RectTransform>();
        protected override void Awake()
        {
            Ins = this;
        }

        public void AddMask(RectTransform rect)
        {
            if(!_masks.Contains(rect))
            {
                _masks.Add(rect);
            }
        }
        
        public void RemoveMask(RectTransform rect)
        {
            if (_masks.Contains(rect))
            {
                _masks.Remove(rect);
            }
        }

        public void ClearMask()
        {
            _masks.Clear();
        }

        /// <summary>
        /// A point inside any registered rect returns false, so the raycast skips the mask and the
        /// button beneath gets the click. A point outside all of them returns true, and the mask
        /// swallows the event.
        /// </summary>
        public bool IsRaycastLocationValid (Vector2 screenPoint, Camera eventCamera)
        {
            foreach (var rect in _masks)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(rect, screenPoint, eventCamera))
                {
                    return false;
                }
            }
            return true;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }
    [RequireComponent(typeof(RectTransform))]
    public class GuideMaskItem : MonoBehaviour
    {

        /// <summary>
        /// Items that are enabled before the mask's Awake sets Ins are not registered.
        /// </summary>
        private void OnEnable()
        {
            if (GuideMask.Ins)
            {
                GuideMask.Ins.AddMask(transform as RectTransform);
            }
        }

        private void OnDisable()
        {
            if (GuideMask.Ins)
            {
                GuideMask.Ins.RemoveMask(transform as RectTransform);
            }
        }
    }
}
