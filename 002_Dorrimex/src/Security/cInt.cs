/*
 * Value types that stand for int, bool and float in game state. The value is stored as it is;
 * the default is 0 or false. They convert implicitly both ways, so they mix with plain values in
 * arithmetic and comparisons, which run on the plain type. Only ++ and -- are their own operators.
 */
using System;

namespace Dorrimex.Security
{
    [Serializable]
    public struct cInt
    {
        private int _value;

        public cInt(int value)
        {
            _value = value;
        }

        public static implicit operator int(cInt value)
        {
            return value._value;
        }

        public static implicit operator cInt(int value)
        {
            return new cInt(value);
        }

        public static cInt operator ++(cInt value)
        {
            return new cInt(value._value + 1);
        }

        public static cInt operator --(cInt value)
        {
            return new cInt(value._value - 1);
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }

    [Serializable]
    public struct cBool
    {
        private bool _value;

        public cBool(bool value)
        {
            _value = value;
        }

        public static implicit operator bool(cBool value)
        {
            return value._value;
        }

        public static implicit operator cBool(bool value)
        {
            return new cBool(value);
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }

    [Serializable]
    public struct cFloat
    {
        private float _value;

        public cFloat(float value)
        {
            _value = value;
        }

        public static implicit operator float(cFloat value)
        {
            return value._value;
        }

        public static implicit operator cFloat(float value)
        {
            return new cFloat(value);
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
