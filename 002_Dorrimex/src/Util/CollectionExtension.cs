/*
 * Query and shuffle helpers on arrays and List<T>. They are written on the concrete types, not on
 * IEnumerable, so a file that also imports System.Linq picks these without ambiguity. The
 * single-item getters give default(T) (null for classes) when nothing is there instead of
 * throwing.
 */
using System;
using System.Collections.Generic;

namespace Dorrimex.Util
{
    public static class CollectionExtension
    {
        #region Array
        public static List<T> Find<T>(this T[] array, Predicate<T> match)
        {
            return Array.FindAll(array, match).ToList();
        }

        public static List<T> ToList<T>(this T[] array)
        {
            return new List<T>(array);
        }

        public static T First<T>(this T[] array)
        {
            return array.Length > 0 ? array[0] : default(T);
        }

        public static T Last<T>(this T[] array)
        {
            return array.Length > 0 ? array[array.Length - 1] : default(T);
        }

        public static T First<T>(this T[] array, Predicate<T> match)
        {
            return Array.Find(array, match);
        }

        public static bool Contains<T>(this T[] array, T item)
        {
            return Array.IndexOf(array, item) >= 0;
        }

        public static void Sort<T>(this T[] array, Comparison<T> comparison)
        {
            Array.Sort(array, comparison);
        }

        public static void SwitchPos<T>(this T[] array, int index1, int index2)
        {
            T temp = array[index1];
            array[index1] = array[index2];
            array[index2] = temp;
        }
        #endregion

        #region List
        public static T First<T>(this List<T> list)
        {
            return list.Count > 0 ? list[0] : default(T);
        }

        /// <summary>
        /// The first count items, or all of them when the list is shorter.
        /// </summary>
        public static List<T> First<T>(this List<T> list, int count)
        {
            return list.GetRange(0, System.Math.Min(count, list.Count));
        }

        public static T Last<T>(this List<T> list)
        {
            return list.Count > 0 ? list[list.Count - 1] : default(T);
        }

        public static T Random<T>(this List<T> list)
        {
            return list.Count > 0 ? list[RandUtil.RandInt(0, list.Count)] : default(T);
        }

        /// <summary>
        /// Shuffles the list in place and returns it.
        /// </summary>
        public static List<T> RandSort<T>(this List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = RandUtil.RandInt(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
            return list;
        }

        public static T GetAndRemove<T>(this List<T> list, int index)
        {
            T item = list[index];
            list.RemoveAt(index);
            return item;
        }

        /// <summary>
        /// Collapses a run of equal items at the end into one: a, b, b, b becomes a, b.
        /// </summary>
        public static void RemoveEndRepeat<T>(this List<T> list)
        {
            while (list.Count >= 2 && EqualityComparer<T>.Default.Equals(list[list.Count - 1], list[list.Count - 2]))
            {
                list.RemoveAt(list.Count - 1);
            }
        }

        public static T Max<T>(this List<T> list) where T : IComparable<T>
        {
            T max = list[0];
            for (int i = 1; i < list.Count; i++)
            {
                if (list[i].CompareTo(max) > 0) max = list[i];
            }
            return max;
        }

        /// <summary>
        /// A repeated key throws, as Dictionary.Add does.
        /// </summary>
        public static Dictionary<TKey, T> ToDictionary<T, TKey>(this List<T> list, Func<T, TKey> keySelector)
        {
            var dic = new Dictionary<TKey, T>();
            for (int i = 0; i < list.Count; i++)
            {
                dic.Add(keySelector(list[i]), list[i]);
            }
            return dic;
        }
        #endregion

        #region Dictionary
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            return dic.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void AddOrReplace<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key, TValue value)
        {
            dic[key] = value;
        }

        /// <summary>
        /// Adds value only when the key is missing, and returns what the key holds afterwards.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key, TValue value)
        {
            TValue old;
            if (dic.TryGetValue(key, out old))
            {
                return old;
            }
            dic.Add(key, value);
            return value;
        }
        #endregion
    }
}
