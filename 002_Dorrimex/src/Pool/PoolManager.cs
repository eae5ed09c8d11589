/*
 * Holds the shared pools by name. Reading a name that no one created makes a pool with no idle
 * cap and no auto destroy, so boards can share a pool without caring which of them comes first.
 * Pools made here have no Parent until their owner sets one.
 */
using System.Collections.Generic;

namespace Dorrimex.Pool
{
    public class PoolManager
    {
        private static PoolManager _ins;

        public static PoolManager Ins
        {
            get { return _ins ?? (_ins = new PoolManager()); }
        }

        private readonly Dictionary<string, Pool> _pools = new Dictionary<string, Pool>();

        public Pool this[string name]
        {
            get
            {
                Pool pool;
                return _pools.TryGetValue(name, out pool) ? pool : CreatePool(name, -1, false, 0);
            }
        }

        /// <summary>
        /// Replaces any pool of the same name.
        /// </summary>
        public Pool CreatePool(string name, int maxCount, bool autoDestroy, float destroyDelay)
        {
            var pool = new Pool(null, maxCount, autoDestroy, destroyDelay);
            _pools[name] = pool;
            return pool;
        }
    }
}
