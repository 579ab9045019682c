using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using TELTATRO.AppKit;

namespace TELTATRO.TextUtilitiesKit
{
    /// <summary>
    /// Tag markers of tokenized strings. A marker is one private-use character: U+E000 + ID for
    /// an opening token, U+E400 + ID for a closing one, U+E800 + ID for any other (ID modulo
    /// 1024). Text characters in U+E000-U+EBFF are dropped when a string is made.
    /// </summary>
    public static class TagHelpers
    {
        private static readonly Regex smTokenRegex = new Regex("[\uE000-\uEBFF]");

        /// <summary>
        /// Matches one marker character.
        /// </summary>
        public static Regex TokenRegex
        {
            get { return smTokenRegex; }
        }

        /// <summary>
        /// The token as a one-item sequence.
        /// </summary>
        public static IEnumerable<ITagToken> ToEnumerable(this ITagToken token)
        {
            return new ITagToken[] { token };
        }

        internal static bool IsMarker(char c)
        {
            return c >= '\uE000' && c <= '\uEBFF';
        }

        internal static char MarkerFor(TagType type, int id)
        {
            int first = type == TagType.Open ? 0xE000 : type == TagType.Close ? 0xE400 : 0xE800;
            return (char)(first + (id & 0x3FF));
        }

        internal static string StripMarkers(string text)
        {
            return smTokenRegex.Replace(text, string.Empty);
        }

        /// <summary>
        /// Text escaped for XML content (&amp;, &lt;, &gt;).
        /// </summary>
        internal static string Escape(string text)
        {
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
                AppendEscaped(sb, c, false);
            return sb.ToString();
        }

        internal static void AppendEscaped(StringBuilder sb, char c, bool attribute)
        {
            switch (c)
            {
                case '&': sb.Append("&amp;"); break;
                case '<': sb.Append("&lt;"); break;
                case '>': sb.Append("&gt;"); break;
                case '"':
                    if (attribute)
                        sb.Append("&quot;");
                    else
                        sb.Append(c);
                    break;
                default: sb.Append(c); break;
            }
        }

        internal static void AppendAttribute(StringBuilder sb, string name, string value)
        {
            sb.Append(' ').Append(name).Append("=\"");
            foreach (char c in value)
                AppendEscaped(sb, c, true);
            sb.Append('"');
        }
    }
}
