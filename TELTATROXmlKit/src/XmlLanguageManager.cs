using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace TELTATRO.XmlKit
{
    /// <summary>
    /// The languages the program knows, made from the cultures of the runtime: a "none" entry
    /// first, then every culture by English name. Codes are looked up ignoring case.
    /// </summary>
    public class XmlLanguageManager : IEnumerable<XmlLanguage>
    {
        readonly List<XmlLanguage> mLanguages = new List<XmlLanguage>();
        readonly Dictionary<string, XmlLanguage> mByCode =
            new Dictionary<string, XmlLanguage>(StringComparer.OrdinalIgnoreCase);

        XmlLanguageManager()
        {
            var cultures = new List<XmlLanguage>();
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                if (culture.Name.Length > 0 && !mByCode.ContainsKey(culture.Name))
                {
                    var language = new XmlLanguage(culture);
                    mByCode.Add(language.Code, language);
                    cultures.Add(language);
                }
            }
            cultures.Sort((a, b) => string.Compare(a.Language, b.Language, StringComparison.OrdinalIgnoreCase));

            var none = new XmlLanguage("none", "None", false);
            mByCode[none.Code] = none;
            mLanguages.Add(none);
            mLanguages.AddRange(cultures);
        }

        static readonly XmlLanguageManager smShared = new XmlLanguageManager();

        /// <summary>
        /// The one list of the program.
        /// </summary>
        public static XmlLanguageManager Shared { get { return smShared; } }

        /// <summary>
        /// The language with this code (any case), or null when the code is null or unknown.
        /// </summary>
        public XmlLanguage this[string code]
        {
            get
            {
                XmlLanguage language;
                if (code == null || !mByCode.TryGetValue(code.Trim(), out language))
                    return null;
                return language;
            }
        }

        /// <summary>
        /// The English name of the language with this code; the code itself when it is unknown.
        /// </summary>
        public string GetFullName(string code)
        {
            XmlLanguage language = this[code];
            return language == null ? code : language.Language;
        }

        public string GetName(string code)
        {
            return GetFullName(code);
        }

        public IEnumerator<XmlLanguage> GetEnumerator()
        {
            return mLanguages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
