// Stand-in for UnityEngine.EventSystems: the event system, its pointer logic (as the touch input module) and ExecuteEvents.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData
	{
		/// <summary>
		/// The eventSystem argument is ignored here, whereas Unity's BaseEventData keeps it for
		/// members such as currentInputModule.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerEnter { get; set; }
		public GameObject lastPress { get; private set; }
		GameObject m_PointerPress;
		public GameObject pointerPress { get { return m_PointerPress; } set { if (m_PointerPress != value) { lastPress = m_PointerPress; m_PointerPress = value; } } }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
		public bool eligibleForClick { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public float clickTime { get; set; }
		public int clickCount { get; set; }
		public bool dragging { get; set; }
		public bool IsPointerMoving() => delta.sqrMagnitude > 0;
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		static T Cast<T>(BaseEventData d) where T : class => d as T;

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(Cast<PointerEventData>(d));
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(Cast<PointerEventData>(d));
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(Cast<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(Cast<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(Cast<PointerEventData>(d));
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(Cast<PointerEventData>(d));
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(Cast<PointerEventData>(d));
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(Cast<PointerEventData>(d));
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(Cast<PointerEventData>(d));

		static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
		{
			var list = new List<T>();
			if (go == null || !go.activeInHierarchy) return list;
			foreach (var c in go._components)
				if (c is T h && !c._destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
			return list;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			var list = Handlers<T>(target);
			foreach (var h in list)
			{
				try { functor(h, eventData); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return list.Count > 0;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (var t = root?.transform; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
			return null;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (var t = root?.transform; t != null; t = t.parent)
				if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
			return null;
		}
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	// Sends the one pointer of the Input stand-in to the topmost raycast target, as the touch input module does.
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> _systems = new List<EventSystem>();
		/// <summary>
		/// This gives the most recently enabled system and has no setter. Unity returns the first
		/// system in its list and lets current be set, which moves that system to the front.
		/// </summary>
		public static EventSystem current => _systems.Count > 0 ? _systems[_systems.Count - 1] : null;
		public int pixelDragThreshold = 10;
		PointerEventData _data;
		bool _wasPressed;

		protected override void OnEnable() { _systems.Remove(this); _systems.Add(this); }
		protected override void OnDisable() { _systems.Remove(this); }

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			GraphicRaycaster.RaycastScene(eventData.position, raycastResults);
		}

		internal static void Process() => current?.ProcessPointer();

		void ProcessPointer()
		{
			bool pressed = Input._pressed, down = pressed && !_wasPressed, up = !pressed && _wasPressed;
			if (!pressed && !up) return;
			_wasPressed = pressed;
			if (_data == null) _data = new PointerEventData(this);
			var d = _data;
			Vector2 pos = Input._pos;
			d.delta = down ? Vector2.zero : pos - d.position;
			d.position = pos;
			var hits = new List<RaycastResult>();
			RaycastAll(d, hits);
			d.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : new RaycastResult();
			GameObject over = d.pointerCurrentRaycast.gameObject;

			if (down) Press(d, over);
			if (up) Release(d, over);
			else { Enter(d, over); Drag(d); }
		}

		void Press(PointerEventData d, GameObject over)
		{
			d.eligibleForClick = true;
			d.delta = Vector2.zero;
			d.dragging = false;
			d.pressPosition = d.position;
			if (d.pointerEnter != over) { Enter(d, over); d.pointerEnter = over; }
			var pressed = ExecuteEvents.ExecuteHierarchy(over, d, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
			float time = Time.unscaledTime;
			if (pressed != null && pressed == d.lastPress && time - d.clickTime < 0.3f) d.clickCount++;
			else d.clickCount = 1;
			d.clickTime = time;
			d.pointerPress = pressed;
			d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
			if (d.pointerDrag != null) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.initializePotentialDrag);
		}

		void Release(PointerEventData d, GameObject over)
		{
			ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
			var upHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
			if (d.pointerPress != null && d.pointerPress == upHandler && d.eligibleForClick)
				ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerClickHandler);
			d.eligibleForClick = false;
			d.pointerPress = null;
			// No drop event is sent here. On release while dragging, Unity's touch module first
			// sends a drop event up the hierarchy under the pointer, then ends the drag.
			if (d.pointerDrag != null && d.dragging) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.endDragHandler);
			d.dragging = false;
			d.pointerDrag = null;
			Enter(d, null);
		}

		// Exit for the objects the pointer left, enter for the ones it came over (common ancestors keep theirs).
		static void Enter(PointerEventData d, GameObject over)
		{
			if (over == null || d.pointerEnter == null)
			{
				foreach (var h in d.hovered.ToArray()) ExecuteEvents.Execute(h, d, ExecuteEvents.pointerExitHandler);
				d.hovered.Clear();
				if (over == null) { d.pointerEnter = null; return; }
			}
			if (d.pointerEnter == over && over != null) return;
			Transform common = null;
			for (var t = over.transform; t != null && d.pointerEnter != null; t = t.parent)
				if (d.pointerEnter.transform.IsChildOf(t)) { common = t; break; }
			for (var t = d.pointerEnter?.transform; t != null && t != common; t = t.parent)
			{
				ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerExitHandler);
				d.hovered.Remove(t.gameObject);
			}
			d.pointerEnter = over;
			for (var t = over.transform; t != null && t != common; t = t.parent)
			{
				ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerEnterHandler);
				d.hovered.Add(t.gameObject);
			}
		}

		void Drag(PointerEventData d)
		{
			if (d.pointerDrag == null || !d.IsPointerMoving()) return;
			if (!d.dragging && (d.pressPosition - d.position).sqrMagnitude >= pixelDragThreshold * pixelDragThreshold)
			{
				ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.beginDragHandler);
				d.dragging = true;
			}
			if (!d.dragging) return;
			if (d.pointerPress != d.pointerDrag)
			{
				ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
				d.eligibleForClick = false;
				d.pointerPress = null;
			}
			ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
		}
	}
}
