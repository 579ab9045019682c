using System.Collections.Generic;
using System.Globalization;

namespace TELTATRO.XmlKit
{
    /// <summary>
    /// A language as written in xml:lang: an ISO 639 code with an optional region ("en", "de-DE"),
    /// its English name and its writing direction.
    /// </summary>
    public class XmlLanguage
    {
        readonly string mCode;
        readonly string mLanguage;
        readonly bool mIsRightToLeft;
        IList<XmlLanguageDictionary> mSSCEDictionaries;

        internal XmlLanguage(string code, string language, bool isRightToLeft)
        {
            mCode = code;
            mLanguage = language;
            mIsRightToLeft = isRightToLeft;
        }

        internal XmlLanguage(CultureInfo culture)
            : this(culture.Name, culture.EnglishName, culture.TextInfo.IsRightToLeft)
        {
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

        /// <summary>
        /// The spelling dictionaries of the language, found as it is first asked for; the list may
        /// be added to.
        /// </summary>
        public IList<XmlLanguageDictionary> SSCEDictionaries
        {
            get
            {
                if (mSSCEDictionaries == null)
                {
                    mSSCEDictionaries = XmlLanguageDictionary.Find(mCode);
                }
                return mSSCEDictionaries;
            }
        }

        /// <summary>
        /// The dictionaries of the neutral parent ("pt" for "pt-BR"); null for a language without
        /// a region.
        /// </summary>
        public IList<XmlLanguageDictionary> NeutralParentDictionaries
        {
            get
            {
                int dash = mCode.IndexOf('-');
                XmlLanguage parent = dash < 0 ? null : XmlLanguageManager.Shared[mCode.Substring(0, dash)];
                return parent == null ? null : parent.SSCEDictionaries;
            }
        }
    }
}
