/*
 * Turns the pointer events an object receives into delegate fields, so code can hook clicks and
 * drags without its own handler class. Get adds the listener to the object once. A second click
 * that the event system counts as a double click also raises onDoubleClick. PassEvent hands an
 * event on to an object of a given type under the pointer, below this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dorrimex.UI
{
    public class UIEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerEnterHandler, IPointerExitHandler, IDragHandler
    {
        public delegate void VoidDelegate(GameObject go, PointerEventData eventData);

        public VoidDelegate onClick;
        public VoidDelegate onDoubleClick;
        public VoidDelegate onDown;
        public VoidDelegate onUp;
        public VoidDelegate onEnter;
        public VoidDelegate onExit;
        public VoidDelegate onDrag;

        public static UIEventListener Get(GameObject go)
        {
            var listener = go.GetComponent<UIEventListener>();
            if (listener == null)
            {
                listener = go.AddComponent<UIEventListener>();
            }
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null) onClick(gameObject, eventData);
            if (eventData.clickCount == 2 && onDoubleClick != null) onDoubleClick(gameObject, eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null) onDown(gameObject, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null) onUp(gameObject, eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (onEnter != null) onEnter(gameObject, eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (onExit != null) onExit(gameObject, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (onDrag != null) onDrag(gameObject, eventData);
        }

        /// <summary>
        /// Raycasts at the event's position and, for each hit below this object that has (or has
        /// a parent with) a TComp, runs the THandler function on that object and then callback
        /// with the component. With once, only the topmost such object gets it.
        /// </summary>
        public void PassEvent<THandler, TComp>(PointerEventData eventData, ExecuteEvents.EventFunction<THandler> function, bool once, Action<TComp> callback = null)
            where THandler : IEventSystemHandler
            where TComp : Component
        {
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            for (int i = 0; i < results.Count; i++)
            {
                GameObject hit = results[i].gameObject;
                if (hit == gameObject)
                {
                    continue;
                }
                var comp = hit.GetComponentInParent<TComp>();
                if (comp == null)
                {
                    continue;
                }
                ExecuteEvents.Execute(comp.gameObject, eventData, function);
                if (callback != null) callback(comp);
                if (once)
                {
                    break;
                }
            }
        }
    }

    public static class UIEventListenerExtension
    {
        /// <summary>
        /// Lets a screen write this.UIEventListener(button).onClick = ...
        /// </summary>
        public static UIEventListener UIEventListener(this Component self, GameObject go)
        {
            return Dorrimex.UI.UIEventListener.Get(go);
        }
    }
}
