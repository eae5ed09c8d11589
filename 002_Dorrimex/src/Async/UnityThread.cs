/*
 * Runs actions on the main thread in the next Update: SDK and network callbacks hand their work
 * to ExecuteUpdate from any thread. The runner object is made on first use and survives scene
 * loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorrimex.Async
{
    public class UnityThread : MonoBehaviour
    {
        private static UnityThread _ins;
        private static readonly List<Action> _updateQueue = new List<Action>();

        internal static UnityThread GetRunner()
        {
            if (_ins == null)
            {
                var go = new GameObject("UnityThread");
                go.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(go);
                _ins = go.AddComponent<UnityThread>();
            }
            return _ins;
        }

        public static void ExecuteUpdate(Action action)
        {
            lock (_updateQueue)
            {
                _updateQueue.Add(action);
            }
            GetRunner();
        }

        void Update()
        {
            // Actions queued while these run wait for the next frame.
            Action[] actions;
            lock (_updateQueue)
            {
                actions = _updateQueue.ToArray();
                _updateQueue.Clear();
            }
            foreach (var action in actions)
            {
                action();
            }
        }
    }
}
