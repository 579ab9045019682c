using System;
using System.Text.RegularExpressions;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// Extension methods on strings.
    /// </summary>
    public static class StringExtensions
    {
        static readonly Regex smTrailingNumber = new Regex(@"(\d+)$");

        /// <summary>Whether value occurs in text, ignoring case; a null text contains nothing.</summary>
        public static bool ContainsIgnoreCase(this string text, string value)
        {
            if (text == null)
                return false;
            return text.IndexOf(value ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The number that ends an id text ("usr12" gives 12, "tid7" gives 7); -1 when it ends
        /// in no number.
        /// </summary>
        public static int ExtractID(this string id)
        {
            int number;
            Match match = id == null ? Match.Empty : smTrailingNumber.Match(id);
            return match.Success && int.TryParse(match.Value, out number) ? number : -1;
        }
    }
}
