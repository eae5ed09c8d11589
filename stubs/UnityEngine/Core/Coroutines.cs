// Stand-in for Unity's coroutine scheduler and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal Coroutine _child, _waiter;
		internal object _wait;
		internal double _until;
		internal int _frame;
		internal bool _atEnd, _done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime { get; set; }
		float _until = -1;
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (_until < 0) _until = Time.realtimeSinceStartup + waitTime;
				// The wait ends once real time is within 1e-5 s of the deadline. Unity's own check
				// ends it only when real time reaches the deadline.
				if (Time.realtimeSinceStartup < _until - 1e-5f) return true;
				_until = -1;
				return false;
			}
		}
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> _all = new List<Coroutine>();
		static bool _inEndOfFrame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { _owner = owner, _routine = routine };
			_all.Add(co);
			Step(co);
			return co;
		}

		// Runs the routine to its next yield and notes what it waits for.
		static void Step(Coroutine co)
		{
			while (true)
			{
				bool more;
				try { more = co._routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co._done) return;
				if (!more)
				{
					// The one waiting for it goes on at once, as in Unity.
					Finish(co);
					var w = co._waiter;
					if (w != null && !w._done && w._wait == co) { w._child = null; Step(w); }
					return;
				}
				object cur = co._routine.Current;
				co._wait = cur;
				co._frame = Time.frameCount;
				co._atEnd = _inEndOfFrame;
				switch (cur)
				{
					case WaitForSeconds w: co._until = Time._time + w._seconds; return;
					case Coroutine c: if (c._done) continue; c._waiter = co; return;
					case IEnumerator e when !(e is CustomYieldInstruction):
						var child = Start(co._owner, e);
						if (child == null || child._done) continue;
						co._child = child;
						co._wait = child;
						child._waiter = co;
						return;
					default: return;
				}
			}
		}

		static void Finish(Coroutine co)
		{
			co._done = true;
			co._wait = null;
			_all.Remove(co);
		}

		// endOfFrame: resumes the WaitForEndOfFrame ones; else everything else that is ready.
		internal static void Run(bool endOfFrame)
		{
			_inEndOfFrame = endOfFrame;
			try { RunAll(endOfFrame); }
			finally { _inEndOfFrame = false; }
		}

		// Nothing resumes in the frame it yielded in, except WaitForEndOfFrame yielded before the frame's end.
		static void RunAll(bool endOfFrame)
		{
			foreach (var co in _all.ToArray())
			{
				if (co._done) continue;
				if (co._owner._destroyed) { Finish(co); continue; }
				bool ready, later = co._frame < Time.frameCount;
				switch (co._wait)
				{
					case WaitForEndOfFrame _: ready = endOfFrame && (later || !co._atEnd); break;
					case WaitForSeconds _: ready = !endOfFrame && Time._time >= co._until - 1e-6; break;
					case Coroutine c: ready = !endOfFrame && c._done; break;
					case CustomYieldInstruction y: ready = !endOfFrame && !y.keepWaiting; break;
					default: ready = !endOfFrame; break;
				}
				ready &= later || co._wait is WaitForEndOfFrame;
				if (ready) { co._child = null; Step(co); }
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var co in _all.ToArray()) if (co._owner == owner && co._routine == routine) Kill(co);
		}
		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine._owner == owner) Kill(routine);
		}
		internal static void StopAll(MonoBehaviour owner)
		{
			if (_all.Count == 0) return;
			foreach (var co in _all.ToArray()) if (ReferenceEquals(co._owner, owner)) Finish(co);
		}
		static void Kill(Coroutine co)
		{
			if (co._child != null) Kill(co._child);
			Finish(co);
		}
	}
}
