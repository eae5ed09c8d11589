// Stand-in for UnityEngine.Events: UnityEvent with runtime and persistent (prefab-wired) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// A listener wired in the editor: a target object, a method name and an optional constant argument.
	[Serializable]
	public sealed class PersistentListener
	{
		public Object target;
		public string method;
		public object argument;
		public bool hasArgument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<PersistentListener> _persistent = new List<PersistentListener>();
		protected readonly List<Delegate> _calls = new List<Delegate>();

		public void RemoveAllListeners() => _calls.Clear();

		/// <summary>Adds an editor-style listener (stand-in only; the prefab loader uses it).</summary>
		public void AddPersistentListener(Object target, string method, object argument, bool hasArgument)
			=> _persistent.Add(new PersistentListener { target = target, method = method, argument = argument, hasArgument = hasArgument });

		internal UnityEventBase CopyPersistent(Dictionary<Object, Object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (var p in _persistent)
				copy._persistent.Add(new PersistentListener { target = p.target != null && map != null && map.TryGetValue(p.target, out var m) ? m : p.target, method = p.method, argument = p.argument, hasArgument = p.hasArgument });
			return copy;
		}

		protected void InvokeAll(object[] args)
		{
			foreach (var p in _persistent.ToArray())
			{
				if (p.target == null) continue;
				var m = Find(p.target, p.method, p.hasArgument ? 1 : args.Length);
				if (m == null) { Debug.LogError("Missing method " + p.method + " on " + p.target.name); continue; }
				object[] a = m.GetParameters().Length == 0 ? null : p.hasArgument ? new[] { Convert(p.argument, m.GetParameters()[0].ParameterType) } : args;
				Messages.Invoke(m, p.target, a);
			}
		}

		static object Convert(object v, Type t)
		{
			if (v == null || t.IsInstanceOfType(v)) return v;
			return t.IsEnum ? Enum.ToObject(t, v) : System.Convert.ChangeType(v, t);
		}

		/// <summary>
		/// Here a method is picked by name and parameter count only: the public instance method
		/// with the most parameters that still fit. Unity instead binds each persistent listener to
		/// the exact method signature chosen in the editor.
		/// </summary>
		static MethodInfo Find(Object target, string name, int args)
		{
			MethodInfo best = null;
			foreach (var m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
				if (m.Name == name && m.GetParameters().Length <= args && (best == null || m.GetParameters().Length > best.GetParameters().Length)) best = m;
			return best;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => _calls.Add(call);
		public void Invoke() { InvokeAll(new object[0]); foreach (UnityAction d in _calls.ToArray()) d(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => _calls.Add(call);
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); foreach (UnityAction<T0> d in _calls.ToArray()) d(arg0); }
	}
}
