using System.Globalization;

namespace TELTATRO.XmlKit {
    /// <summary>
    /// A language as written in xml:lang: an ISO 639 code with an optional region ("en", "de-DE"),
    /// its English name and its writing direction.
    /// </summary>
    public class XmlLanguage {
        readonly string mCode;
        readonly string mLanguage;
        readonly bool mIsRightToLeft;

        internal XmlLanguage(string code, string language, bool isRightToLeft) {
            mCode = code;
            mLanguage = language;
            mIsRightToLeft = isRightToLeft;
        }

        internal XmlLanguage(CultureInfo culture)
            : this(culture.Name, culture.EnglishName, culture.TextInfo.IsRightToLeft) {
        }

        /// <summary>
        /// The code, e.g. "en-US".
        /// </summary>
        public string Code { get { return mCode; } }

        /// <summary>
        /// The English name, e.g. "English (United States)".
        /// </summary>
        public string Language { get { return mLanguage; } }

        /// <summary>
        /// True for languages written right to left (Arabic, Hebrew ...).
        /// </summary>
        public bool IsRightToLeft { get { return mIsRightToLeft; } }
    }
}
