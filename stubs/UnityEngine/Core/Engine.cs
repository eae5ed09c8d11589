// Stand-in for Unity's player loop: the scene, object lifecycle and frame loop, with a driver for the Player and tests.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Drives the stand-in engine (not part of Unity). A frame is 1/60 s of virtual time.
	/// Screen: 720x1280, world units are screen pixels with the origin at the bottom-left;
	/// a root Canvas covers the screen with its centre at (360, 640).
	/// </summary>
	public static class Engine
	{
		internal static GameObject _constructing;
		internal static readonly List<Transform> _roots = new List<Transform>();
		static readonly List<Behaviour> _live = new List<Behaviour>();
		static readonly List<Object> _pendingDestroy = new List<Object>();
		static double _fixedAccum;

		/// <summary>Exceptions thrown by the game's messages and coroutines (logged and swallowed, as Unity does).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Loads the start prefab and brings each child of its root alive as a scene root object.</summary>
		public static void Start(string prefabPath)
		{
			var prefab = Resources.Load<GameObject>(prefabPath);
			if (prefab == null) throw new ArgumentException("No start prefab at " + prefabPath);
			// One copy, so references between the scene's objects are remapped; then its root is dropped.
			var scene = Clone.Copy(prefab, out _);
			var clones = new List<GameObject>();
			foreach (var child in scene.transform._children) { child._parent = null; clones.Add(child._go); }
			foreach (var c in clones) Clone.Enliven(c, null, false);
			foreach (var c in clones) SyncTree(c);
			SceneManager.OnLoaded();
		}

		/// <summary>Runs one frame: FixedUpdate, Start, input, Update, coroutines, LateUpdate, destroys, end of frame.</summary>
		public static void Frame()
		{
			Time.Step();
			_live.RemoveAll(b => b._destroyed);
			_fixedAccum += Time.deltaTime;
			while (_fixedAccum >= Time.fixedDeltaTime - 1e-6)
			{
				_fixedAccum -= Time.fixedDeltaTime;
				CallAll("FixedUpdate");
			}
			RunStarts();
			Canvas.DriveRoots();
			EventSystem.Process();
			CallAll("Update");
			Coroutines.Run(false);
			RunStarts();
			CallAll("LateUpdate");
			ProcessDestroys();
			Coroutines.Run(true);
			ProcessDestroys();
			PlayerPrefs.Flush();
		}

		/// <summary>Runs frames until the given virtual seconds (unscaled) have passed.</summary>
		public static void Advance(float seconds)
		{
			int n = Math.Max(1, (int)Math.Round(seconds / Time.FrameTime));
			for (int i = 0; i < n; i++) Frame();
		}

		/// <summary>Pointer pressed at a screen point; runs one frame.</summary>
		public static void Down(Vector2 p) { Input.Press(p); Frame(); }
		/// <summary>Pointer (pressed or not) moved to a screen point; runs one frame.</summary>
		public static void Move(Vector2 p) { Input.MoveTo(p); Frame(); }
		/// <summary>Pointer released where it is; runs one frame.</summary>
		public static void Up() { Input.Release(); Frame(); }
		/// <summary>Down and Up at a point (two frames).</summary>
		public static void Tap(Vector2 p) { Down(p); Up(); }
		/// <summary>Down at a, a few moves to b, Up.</summary>
		public static void Drag(Vector2 a, Vector2 b, int steps = 5)
		{
			Down(a);
			for (int i = 1; i <= steps; i++) Move(Vector2.Lerp(a, b, i / (float)steps));
			Up();
		}

		/// <summary>First active object with that name (or ending with that path, e.g. "Panel/Close").</summary>
		public static GameObject Find(string name) => GameObject.Find(name);

		/// <summary>Screen centre of an active object's rectangle.</summary>
		public static Vector2 CenterOf(GameObject go) => go.transform is RectTransform rt ? rt.ScreenRect.center : (Vector2)go.transform.position;

		/// <summary>
		/// What the screen shows: one line per active object, indented by depth:
		/// name [x,y,w,h] (screen rectangle, when it has a size) "text" img=sprite, plus state marks.
		/// </summary>
		public static string Describe()
		{
			var sb = new StringBuilder();
			foreach (var r in _roots.ToArray()) Describe(r, 0, sb);
			return sb.ToString();
		}

		static void Describe(Transform t, int depth, StringBuilder sb)
		{
			var go = t._go;
			if (!go.activeInHierarchy) return;
			sb.Append(' ', depth).Append(go.name);
			if (t is RectTransform rt)
			{
				Rect r = rt.ScreenRect;
				if (r.width > 0 || r.height > 0) sb.Append($" [{r.x:0},{r.y:0},{r.width:0},{r.height:0}]");
			}
			foreach (var c in go._components)
				if (c is Behaviour b && b.m_Enabled) b.Describe(sb);
			sb.Append('\n');
			foreach (var ch in t._children.ToArray()) Describe(ch, depth + 1, sb);
		}

		// ---- scene ----

		internal static void Register(GameObject go) => _roots.Add(go._transform);

		internal static IEnumerable<GameObject> AllObjects()
		{
			var stack = new Stack<Transform>();
			for (int i = _roots.Count - 1; i >= 0; i--) stack.Push(_roots[i]);
			while (stack.Count > 0)
			{
				var t = stack.Pop();
				if (t._go._destroyed) continue;
				yield return t._go;
				for (int i = t._children.Count - 1; i >= 0; i--) stack.Push(t._children[i]);
			}
		}

		internal static void Subtree(Transform t, List<GameObject> list)
		{
			list.Add(t._go);
			foreach (var c in t._children) Subtree(c, list);
		}

		internal static string PathOf(GameObject go) => go.transform._parent == null ? go.name : PathOf(go.transform._parent._go) + "/" + go.name;

		// depth 0: this object; 1: this and children; -1: this and parents.
		internal static List<Component> Collect(GameObject go, Type type, int depth, bool includeInactive)
		{
			var list = new List<Component>();
			if (depth < 0)
			{
				for (var t = go._transform; t != null; t = t._parent)
					if (includeInactive || t._go.activeInHierarchy) Add(t._go, type, list);
			}
			else if (depth == 0) Add(go, type, list);
			else Walk(go._transform, type, includeInactive, list, true);
			return list;
		}
		static void Walk(Transform t, Type type, bool includeInactive, List<Component> list, bool first)
		{
			if (!includeInactive && !(t._go._asset ? t._go._activeSelf : t._go.activeInHierarchy)) return;
			Add(t._go, type, list);
			foreach (var c in t._children) Walk(c, type, includeInactive, list, false);
		}
		static void Add(GameObject go, Type type, List<Component> list)
		{
			foreach (var c in go._components) if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
		}

		// A Graphic wants a RectTransform: swap the plain Transform for one, keeping place and children.
		internal static void ToRectTransform(GameObject go)
		{
			var old = go._transform;
			go._components.Remove(old);
			var rt = (RectTransform)go.AddInternal(typeof(RectTransform));
			rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
			rt._parent = old._parent;
			var s = old.Siblings;
			int i = s.IndexOf(old);
			if (i >= 0) s[i] = rt;
			foreach (var c in old._children) { c._parent = rt; rt._children.Add(c); }
			old._destroyed = true;
		}

		// ---- lifecycle ----

		internal static void SyncTree(GameObject go)
		{
			var list = new List<GameObject>();
			Subtree(go._transform, list);
			foreach (var g in list)
				foreach (var c in g._components.ToArray()) Sync(c);
		}

		// Brings a behaviour's state in line with its object: Awake once alive, OnEnable/OnDisable on changes.
		internal static void Sync(Component c)
		{
			if (!(c is Behaviour b) || b._destroyed || b._go._asset) return;
			bool active = b._go.activeInHierarchy;
			if (active && !b._awoken)
			{
				b._awoken = true;
				_live.Add(b);
				Messages.Call(b, "Awake");
				active = !b._destroyed && b._go.activeInHierarchy;
			}
			bool run = active && b.m_Enabled && b._awoken && !b._destroyed;
			if (run && !b._running)
			{
				b._running = true;
				Messages.Call(b, "OnEnable");
			}
			else if (!run && b._running)
			{
				b._running = false;
				Messages.Call(b, "OnDisable");
			}
			if (!active && b is MonoBehaviour mb) Coroutines.StopAll(mb);
		}

		internal static void AwakeAsset(ScriptableObject so)
		{
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 16; pass++)
			{
				bool any = false;
				foreach (var b in _live.ToArray())
				{
					if (!b._running || b._started || b._destroyed) continue;
					b._started = true;
					any = true;
					if (Messages.Call(b, "Start") is System.Collections.IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
				}
				if (!any) break;
			}
		}

		static void CallAll(string message)
		{
			foreach (var b in _live.ToArray())
			{
				if (!b._running || !b._started || b._destroyed) continue;
				var m = Messages.Find(b.GetType(), message);
				if (m != null) Messages.Invoke(m, b, null);
			}
		}

		// ---- destroy ----

		internal static void Destroy(Object obj)
		{
			if (obj is null || obj._destroyed) return;
			_pendingDestroy.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (_pendingDestroy.Count > 0)
			{
				var list = _pendingDestroy.ToArray();
				_pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj._destroyed) return;
			if (obj is GameObject go)
			{
				var list = new List<GameObject>();
				Subtree(go._transform, list);
				foreach (var g in list)
					foreach (var c in g._components.ToArray()) Disable(c);
				foreach (var g in list)
					foreach (var c in g._components.ToArray())
						if (c is Behaviour b && b._awoken && !b._destroyed) Messages.Call(b, "OnDestroy");
				go._transform.Siblings.Remove(go._transform);
				go._transform._parent = null;
				foreach (var g in list)
				{
					g._destroyed = true;
					foreach (var c in g._components) c._destroyed = true;
				}
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component c)
			{
				Disable(c);
				if (c is Behaviour b && b._awoken) Messages.Call(b, "OnDestroy");
				c._go._components.Remove(c);
				c._destroyed = true;
			}
			else
			{
				if (obj is ScriptableObject) { Messages.Call(obj, "OnDisable"); Messages.Call(obj, "OnDestroy"); }
				obj._destroyed = true;
			}
		}

		static void Disable(Component c)
		{
			if (!(c is Behaviour b) || b._destroyed) return;
			if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
			if (!b._running) return;
			b._running = false;
			Messages.Call(b, "OnDisable");
		}
	}
}
