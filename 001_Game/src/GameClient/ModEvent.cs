/*
 * Event bus singleton with three static listener tables: global game listeners, system listeners
 * and per-target listeners. Send without a target calls, in order, the system listeners for the
 * event, the system AllEvent listeners, the game listeners for the event and the game AllEvent
 * listeners. Send with a target calls only that target's listeners for the event, then its
 * AllEvent listeners. Because the tables are static, every instance shares them, and every call
 * goes through InvokeListener, which skips missing or null entries.
 */
using System;
using System.Collections.Generic;
using Dorrimex.Common;
using Dorrimex.Util;
using GameClient;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient
{
	public class ModEvent : MonoSingleton<ModEvent>
	{
		private readonly static Dictionary<EventEnum, Action<EventEnum, object[]>> EventListeners = new Dictionary<EventEnum , Action<EventEnum , object[]>>();
		private readonly static Dictionary<EventEnum, Action<EventEnum, object[]>> SystemListeners = new Dictionary<EventEnum, Action<EventEnum, object[]>>();
		/// <summary>
		/// Keyed by target object; an entry stays until RemoveAllObjectListener runs, even after
		/// all its delegates are removed.
		/// </summary>
		private readonly static Dictionary<object, Dictionary<EventEnum, Action<EventEnum, object[]>>> ObjectListeners = new Dictionary< object, Dictionary< EventEnum, Action<EventEnum, object[]> > >();

		// target
		public void BindListener(object target, EventEnum eventEnum, Action<EventEnum, object[]> listener)
		{
			Dictionary< EventEnum, Action< EventEnum, object[] > > dic;
			if (!ObjectListeners.ContainsKey(target))
			{
				dic = new Dictionary<EventEnum, Action<EventEnum, object[]>>();
				ObjectListeners.Add(target, dic);
			}
			else
			{
				dic = ObjectListeners[target];
			}

			if (!dic.ContainsKey(eventEnum))
			{
				dic.Add(eventEnum, listener);
			}
			else
			{
				// Adding the same delegate twice combines it twice, so it runs twice per Send;
				// each removal takes off one copy.
				dic[eventEnum] += listener;
			}
		}
		public void UnbindListener(object target, EventEnum eventEnum, Action<EventEnum, object[]> listener)
		{
			if (!ObjectListeners.ContainsKey(target)) return;

			var dic = ObjectListeners[target];

			if (dic.ContainsKey(eventEnum))
			{
				// Removing the last delegate leaves a null entry, which InvokeListener skips.
				dic[eventEnum] -= listener;
			}
		}
		public void RemoveAllObjectListener()
		{
			ObjectListeners.Clear();
		}

		// common
		public void AddListener(EventEnum eventEnum, Action<EventEnum, object[]> listener)
		{
			if (!EventListeners.ContainsKey(eventEnum))
			{
				// Seeded with an empty delegate so the entry never becomes null after removals.
				EventListeners.Add(eventEnum, (e, o) => { });
			}
			EventListeners[eventEnum] += listener;
		}
		public void RemoveListener(EventEnum eventEnum, Action<EventEnum, object[]> listener)
		{
			if (EventListeners.ContainsKey(eventEnum))
			{
				EventListeners[eventEnum] -= listener;
			}
		}
		public void RemoveAllListener()
		{
			// Clears only the game listeners; the system and per-target tables are kept.
			EventListeners.Clear();
		}

		// sys
		public void AddSystemListener(EventEnum eventEnum, Action<EventEnum, object[]> listener)
		{
			// Unlike AddListener, there is no empty seed, so removing the last system listener
			// leaves a null value.
			if (!SystemListeners.ContainsKey(eventEnum))
			{
				SystemListeners.Add(eventEnum, listener);
			}
			else
			{
				SystemListeners[eventEnum] += listener;
			}
		}
		public void RemoveSystemListener(EventEnum eventEnum, Action<EventEnum, object[]> listener)
		{
			if (SystemListeners.ContainsKey(eventEnum))
			{
				SystemListeners[eventEnum] -= listener;
			}
		}

		// Send All
		public void Send(EventEnum eventEnum, params object[] args)
		{
			// An event of None never reaches any listener.
			if (eventEnum == EventEnum.None) return;

			// Sys Event
			InvokeListener(SystemListeners, eventEnum, eventEnum, args);
			InvokeListener(SystemListeners, EventEnum.AllEvent, eventEnum, args);

			// Game Event
			InvokeListener(EventListeners, eventEnum, eventEnum, args);
			InvokeListener(EventListeners, EventEnum.AllEvent, eventEnum, args);
		}

		// Send In Target
		public void Send(object target, EventEnum eventEnum, params object[] args)
		{
			if (eventEnum == EventEnum.None) return;

			if (!ObjectListeners.ContainsKey(target)) return;

			var dic = ObjectListeners[target];

			InvokeListener(dic, eventEnum, eventEnum, args);
			InvokeListener(dic, EventEnum.AllEvent, eventEnum, args);
		}

		private void InvokeListener(Dictionary<EventEnum, Action<EventEnum, object[]>> dic, EventEnum listenerEnum, EventEnum eventEnum, object[] args)
		{
			Action<EventEnum, object[]> act;
			if(!dic.TryGetValue(listenerEnum, out act) || act == null) return;

			// The listener call goes through Error.Run rather than being invoked directly.
			Error.Run( () => { act(eventEnum, args); } , null );
		}
	}
}
