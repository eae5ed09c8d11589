/*
 * Layers a child object, and every Renderer under it, relative to the canvas of the nearest parent
 * UIBehaviour. It gives the object its own overriding Canvas whose order is that canvas's order
 * plus OrderInUIBehaviour. This is reapplied whenever the object is enabled or the owning
 * UIBehaviour re-sorts.
 */
using System;
using Dorrimex.UI;
using Dorrimex.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Dorrimex.UI
{
    public class UISorting : MonoBehaviour
    {
        public static void Sort(GameObject obj)
        {
            obj.GetOrAddComponent<UISorting>().AutoSort(true);
        }

        public static void Sort(GameObject obj, int offset)
        {
            var sorting = obj.GetOrAddComponent<UISorting>();
            sorting.OrderInUIBehaviour = offset;
            sorting.AutoSort(true);
        }

        /// <summary>
        /// Added to the owning screen's canvas order: a screen at 120 and an offset of 5 give this
        /// canvas and its renderers 125.
        /// </summary>
        public int OrderInUIBehaviour;

        [NonSerialized]
        public UIBehaviour UIBehaviour;

        public void Awake()
        {
        }

        public void OnEnable()
        {
            if (UIBehaviour == null)
            {
                AutoSort(true);
            }
            else
            {
                this.Sort(UIBehaviour);
            }
        }

        public void AutoSort(bool force = false)
        {
            
            if ((UIBehaviour == null || force))
            {
                // Found by searching upward from this object; if none is found, nothing is
                // changed.
                this.UIBehaviour = gameObject.FindComponentInParents<UIBehaviour> ();
            }

            if (this.UIBehaviour != null)
            {
                this.Sort(this.UIBehaviour);
            }
        }

        public void Sort(UIBehaviour uiBehaviour)
        {
            this.UIBehaviour = uiBehaviour;
            var canvas = this.gameObject.GetOrAddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerID = UIBehaviour.Canvas.sortingLayerID;
            canvas.sortingOrder = UIBehaviour.Canvas.sortingOrder + this.OrderInUIBehaviour;

            // Its own raycaster lets graphics under the nested Canvas keep receiving pointer
            // events.
            gameObject.GetOrAddComponent<GraphicRaycaster>();

            // Includes inactive renderers, so they are already layered when they later become
            // active.
            var renders = this.gameObject.GetComponentsInChildren<Renderer> (true);
            for (int i = 0; i < renders.Length; i++) {				
				var item = renders[i];
				item.sortingLayerID = UIBehaviour.Canvas.sortingLayerID;
				item.sortingOrder = UIBehaviour.Canvas.sortingOrder + this.OrderInUIBehaviour;
			}
        }

    }
}
