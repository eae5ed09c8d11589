/*
 * A dictionary keyed by a pair of keys. Get gives default(TValue) for a pair that was never set.
 */
using System.Collections.Generic;

namespace Dorrimex.Data
{
    public class MultiDictionary<TKey1, TKey2, TValue>
    {
        /// <summary>
        /// Each first key maps to its own inner dictionary of second keys; Set creates that inner
        /// dictionary the first time a first key is used, and nothing removes it afterwards.
        /// </summary>
        private readonly Dictionary<TKey1, Dictionary<TKey2, TValue>> _dic = new Dictionary<TKey1, Dictionary<TKey2, TValue>>();

        public TValue Get(TKey1 key1, TKey2 key2)
        {
            Dictionary<TKey2, TValue> inner;
            TValue value;
            if (_dic.TryGetValue(key1, out inner) && inner.TryGetValue(key2, out value))
            {
                return value;
            }
            // A missing first key and a missing second key both end here, so an unset pair of an
            // int map reads as 0, the same as a pair set to 0; ContainsKey tells them apart.
            return default(TValue);
        }

        public void Set(TKey1 key1, TKey2 key2, TValue value)
        {
            Dictionary<TKey2, TValue> inner;
            if (!_dic.TryGetValue(key1, out inner))
            {
                inner = new Dictionary<TKey2, TValue>();
                _dic.Add(key1, inner);
            }
            // The indexer overwrites the value of a pair that is already set, where Add would
            // throw.
            inner[key2] = value;
        }

        public bool ContainsKey(TKey1 key1, TKey2 key2)
        {
            Dictionary<TKey2, TValue> inner;
            return _dic.TryGetValue(key1, out inner) && inner.ContainsKey(key2);
        }
    }
}
