/*
 * Provides extension methods that let any string or object be formatted with markup adapters or a
 * color. Each method hands the text to Markup.Create and returns its result.
 */
using Dorrimex.UI.Markup;
using UnityEngine;

public static class MarkupExtension
{
    /// <summary>
    /// 将字符串按照富文本样式输出
    /// </summary>
    /// <param name="str"></param>
    /// <param name="markups"></param>
    /// <returns></returns>
    public static string ToMarkup(this string str, params MarkupAdapter[] markups)
    {
        return Markup.Create(str, markups);
    }

    /// <summary>
    /// 将字符串按照富文本样式输出
    /// </summary>
    /// <param name="str"></param>
    /// <param name="color"></param>
    public static string ToMarkup(this string str, Color color)
    {
        // Passes the result of Markup.Color as the only markup applied.
        return Markup.Create(str, Markup.Color(color));
    }
    
    /// <summary>
    /// 将字符串按照富文本样式输出
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="markups"></param>
    /// <returns></returns>
    public static string ToMarkup(this object obj, params MarkupAdapter[] markups)
    {
        // For a string argument, the compiler picks the string overloads above as the more
        // specific match. These object overloads format obj.ToString(), so a null obj throws a
        // NullReferenceException.
        return Markup.Create(obj.ToString(), markups);
    }

    /// <summary>
    /// 将字符串按照富文本样式输出
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="color"></param>
    public static string ToMarkup(this object obj, Color color)
    {
        return Markup.Create(obj.ToString(), Markup.Color(color));
    }

}
