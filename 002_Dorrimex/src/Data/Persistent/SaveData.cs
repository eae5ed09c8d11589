/*
 * Reads and writes saved values by key on PlayerPrefs: bools are kept as 0/1 ints, ints as
 * themselves, anything else as a string. A key never written gives the default passed
 * in. With Type Auto every write is flushed to disk at once. A write also reaches the live
 * SaveParam bound to that key, so the value in memory is the one saved.
 */
using UnityEngine;

namespace Dorrimex.Data.Persistent
{
    public static class SaveData
    {
        public enum SaveType
        {
            Auto,
        }

        public static SaveType Type { get; set; }

        public static T Get<T>(string key, T defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }
            object value;
            if (typeof(T) == typeof(bool))
            {
                value = PlayerPrefs.GetInt(key) != 0;
            }
            else if (typeof(T) == typeof(int))
            {
                value = PlayerPrefs.GetInt(key);
            }
            else
            {
                value = PlayerPrefs.GetString(key);
            }
            return (T)value;
        }

        public static void Set<T>(string key, T value)
        {
            object obj = value;
            if (obj is bool)
            {
                PlayerPrefs.SetInt(key, (bool)obj ? 1 : 0);
            }
            else if (obj is int)
            {
                PlayerPrefs.SetInt(key, (int)obj);
            }
            else
            {
                PlayerPrefs.SetString(key, obj == null ? string.Empty : obj.ToString());
            }
            SaveParam<T>.GetCallback(key)(value);
            if (Type == SaveType.Auto)
            {
                PlayerPrefs.Save();
            }
        }
    }
}
