// Stand-in for Unity's message dispatch: MonoBehaviour messages found by reflection, non-public ones included.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived method of that name (engine messages take no parameters; SendMessage's may take one);
		// a private one of a base class counts too.
		internal static MethodInfo Find(Type type, string name, int maxParams = 0)
		{
			if (_cache.TryGetValue((type, name, maxParams), out var m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				foreach (var mi in t.GetMethods(Flags))
					if (mi.Name == name && mi.GetParameters().Length <= maxParams && !mi.IsGenericMethodDefinition && (m == null || mi.GetParameters().Length == 0)) m = mi;
				if (m != null) break;
			}
			return _cache[(type, name, maxParams)] = m;
		}

		internal static object Call(Object o, string name)
		{
			var m = Find(o.GetType(), name);
			return m == null ? null : Invoke(m, o, null);
		}

		internal static bool Send(Object o, string name, object arg)
		{
			var m = Find(o.GetType(), name, 1);
			if (m == null) return false;
			var ps = m.GetParameters();
			Invoke(m, o, ps.Length == 0 ? null : new[] { arg });
			return true;
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
	}
}
