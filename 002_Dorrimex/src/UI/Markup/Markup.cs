/*
 * Builds rich-text markup: Create wraps a string in each adapter in turn, so the first adapter
 * ends up innermost. For example, Create("Hi", Color(Color.red), Size(14)) gives
 * "<size=14><color=#FF0000FF>Hi</color></size>".
 */
using UnityEngine;

namespace Dorrimex.UI.Markup
{
    public static class Markup
    {
        public static string Create(string str, params MarkupAdapter[] markups)
        {
            for (int i = 0; i < markups.Length; i++)
            {
                str = markups[i].ToString(str);
            }
            return str;
        }

        public static MarkupAdapter Color(Color color)
        {
            Color32 c = color;
            return new MarkupAdapter("<color=#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2") + ">", "</color>");
        }

        public static MarkupAdapter Size(int size)
        {
            return new MarkupAdapter("<size=" + size + ">", "</size>");
        }
    }
}
