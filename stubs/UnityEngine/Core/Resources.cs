/*
 * Stand-in for Unity's Resources. Folders: Resources.AddFolder(dir); the "Resources" folder beside the
 * program is always searched last. Load returns the same object for the same path and type, as Unity does.
 *   <path>.prefab  a GameObject asset (JSON, below); not alive (no Awake, not found by FindObjectOfType) until instantiated
 *   <path>.asset   a ScriptableObject: {"$type":"GameSetting", field: value, ...}; Awake/OnEnable run after its fields are set;
 *                  its UnityEngine.Object fields hold Resources paths ("Sprite/Candy1", "@" optional)
 *   <path>.txt .json .bytes .csv .xml  a TextAsset (exact bytes: CRLF kept)
 *   otherwise, for Sprite, Texture(2D), AudioClip, AnimationClip, Font, Material, AudioMixer, AudioMixerGroup: a blank placeholder
 *   named after the last part of the path (no file needed); the group "Audio/Mixer/BGM" belongs to the mixer "Audio/Mixer".
 *
 * The start scene is a prefab too: Engine.Start(path) makes each child of its root a scene root object (names kept);
 * pointer input needs an enabled EventSystem among them.
 * Prefab JSON, one object per GameObject (defaults omitted):
 *   "n": name   "a": 0 = inactive   "ch": [children]
 *   "r": [x,y,w,h] | [x,y] | "fill"   RectTransform anchoredPosition and sizeDelta; "fill" stretches over the parent.
 *        Every object has a RectTransform, centre anchors and pivot. A root Canvas is driven to cover the screen.
 *   "c": {"Type": {field: value, ...}, ...}   components in order; types by name ("UIGame", "Dorrimex.UI.UIPool", "Image");
 *        "Image#2" adds a second of a type. A Canvas's graphics get pointer events only with a GraphicRaycaster beside it.
 *   "p": "Prefab/Cell"   this object is a copy of that prefab; "n", "a", "r", "c" then override (fields merge into its components).
 * Values: a field by name, "m_"+Name (Unity's backing fields: "text", "sprite", "color", "value", "enabled", "onClick"), else a
 *   settable property. Numbers/strings/bools; enums by name or number; Vector2/3/4, Rect as arrays (a number gives all
 *   parts); Quaternion as euler [x,y,z]; Color as [r,g,b(,a)] 0..1 or "#RRGGBB(AA)"; [Serializable] classes as objects;
 *   arrays/Lists as arrays; AnimationCurve as [[time,value(,inTangent,outTangent)],...].
 *   UnityEngine.Object fields: "Panel/Close" = the object at that path below this prefab's root ("" = the root), as the field's
 *   type (GameObject, Transform or the component); "@Sprite/Candy1" = the Resources asset (a prefab gives its root GameObject,
 *   or the root's component of the field's type).
 *   UnityEvent fields: [["Panel","SetActive",false], ["","OnClickPlay"]] - target path (or "@asset"), a public method of the
 *   object or of one of its components, optional constant argument.
 * Example:
 *   {"n":"UIPause","r":"fill","c":{"Canvas":{"sortingOrder":10},"GraphicRaycaster":{},"UIGamePause":{"Title":"Panel/Title"}},
 *    "ch":[{"n":"Panel","r":[0,0,600,800],"c":{"Image":{"sprite":"@UI/Panel"}},"ch":[
 *      {"n":"Title","r":[0,300,500,80],"c":{"Text":{"text":"Pause","fontSize":40}}},
 *      {"n":"Close","r":[250,350,80,80],"c":{"Image":{},"Button":{"onClick":[["","Hide"]]}}}]}]}
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Newtonsoft.Json.Linq;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly List<string> _folders = new List<string>();
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> _byType = new Dictionary<string, Object>();
		static readonly string[] TextExt = { ".txt", ".json", ".bytes", ".csv", ".xml" };
		static readonly Type[] Placeholders = { typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(AnimationClip), typeof(Font), typeof(Material), typeof(AudioMixer), typeof(AudioMixerGroup) };

		/// <summary>Adds a folder to search (stand-in only).</summary>
		public static void AddFolder(string path)
		{
			path = Path.GetFullPath(path);
			if (!_folders.Contains(path)) _folders.Add(path);
			_byType.Clear();
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			if (_byType.TryGetValue(key, out var hit) && (hit is null || !hit._destroyed)) return hit;
			return _byType[key] = Find(path, type);
		}

		static Object Find(string path, Type type)
		{
			string file = FindFile(path, ".prefab");
			if (file != null && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
			{
				var go = (GameObject)Cached(path + "|prefab", () => PrefabLoader.Load(file));
				return type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
			}
			if ((file = FindFile(path, ".asset")) != null)
			{
				var so = Cached(path + "|asset", () => PrefabLoader.LoadAsset(file, type));
				return type.IsInstanceOfType(so) ? so : null;
			}
			foreach (var ext in TextExt)
				if ((file = FindFile(path, ext)) != null && type.IsAssignableFrom(typeof(TextAsset)))
					return Cached(path + "|text", () => new TextAsset { _bytes = File.ReadAllBytes(file), _name = Path.GetFileName(path) });
			if (Array.IndexOf(Placeholders, type) < 0) return null;
			return Cached(path + "|" + type.Name, () =>
			{
				var o = (Object)Activator.CreateInstance(type, true);
				o._name = Path.GetFileName(path);
				if (o is AudioMixerGroup g) g.audioMixer = Load<AudioMixer>(Path.GetDirectoryName(path)?.Replace('\\', '/') ?? "");
				return o;
			});
		}

		static Object Cached(string key, Func<Object> make)
		{
			if (_cache.TryGetValue(key, out var o) && !o._destroyed) return o;
			return _cache[key] = make();
		}

		static string FindFile(string path, string ext)
		{
			foreach (var dir in Folders())
			{
				string f = Path.Combine(dir, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		static IEnumerable<string> Folders()
		{
			foreach (var f in _folders) yield return f;
			yield return Path.Combine(AppContext.BaseDirectory, "Resources");
		}
	}

	internal static class PrefabLoader
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		static bool _loadedAll;

		class Ctx
		{
			public GameObject Root;
			public bool AssetRefs;
			public readonly List<(object target, JObject fields)> Pending = new List<(object, JObject)>();
		}

		internal static GameObject Load(string file)
		{
			var ctx = new Ctx();
			try
			{
				ctx.Root = Build((JObject)JToken.Parse(File.ReadAllText(file)), null, ctx);
				foreach (var (target, fields) in ctx.Pending) SetFields(target, fields, ctx);
			}
			catch (Exception e) { throw new InvalidDataException("Prefab " + file + ": " + e.Message, e); }
			return ctx.Root;
		}

		internal static Object LoadAsset(string file, Type requested)
		{
			var json = (JObject)JToken.Parse(File.ReadAllText(file));
			var type = json["$type"] != null ? FindType((string)json["$type"]) : requested;
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so._name = Path.GetFileNameWithoutExtension(file);
			json.Remove("$type");
			try { SetFields(so, json, new Ctx { AssetRefs = true }); }
			catch (Exception e) { throw new InvalidDataException("Asset " + file + ": " + e.Message, e); }
			FillNulls(so, 0);
			Engine.AwakeAsset(so);
			return so;
		}

		static GameObject Build(JObject o, Transform parent, Ctx ctx)
		{
			GameObject go;
			if (o["p"] != null)
			{
				var src = Resources.Load<GameObject>((string)o["p"]);
				if (src == null) throw new InvalidDataException("no prefab " + o["p"]);
				go = Clone.Copy(src, out _);
			}
			else
			{
				go = new GameObject("GameObject", true);
				Engine.ToRectTransform(go);
			}
			if (o["n"] != null) go._name = (string)o["n"];
			if (o["a"] != null) go._activeSelf = o["a"].Type == JTokenType.Boolean ? (bool)o["a"] : (int)o["a"] != 0;
			if (parent != null) { go._transform._parent = parent; parent._children.Add(go._transform); }
			if (o["r"] != null && go._transform is RectTransform rt)
			{
				if (o["r"].Type == JTokenType.String)
				{
					rt.m_AnchorMin = Vector2.zero; rt.m_AnchorMax = Vector2.one; rt.m_SizeDelta = Vector2.zero; rt.anchoredPosition = Vector2.zero;
				}
				else
				{
					var r = (JArray)o["r"];
					rt.anchoredPosition = new Vector2((float)r[0], (float)r[1]);
					if (r.Count >= 4) rt.m_SizeDelta = new Vector2((float)r[2], (float)r[3]);
				}
			}
			if (o["c"] is JObject comps)
				foreach (var p in comps.Properties())
				{
					string name = p.Name.Split('#')[0];
					var type = FindType(name);
					if (!typeof(Component).IsAssignableFrom(type)) throw new InvalidDataException(name + " is not a component");
					Component c = typeof(Transform).IsAssignableFrom(type) ? go._transform : p.Name.Contains("#") ? null : go.GetComponent(type);
					if (c == null || c.GetType() != type && !typeof(Transform).IsAssignableFrom(type)) c = go.AddInternal(type);
					foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
						if (req.m_Type0 != null && !typeof(Transform).IsAssignableFrom(req.m_Type0) && go.GetComponent(req.m_Type0) == null) go.AddInternal(req.m_Type0);
					if (p.Value is JObject f && f.Count > 0) ctx.Pending.Add((c, f));
					FillNulls(c, 0);
				}
			if (o["ch"] is JArray children)
				foreach (JObject ch in children) Build(ch, go._transform, ctx);
			return go;
		}

		static void SetFields(object target, JObject fields, Ctx ctx)
		{
			var type = target.GetType();
			foreach (var p in fields.Properties())
			{
				var f = FindField(type, p.Name) ?? FindField(type, "m_" + char.ToUpperInvariant(p.Name[0]) + p.Name.Substring(1));
				if (f != null) { f.SetValue(target, Value(p.Value, f.FieldType, ctx, f.GetValue(target))); continue; }
				var prop = type.GetProperty(p.Name, Flags);
				if (prop == null || !prop.CanWrite) throw new InvalidDataException(type.Name + " has no field " + p.Name);
				prop.SetValue(target, Value(p.Value, prop.PropertyType, ctx, prop.CanRead ? prop.GetValue(target) : null));
			}
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				var f = t.GetField(name, Flags | BindingFlags.DeclaredOnly);
				if (f != null && !f.IsStatic) return f;
			}
			return null;
		}

		static float F(JToken t) => (float)t;

		static object Value(JToken v, Type type, Ctx ctx, object current)
		{
			if (v == null || v.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string)) return (string)v;
			if (type.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(type, (string)v, true) : Enum.ToObject(type, (long)v);
			if (type == typeof(bool)) return v.Type == JTokenType.Boolean ? (bool)v : (int)v != 0;
			if (type.IsPrimitive) return Convert.ChangeType(((JValue)v).Value, type, CultureInfo.InvariantCulture);
			var arr = v as JArray;
			if (type == typeof(Vector2)) return arr == null ? new Vector2(F(v), F(v)) : new Vector2(F(arr[0]), F(arr[1]));
			if (type == typeof(Vector3)) return arr == null ? new Vector3(F(v), F(v), F(v)) : new Vector3(F(arr[0]), F(arr[1]), arr.Count > 2 ? F(arr[2]) : 0);
			if (type == typeof(Vector4)) return arr == null ? new Vector4(F(v), F(v), F(v), F(v)) : new Vector4(F(arr[0]), F(arr[1]), F(arr[2]), F(arr[3]));
			if (type == typeof(Vector2Int)) return new Vector2Int((int)arr[0], (int)arr[1]);
			if (type == typeof(Rect)) return new Rect(F(arr[0]), F(arr[1]), F(arr[2]), F(arr[3]));
			if (type == typeof(Quaternion)) return arr.Count == 4 ? new Quaternion(F(arr[0]), F(arr[1]), F(arr[2]), F(arr[3])) : Quaternion.Euler(F(arr[0]), F(arr[1]), F(arr[2]));
			if (type == typeof(Color) || type == typeof(Color32))
			{
				Color c;
				if (arr != null) c = new Color(F(arr[0]), F(arr[1]), F(arr[2]), arr.Count > 3 ? F(arr[3]) : 1);
				else
				{
					string h = ((string)v).TrimStart('#');
					Func<int, float> b = i => int.Parse(h.Substring(i, 2), NumberStyles.HexNumber) / 255f;
					c = new Color(b(0), b(2), b(4), h.Length >= 8 ? b(6) : 1);
				}
				return type == typeof(Color) ? (object)c : (Color32)c;
			}
			if (type == typeof(Keyframe)) return new Keyframe(F(arr[0]), F(arr[1]), arr.Count > 2 ? F(arr[2]) : 0, arr.Count > 3 ? F(arr[3]) : 0);
			if (type == typeof(AnimationCurve) && arr != null) return new AnimationCurve((Keyframe[])Value(arr, typeof(Keyframe[]), ctx, null));
			if (typeof(Object).IsAssignableFrom(type)) return Reference((string)v, type, ctx);
			if (typeof(UnityEventBase).IsAssignableFrom(type))
			{
				var ev = (UnityEventBase)(current ?? Activator.CreateInstance(type, true));
				foreach (JArray l in arr)
				{
					var target = Reference((string)l[0], typeof(Object), ctx);
					string method = (string)l[1];
					if (target is GameObject g && !HasMethod(g, method))
						foreach (var c in g._components) if (HasMethod(c, method)) { target = c; break; }
					ev.AddPersistentListener(target, method, l.Count > 2 ? ((JValue)l[2]).Value : null, l.Count > 2);
				}
				return ev;
			}
			if (type.IsArray)
			{
				var et = type.GetElementType();
				var a = Array.CreateInstance(et, arr.Count);
				for (int i = 0; i < arr.Count; i++) a.SetValue(Value(arr[i], et, ctx, null), i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = type.GetGenericArguments()[0];
				var l = (IList)Activator.CreateInstance(type);
				foreach (var e in arr) l.Add(Value(e, et, ctx, null));
				return l;
			}
			var obj = current ?? Activator.CreateInstance(type, true);
			SetFields(obj, (JObject)v, ctx);
			if (!type.IsValueType) FillNulls(obj, 1);
			return obj;
		}

		static bool HasMethod(object o, string name) => o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy) != null
			|| Array.Exists(o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public), m => m.Name == name);

		// "Path/In/Prefab" or "@Resources/Path"; the object is given as the wanted type.
		static Object Reference(string s, Type type, Ctx ctx)
		{
			if (s == null) return null;
			if (s.StartsWith("@") || ctx.AssetRefs)
			{
				string path = s.TrimStart('@');
				var o = Resources.Load(path, type);
				if (o == null && type == typeof(Object)) o = Resources.Load(path, typeof(GameObject)) ?? Resources.Load(path, typeof(ScriptableObject));
				if (o == null) throw new InvalidDataException("no asset " + path + " of type " + type.Name);
				return o;
			}
			var t = s == "" || s == "." ? ctx.Root.transform : ctx.Root.transform.Find(s);
			if (t == null) throw new InvalidDataException("no object at path " + s);
			if (type.IsAssignableFrom(typeof(GameObject))) return t.gameObject;
			var c = t.gameObject.GetComponent(type);
			if (c == null) throw new InvalidDataException(s + " has no " + type.Name);
			return c;
		}

		// Unity's deserializer leaves no serializable class, array or List field null.
		internal static void FillNulls(object o, int depth)
		{
			if (depth > 7) return;
			foreach (var f in Clone.SerializedFields(o.GetType()))
			{
				if (f.GetValue(o) != null) continue;
				var t = f.FieldType;
				if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
				else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					var v = Activator.CreateInstance(t, true);
					f.SetValue(o, v);
					if (!(v is IList)) FillNulls(v, depth + 1);
				}
			}
		}

		internal static Type FindType(string name)
		{
			if (_types.TryGetValue(name, out var t)) return t;
			t = Search(name);
			if (t == null && !_loadedAll)
			{
				_loadedAll = true;
				LoadAppAssemblies();
				t = Search(name);
			}
			if (t == null) throw new InvalidDataException("no type " + name);
			return _types[name] = t;
		}

		static Type Search(string name)
		{
			Type best = null;
			foreach (var asm in Assemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
				foreach (var t in types)
				{
					if (t.FullName != name && (t.Name != name || t.IsNested)) continue;
					if (t.FullName == name) return t;
					if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract) continue;
					if (best == null || best.Namespace != null && t.Namespace == null) best = t;
				}
			}
			return best;
		}

		// The assemblies of this stand-in's load context (tests run each boot in its own).
		static IEnumerable<Assembly> Assemblies()
		{
			var ctx = AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly) ?? AssemblyLoadContext.Default;
			return ctx.Assemblies;
		}

		static void LoadAppAssemblies()
		{
			var ctx = AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly) ?? AssemblyLoadContext.Default;
			foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				string n = Path.GetFileNameWithoutExtension(dll);
				if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n.StartsWith("Newtonsoft")) continue;
				try { ctx.LoadFromAssemblyName(new AssemblyName(n)); } catch (Exception) { }
			}
		}
	}
}
