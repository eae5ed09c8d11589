/*
 * Wraps a string between a fixed left mark and right mark. For example, with "<b>" and "</b>",
 * ToString("Hi") returns "<b>Hi</b>".
 */
using System.Text;

namespace Dorrimex.UI.Markup
{
    public class MarkupAdapter
    {
        public MarkupAdapter(string leftMark, string rightMark)
        {
            LeftMark = leftMark;
            RightMark = rightMark;
        }

        public string LeftMark { get; private set; }
        public string RightMark { get; private set; }

        protected static StringBuilder StringBuilder = new StringBuilder();
        public string ToString(string str)
        {
            // All adapters share one static builder, so the lock keeps concurrent calls from
            // mixing their text. The builder is emptied before each use.
            lock (StringBuilder)
            {
                StringBuilder.Remove(0, StringBuilder.Length);
                StringBuilder.Append(LeftMark);
                StringBuilder.Append(str);
                StringBuilder.Append(RightMark);
                return StringBuilder.ToString();
            }
        }
    }
}
