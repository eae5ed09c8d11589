/*
 * A saved value bound to one key: built with the key and a default, it loads the saved value
 * once and writes every new Value straight back through SaveData. It converts implicitly to its
 * value and prints as it. GetCallback pushes a value written to the key through SaveData directly
 * into the live param (SaveData.Set does so on every write), so the copy in memory matches the save.
 */
using System;
using System.Collections.Generic;

namespace Dorrimex.Data.Persistent
{
    public class SaveParam<T>
    {
        private static readonly Dictionary<string, SaveParam<T>> Params = new Dictionary<string, SaveParam<T>>();

        private T _value;

        public SaveParam(string key, T defaultValue)
        {
            Key = key;
            _value = SaveData.Get(key, defaultValue);
            Params[key] = this;
        }

        public string Key { get; private set; }

        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                SaveData.Set(Key, value);
            }
        }

        /// <summary>
        /// The callback finds the param when it runs; with no param for the key it does nothing.
        /// </summary>
        public static Action<T> GetCallback(string key)
        {
            return value =>
            {
                SaveParam<T> param;
                if (Params.TryGetValue(key, out param))
                {
                    param._value = value;
                }
            };
        }

        public static implicit operator T(SaveParam<T> param)
        {
            return param.Value;
        }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }

    public class sInt : SaveParam<int>
    {
        public sInt(string key, int defaultValue) : base(key, defaultValue)
        {
        }

        public static sInt operator ++(sInt param)
        {
            param.Value++;
            return param;
        }
    }

    public class sBool : SaveParam<bool>
    {
        public sBool(string key, bool defaultValue) : base(key, defaultValue)
        {
        }
    }

    public class sString : SaveParam<string>
    {
        public sString(string key, string defaultValue) : base(key, defaultValue)
        {
        }
    }
}
