/*
 * Keeps copies of prefabs for reuse. Spawn hands out an idle copy of the prefab when there is one
 * and instantiates a new one otherwise; the optional callback runs only for new copies. Despawn
 * deactivates a copy, puts it back under Parent and keeps it for the next Spawn. MaxCount caps
 * the idle copies kept per prefab (-1: no cap), and with AutoDestroy an idle copy is destroyed
 * once it has waited DestroyDelay seconds unused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dorrimex.Pool
{
    public class Pool
    {
        public Pool(Transform parent, int maxCount, bool autoDestroy, float destroyDelay)
        {
            Parent = parent;
            MaxCount = maxCount;
            AutoDestroy = autoDestroy;
            DestroyDelay = destroyDelay;
        }

        public Transform Parent { get; set; }
        public int MaxCount { get; private set; }
        public bool AutoDestroy { get; private set; }
        public float DestroyDelay { get; private set; }

        private readonly Dictionary<GameObject, List<GameObject>> _idle = new Dictionary<GameObject, List<GameObject>>();
        /// <summary>
        /// Every copy this pool made, spawned or idle, with the prefab it came from.
        /// </summary>
        private readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();
        private readonly Dictionary<GameObject, float> _despawnTime = new Dictionary<GameObject, float>();

        public GameObject Spawn(GameObject prefab, Action<GameObject> onCreate = null)
        {
            return Spawn(prefab, Parent, onCreate);
        }

        public GameObject Spawn(GameObject prefab, Transform parent, Action<GameObject> onCreate = null)
        {
            List<GameObject> idle = GetIdle(prefab);
            DestroyExpired(idle);
            GameObject go;
            if (idle.Count > 0)
            {
                go = idle[idle.Count - 1];
                idle.RemoveAt(idle.Count - 1);
                _despawnTime.Remove(go);
                go.transform.SetParent(parent, false);
            }
            else
            {
                go = Create(prefab, parent, onCreate);
            }
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Deactivates a copy and keeps it for reuse; with resetParent it also goes back under
        /// Parent. Null, a copy that is already idle, and objects this pool did not make are
        /// left alone.
        /// </summary>
        public void Despawn(GameObject go, bool resetParent = true)
        {
            GameObject prefab;
            if (go == null || !_prefabOf.TryGetValue(go, out prefab))
            {
                return;
            }
            List<GameObject> idle = GetIdle(prefab);
            if (idle.Contains(go))
            {
                return;
            }
            go.SetActive(false);
            if (resetParent && Parent != null)
            {
                go.transform.SetParent(Parent, false);
            }
            if (MaxCount >= 0 && idle.Count >= MaxCount)
            {
                _prefabOf.Remove(go);
                UnityEngine.Object.Destroy(go);
                return;
            }
            idle.Add(go);
            _despawnTime[go] = Time.time;
        }

        public void DespawnAll()
        {
            foreach (var go in new List<GameObject>(_prefabOf.Keys))
            {
                if (go == null)
                {
                    _prefabOf.Remove(go);
                    continue;
                }
                Despawn(go);
            }
        }

        public bool Contains(GameObject go)
        {
            return go != null && _prefabOf.ContainsKey(go);
        }

        /// <summary>
        /// Makes new idle copies until count of them are ready.
        /// </summary>
        public void PreLoad(GameObject prefab, int count, Transform parent = null, Action<GameObject> onCreate = null)
        {
            List<GameObject> idle = GetIdle(prefab);
            while (idle.Count < count)
            {
                PreLoadOne(prefab, idle, parent, onCreate);
            }
        }

        /// <summary>
        /// As PreLoad, making countPerFrame copies a frame.
        /// </summary>
        public IEnumerator PreLoadAsync(GameObject prefab, int count, Transform parent = null, int countPerFrame = 10)
        {
            List<GameObject> idle = GetIdle(prefab);
            while (idle.Count < count)
            {
                for (int i = 0; i < countPerFrame && idle.Count < count; i++)
                {
                    PreLoadOne(prefab, idle, parent, null);
                }
                yield return null;
            }
        }

        private void PreLoadOne(GameObject prefab, List<GameObject> idle, Transform parent, Action<GameObject> onCreate)
        {
            GameObject go = Create(prefab, parent ?? Parent, onCreate);
            go.SetActive(false);
            idle.Add(go);
            _despawnTime[go] = Time.time;
        }

        private GameObject Create(GameObject prefab, Transform parent, Action<GameObject> onCreate)
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab, parent, false);
            _prefabOf[go] = prefab;
            if (onCreate != null)
            {
                onCreate(go);
            }
            return go;
        }

        private List<GameObject> GetIdle(GameObject prefab)
        {
            List<GameObject> idle;
            if (!_idle.TryGetValue(prefab, out idle))
            {
                idle = new List<GameObject>();
                _idle.Add(prefab, idle);
            }
            // Copies destroyed from outside (e.g. with their parent) are dropped.
            idle.RemoveAll(go => go == null);
            return idle;
        }

        private void DestroyExpired(List<GameObject> idle)
        {
            if (!AutoDestroy)
            {
                return;
            }
            for (int i = idle.Count - 1; i >= 0; i--)
            {
                GameObject go = idle[i];
                if (Time.time - _despawnTime[go] >= DestroyDelay)
                {
                    idle.RemoveAt(i);
                    _despawnTime.Remove(go);
                    _prefabOf.Remove(go);
                    UnityEngine.Object.Destroy(go);
                }
            }
        }
    }
}
