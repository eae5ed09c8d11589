/*
 * A header drawn above a group of fields in the editor's inspector, with a style, an alignment, a
 * text colour and a background colour. It has no effect on play.
 */
using System;

namespace Dorrimex.Inspector
{
    public enum Style
    {
        Box,
    }

    public enum Alignment
    {
        Left,
    }

    public enum ColorEnum
    {
        Cyan,
        Black,
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class ComplexHeaderAttribute : System.Attribute
    {
        public ComplexHeaderAttribute(string text, Style style, Alignment alignment, ColorEnum textColor, ColorEnum backgroundColor = ColorEnum.Black)
        {
            Text = text;
            Style = style;
            Alignment = alignment;
            TextColor = textColor;
            BackgroundColor = backgroundColor;
        }

        public string Text { get; private set; }
        public Style Style { get; private set; }
        public Alignment Alignment { get; private set; }
        public ColorEnum TextColor { get; private set; }
        public ColorEnum BackgroundColor { get; private set; }
    }
}
