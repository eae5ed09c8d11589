/*
 * Reuses instances of reference types that have public parameterless constructors instead of
 * allocating new ones. The static Spawn and Despawn find or add one ObjectPoolList<T> per exact
 * type in PoolDic and hand the call to it. Each pool keeps a spawned list of instances in use and
 * a despawned list of returned ones. Spawn moves an instance from despawned to spawned, or builds
 * a new one, and Despawn moves it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dorrimex.Util;

public static class ObjectPool
{
    /// <summary>
    /// This empty non-generic base lets PoolDic hold pools of different T in one dictionary.
    /// </summary>
    public class ObjectPoolList
    {
    }

    public class ObjectPoolList<T> : ObjectPoolList where T : class, new()
    {
        public int SpawnInsCount
        {
            get { return _spawnList.Count; }
        }

        public int DespawnInsCount
        {
            get { return _despawnList.Count; }
        }

        public int AllCount
        {
            get { return _spawnList.Count + _despawnList.Count; }
        }

        /// <summary>
        /// This returns the live spawned list, so despawning while enumerating it changes the list
        /// under the enumerator.
        /// </summary>
        public IEnumerable<T> Values
        {
            get { return _spawnList; }
        }

        private readonly List<T> _spawnList = new List<T>(128);
        private readonly List<T> _despawnList = new List<T>(128);

        public T Spawn()
        {
            // 使用使用过的实例
            T result;
            if (_despawnList.Count > 0)
            {
                // Returned instances are reused from index 0, oldest first; a null entry is
                // dropped and a new T is built instead.
                result = _despawnList.GetAndRemove(0);
                if (result != null)
                {
                    _spawnList.Add(result);

                    return result;
                }
            }

            result = new T();
            _spawnList.Add(result);

            return result;
        }

        public void Despawn(T ins, bool destroy = false)
        {
            if (ins == null)
            {
                throw new Exception("Instance target is null");
            }

            // Only instances in the spawned list are accepted, so despawning the same instance
            // twice throws on the second call.
            var removeResult = _spawnList.Remove(ins);
            if (removeResult == false)
            {
                throw new Exception("Instance not in this pool.");
            }

            // With destroy true the instance leaves the pool and is not kept for reuse.
            if (destroy == false)
            {
                _despawnList.Add(ins);
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {

            _spawnList.Clear();
            _despawnList.Clear();

        }
    }

    public static Dictionary<Type, ObjectPoolList> PoolDic = new Dictionary<Type, ObjectPoolList>();

    public static T Spawn<T>() where T : class, new()
    {
        // Pools are keyed by typeof(T), so Spawn<Base> and Spawn<Derived> fill separate pools.
        var pool = PoolDic.GetOrAdd(typeof (T), new ObjectPoolList<T>()) as ObjectPoolList<T>;
        return pool.Spawn();
    }

    public static void Despawn<T>(T ins) where T : class, new()
    {
        var pool = PoolDic.GetOrAdd(typeof (T), new ObjectPoolList<T>()) as ObjectPoolList<T>;
        pool.Despawn(ins);
    }
}
