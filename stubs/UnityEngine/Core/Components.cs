// Stand-in for Unity's built-in components: Camera, Canvas, CanvasGroup, Renderer, ParticleSystem, Animation.
using System;
using System.Text;

namespace UnityEngine
{
	// Renders nothing; world units are screen pixels, so the screen/world conversions are the identity.
	public sealed class Camera : Behaviour
	{
		public float depth;
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
	}

	public sealed class Canvas : Behaviour
	{
		public bool overrideSorting;
		public int sortingOrder;
		public int sortingLayerID;
		public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
		public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

		// The sorting root of a transform: the nearest enabled Canvas that is a root or overrides sorting.
		internal static Canvas SortingOf(Transform t)
		{
			Canvas first = null;
			for (; t != null; t = t._parent)
			{
				var c = t._go.GetComponent<Canvas>();
				if (c == null || !c.m_Enabled) continue;
				first = c;
				if (c.overrideSorting) return c;
			}
			return first;
		}

		// A root screen-space Canvas covers the screen, as Unity drives it.
		internal static void DriveRoots()
		{
			foreach (var r in Engine._roots.ToArray())
				foreach (var c in r._go.GetComponentsInChildren<Canvas>())
					if (c.isRootCanvas && c.transform is RectTransform rt)
					{
						rt.m_LocalPosition = rt._parent == null ? new Vector3(Screen.width / 2f, Screen.height / 2f) : rt._parent.InverseTransformPoint(new Vector3(Screen.width / 2f, Screen.height / 2f));
						rt.m_SizeDelta = new Vector2(Screen.width, Screen.height);
						rt.m_AnchorMin = rt.m_AnchorMax = rt.m_Pivot = new Vector2(0.5f, 0.5f);
						rt.m_LocalScale = Vector3.one;
						rt.m_LocalRotation = Quaternion.identity;
					}
		}

		void Awake()
		{
			if (!(transform is RectTransform)) Engine.ToRectTransform(gameObject);
		}
		void OnEnable() => DriveRoots();
	}

	public static class SortingLayer
	{
		/// <summary>
		/// Here any name gets an ID from its hash code, and IDToName gives the number as text,
		/// unlike Unity, where IDs and names are those of the sorting layers set up in the project.
		/// </summary>
		public static int NameToID(string name) => string.IsNullOrEmpty(name) || name == "Default" ? 0 : name.GetHashCode() & 0x7fffffff;
		public static string IDToName(int id) => id == 0 ? "Default" : id.ToString();
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		internal override void Describe(StringBuilder sb) { if (alpha < 1) sb.Append($" alpha={alpha:0.##}"); }
	}

	public class Renderer : Component
	{
		public int sortingOrder;
		public int sortingLayerID;
	}

	// Emits nothing; keeps the durations its modules report.
	public sealed class ParticleSystem : Component
	{
		[Serializable]
		public struct MainModule
		{
			internal ParticleSystem _ps;
			public float duration { get { return _ps.m_Duration; } set { _ps.m_Duration = value; } }
			public MinMaxCurve startLifetime { get { return _ps.m_StartLifetime; } set { _ps.m_StartLifetime = value; } }
		}

		[Serializable]
		public struct MinMaxCurve
		{
			public float constantMax;
			public MinMaxCurve(float constant) { constantMax = constant; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		[SerializeField] internal float m_Duration = 1;
		[SerializeField] internal bool m_Loop;
		[SerializeField] internal MinMaxCurve m_StartLifetime = 1;

		public MainModule main => new MainModule { _ps = this };
		public void Play(bool withChildren) { }
	}

	// Legacy Animation: plays nothing; keeps its clip.
	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool Play() => clip != null;
		public void Stop() { }
	}

	public sealed class AudioListener : Behaviour
	{
	}

	// Immediate-mode GUI: nothing is drawn; layout calls keep their contracts (BeginScrollView returns the position it is given).
	public sealed class GUILayoutOption { }

	public class GUIStyle
	{
	}

	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
	}

	// Editor scene-view drawing: nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Only Single is defined in this stub; Unity's LoadSceneMode also has Additive.
	/// </summary>
	public enum LoadSceneMode { Single }

	/// <summary>
	/// In this stub a Scene carries no data, unlike Unity's Scene, which exposes properties such as
	/// name, buildIndex and isLoaded.
	/// </summary>
	public struct Scene { }

	public static class SceneManager
	{
		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static void OnLoaded() => sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
	}
}
