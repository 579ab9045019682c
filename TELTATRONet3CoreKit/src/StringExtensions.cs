using System.Text.RegularExpressions;

namespace TELTATRO.Net3CoreKit
{
    /// <summary>
    /// Extension methods on strings.
    /// </summary>
    public static class StringExtensions
    {
        static readonly Regex smWhitespace = new Regex(@"\s+");

        /// <summary>Replaces each run of white space with one space.</summary>
        public static string ShrinkWhitespace(this string text)
        {
            return text == null ? null : smWhitespace.Replace(text, " ");
        }
    }
}
