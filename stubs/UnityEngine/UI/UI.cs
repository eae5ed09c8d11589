// Stand-in for UnityEngine.UI: graphics and controls keep their state; the raycaster finds what the pointer is over.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] internal Color m_Color = Color.white;
		[SerializeField] internal bool m_RaycastTarget = true;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public Canvas canvas
		{
			get
			{
				for (var t = transform; t != null; t = t._parent) { var c = t._go.GetComponent<Canvas>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		/// <summary>
		/// Only clears the helper; Unity's default adds a quad for the rect in the graphic's color,
		/// so here a graphic leaves no vertices.
		/// </summary>
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }

		// Unity's filter walk: every ICanvasRaycastFilter up to the nearest sorting-override Canvas.
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled) return false;
			bool go = true;
			for (var t = transform; t != null; t = go ? t._parent : null)
				foreach (var c in t._go._components.ToArray())
				{
					if (c is Canvas cv && cv.overrideSorting) go = false;
					if (c is ICanvasRaycastFilter f && (!(c is Behaviour b) || b.enabled) && !f.IsRaycastLocationValid(sp, eventCamera)) return false;
				}
			return true;
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		/// <summary>
		/// Only Simple exists here; Unity's Image.Type also has Sliced, Tiled and Filled.
		/// </summary>
		public enum Type { Simple }
		[SerializeField] internal Sprite m_Sprite;
		[SerializeField] internal Type m_Type;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Type type { get { return m_Type; } set { m_Type = value; } }
		internal override void Describe(StringBuilder sb)
		{
			if (m_Sprite != null) sb.Append(" img=").Append(m_Sprite.name);
			if (m_Color.a <= 0) sb.Append(" a=0");
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] internal Texture m_Texture;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		internal override void Describe(StringBuilder sb) { if (m_Texture != null) sb.Append(" tex=").Append(m_Texture.name); }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] internal string m_Text = "";
		public int fontSize = 14;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		internal override void Describe(StringBuilder sb)
		{
			sb.Append(" \"").Append(m_Text.Replace("\r", "").Replace("\n", "\\n")).Append('"');
			if (m_Color.a <= 0) sb.Append(" a=0");
		}
	}

	// Takes pointer down/up as Unity's does, so a press on a control is the control's own.
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		/// <summary>
		/// Empty here; Unity's Selectable tracks the pressed state, selection and transitions on
		/// these calls.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] internal ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Only activity is checked; Unity's Button also requires the left button and
			// IsInteractable before invoking onClick.
			if (!IsActive()) return;
			m_OnClick.Invoke();
		}
		internal override void Describe(StringBuilder sb) => sb.Append(" [btn]");
	}

	public class Slider : Selectable
	{
		[SerializeField] internal float m_Value;
		/// <summary>
		/// Clamped to 0..1 with no event; Unity's Slider clamps to minValue..maxValue, can round to
		/// whole numbers and raises onValueChanged.
		/// </summary>
		public virtual float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
		internal override void Describe(StringBuilder sb) => sb.Append($" value={value:0.###}");
	}

	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true, inertia = true;
		public MovementType movementType = MovementType.Elastic;
		public float decelerationRate = 0.135f;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public Vector2 velocity { get; set; }
		bool _dragging;
		Vector2 _prevPos;

		RectTransform View => viewport != null ? viewport : transform as RectTransform;

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
		}
		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

		float GetNormalized(int axis)
		{
			if (content == null) return 0;
			Rect v = View.ScreenRect, c = content.ScreenRect;
			float vmin = axis == 0 ? v.xMin : v.yMin, cmin = axis == 0 ? c.xMin : c.yMin, vs = v.size[axis], cs = c.size[axis];
			if (cs <= vs) return vmin > cmin ? 1 : 0;
			return (vmin - cmin) / (cs - vs);
		}

		void SetNormalized(float value, int axis)
		{
			if (content == null) return;
			Rect v = View.ScreenRect, c = content.ScreenRect;
			float vmin = axis == 0 ? v.xMin : v.yMin, cmin = axis == 0 ? c.xMin : c.yMin, hidden = c.size[axis] - v.size[axis];
			float offset = vmin - value * hidden - cmin;
			if (Mathf.Abs(offset) < 0.001f) return;
			Vector3 lp = content.localPosition;
			float s = content.lossyScale[axis];
			lp[axis] += s == 0 ? 0 : offset / (content._parent != null ? content._parent.lossyScale[axis] : 1);
			content.localPosition = lp;
			onValueChanged.Invoke(normalizedPosition);
		}

		// Moves the content by a screen delta, kept within bounds unless Unrestricted.
		void MoveBy(Vector2 delta)
		{
			if (content == null) return;
			if (!horizontal) delta.x = 0;
			if (!vertical) delta.y = 0;
			if (delta == Vector2.zero) return;
			Vector2 before = normalizedPosition;
			var p = content._parent;
			Vector3 lp = content.localPosition;
			lp.x += p != null && p.lossyScale.x != 0 ? delta.x / p.lossyScale.x : delta.x;
			lp.y += p != null && p.lossyScale.y != 0 ? delta.y / p.lossyScale.y : delta.y;
			content.localPosition = lp;
			// Elastic is clamped at once, like Clamped; Unity lets Elastic content overshoot and
			// springs it back.
			if (movementType != MovementType.Unrestricted)
			{
				for (int a = 0; a < 2; a++)
				{
					float n = GetNormalized(a);
					if (n < 0 || n > 1) { SetNormalized(Mathf.Clamp01(n), a); if (!_dragging) { var vel = velocity; vel[a] = 0; velocity = vel; } }
				}
			}
			if (normalizedPosition != before) onValueChanged.Invoke(normalizedPosition);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData) { _dragging = true; _prevPos = eventData.position; }
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!_dragging) return;
			Vector2 d = eventData.position - _prevPos;
			_prevPos = eventData.position;
			MoveBy(d);
			if (Time.unscaledDeltaTime > 0) velocity = Vector2.Lerp(velocity, d / Time.unscaledDeltaTime, Time.unscaledDeltaTime * 10);
		}
		public virtual void OnEndDrag(PointerEventData eventData) { _dragging = false; }

		protected virtual void LateUpdate()
		{
			if (_dragging || !inertia || velocity == Vector2.zero) { if (!inertia && !_dragging) velocity = Vector2.zero; return; }
			float dt = Time.unscaledDeltaTime;
			velocity *= Mathf.Pow(decelerationRate, dt);
			if (velocity.magnitude < 1) velocity = Vector2.zero;
			MoveBy(velocity * dt);
		}
	}

	// Places its active children in a grid of cellSize from the upper left, row by row.
	public class GridLayoutGroup : UIBehaviour
	{
		public Vector2 cellSize = new Vector2(100, 100);

		/// <summary>
		/// Places children every frame from cellSize alone; Unity's grid also applies padding,
		/// spacing, start corner and constraints, and lays out on rebuilds rather than in
		/// LateUpdate.
		/// </summary>
		protected virtual void LateUpdate()
		{
			var rt = transform as RectTransform;
			Rect r = rt.rect;
			var kids = new List<RectTransform>();
			foreach (Transform c in transform) if (c.gameObject.activeSelf && c is RectTransform k) kids.Add(k);
			if (kids.Count == 0) return;
			int cols = Math.Max(1, Math.Min(Mathf.FloorToInt((r.width + 0.001f) / cellSize.x), kids.Count));
			for (int i = 0; i < kids.Count; i++)
			{
				var k = kids[i];
				k.m_AnchorMin = k.m_AnchorMax = k.m_Pivot = new Vector2(0.5f, 0.5f);
				k.m_SizeDelta = cellSize;
				k.m_LocalPosition = new Vector3(r.x + (i % cols) * cellSize.x + cellSize.x / 2, r.yMax - (i / cols) * cellSize.y - cellSize.y / 2, k.m_LocalPosition.z);
			}
		}
	}

	// A Canvas's graphics get pointer events only through an enabled GraphicRaycaster on that Canvas, as in Unity.
	public class GraphicRaycaster : UIBehaviour
	{
		internal static void RaycastScene(Vector2 sp, List<RaycastResult> results)
		{
			var hits = new List<(RaycastResult r, int layer, int order, int index)>();
			int index = 0;
			foreach (var go in Engine.AllObjects())
			{
				index++;
				if (!go.activeInHierarchy) continue;
				foreach (var c in go._components)
				{
					if (!(c is Graphic g) || !g.m_RaycastTarget || !g.isActiveAndEnabled) continue;
					var canvas = g.canvas;
					if (canvas == null) continue;
					var rc = canvas.GetComponent<GraphicRaycaster>();
					if (rc == null || !rc.isActiveAndEnabled) continue;
					if (!(go.transform is RectTransform rt) || !rt.ScreenRect.Contains(sp)) continue;
					if (!g.Raycast(sp, null)) continue;
					var sorting = Canvas.SortingOf(go.transform);
					hits.Add((new RaycastResult { gameObject = go }, sorting.sortingLayerID, sorting.sortingOrder, index));
					break;
				}
			}
			hits.Sort((a, b) => a.layer != b.layer ? b.layer.CompareTo(a.layer) : a.order != b.order ? b.order.CompareTo(a.order) : b.index.CompareTo(a.index));
			foreach (var h in hits) results.Add(h.r);
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public struct UIVertex
	{
		/// <summary>
		/// Only a color; Unity's UIVertex also carries position, normal, tangent and uv channels.
		/// </summary>
		public Color32 color;
	}

	// The vertices a graphic would draw; nothing is drawn.
	public class VertexHelper
	{
		readonly List<UIVertex> _verts = new List<UIVertex>();
		readonly List<int> _indices = new List<int>();
		public int currentVertCount => _verts.Count;
		public void Clear() { _verts.Clear(); _indices.Clear(); }
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (var i in _indices) stream.Add(_verts[i]);
		}
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			int start = _verts.Count;
			_verts.AddRange(verts);
			for (int i = 0; i < verts.Count; i++) _indices.Add(start + i);
		}
	}
}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>
		/// The camera is ignored and the rect is tested in screen space; Unity projects the point
		/// through cam when one is given.
		/// </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => rect != null && rect.ScreenRect.Contains(screenPoint);
	}
}
