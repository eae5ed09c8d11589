/*
 * Turns a value of any type into T: a T is returned as it is, null or an empty string gives
 * default(T) (a map cell with no addition reads as 0), enums are parsed from their name or
 * number, and anything else goes through Convert with the invariant culture, so "3" becomes 3
 * and "0.5" becomes 0.5f.
 */
using System;
using System.Globalization;

namespace Dorrimex.Util
{
    public static class ObjectExtension
    {
        public static T CastType<T>(this object obj)
        {
            if (obj is T)
            {
                return (T)obj;
            }
            if (obj == null || obj as string == string.Empty)
            {
                return default(T);
            }
            System.Type type = typeof(T);
            if (type.IsEnum)
            {
                var text = obj as string;
                return (T)(text != null ? Enum.Parse(type, text) : Enum.ToObject(type, obj));
            }
            return (T)Convert.ChangeType(obj, type, CultureInfo.InvariantCulture);
        }
    }
}
