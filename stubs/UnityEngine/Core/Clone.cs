// Stand-in for Unity's serializer as Instantiate uses it: copies the serialized fields of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Clone
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		// Unity's rules: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (_fields.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Flags))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!IsSerializable(f.FieldType)) continue;
					list.Add(f);
				}
			return _fields[type] = list.ToArray();
		}

		internal static bool IsSerializable(Type t)
		{
			// Nested collections such as int[][] or List<int[]> count as serializable here,
			// because the element type is checked the same way again; Unity's serializer skips
			// fields that hold an array or List of arrays or Lists.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer || t == typeof(object)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return t.IsValueType && !t.IsGenericType;
			return (t.Attributes & TypeAttributes.Serializable) != 0 || t.IsValueType && t.Namespace == "UnityEngine";
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original is null || original._destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				CopyFields(so, copy, null);
				copy._name = so._name + "(Clone)";
				Engine.AwakeAsset(copy);
				return copy;
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, null);
				copy._name = original._name + "(Clone)";
				return copy;
			}
			var root = Copy(source, out var map);
			root._name = source._name + "(Clone)";
			Enliven(root, parent, worldPositionStays);
			Engine.SyncTree(root);
			return original is GameObject ? root : map[original];
		}

		// A dead copy of a hierarchy (not in the scene, no messages), with references inside it remapped.
		internal static GameObject Copy(GameObject source, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			var root = CopyTree(source, null, map, pairs);
			foreach (var (s, d) in pairs) CopyFields(s, d, map);
			return root;
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var d = new GameObject(s._name, true) { _activeSelf = s._activeSelf };
			d.hideFlags = s.hideFlags;
			map[s] = d;
			foreach (var c in s._components)
			{
				if (c._destroyed) continue;
				Component dc;
				if (c is Transform)
				{
					if (c is RectTransform) Engine.ToRectTransform(d);
					dc = d._transform;
				}
				else dc = d.AddInternal(c.GetType());
				map[c] = dc;
				pairs.Add((c, dc));
			}
			if (parent != null) { d._transform._parent = parent; parent._children.Add(d._transform); }
			foreach (var ch in s._transform._children) CopyTree(ch._go, d._transform, map, pairs);
			return d;
		}

		// Puts a dead copy into the scene under parent (no messages yet).
		internal static void Enliven(GameObject root, Transform parent, bool worldPositionStays)
		{
			var list = new List<GameObject>();
			Engine.Subtree(root._transform, list);
			foreach (var g in list) g._asset = false;
			Engine.Register(root);
			if (parent != null) root._transform.Move(parent, worldPositionStays);
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (var f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
		}

		static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
			if (v.GetType().IsValueType || v is string) return v;
			if (v is Array a)
			{
				var et = type.GetElementType();
				var na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map, depth), i);
				return na;
			}
			if (v is IList l && type.IsGenericType)
			{
				var et = type.GetGenericArguments()[0];
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var e in l) nl.Add(CopyValue(e, et, map, depth));
				return nl;
			}
			if (depth > 10) return null;
			if (v is UnityEventBase ev) return ev.CopyPersistent(map);
			var n = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}
}
