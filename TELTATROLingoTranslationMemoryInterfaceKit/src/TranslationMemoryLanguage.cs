using System;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// One side of a language pair: a language code, shown and ordered by the language's English name.
    /// </summary>
    public class TranslationMemoryLanguage : IComparable<TranslationMemoryLanguage>, IComparable
    {
        readonly string mCode;

        /// <summary>
        /// A known code is written the way the program's language list writes it ("EN-us" gives "en-US").
        /// </summary>
        public TranslationMemoryLanguage(string code)
        {
            XmlLanguage language = XmlLanguageManager.Shared[code];
            mCode = language == null ? code : language.Code;
        }

        public string Code { get { return mCode; } }

        public string Name { get { return XmlLanguageManager.Shared.GetFullName(mCode); } }

        public int CompareTo(TranslationMemoryLanguage other)
        {
            if (other == null)
                return 1;
            int result = string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
            return result != 0 ? result : string.Compare(mCode, other.mCode, StringComparison.OrdinalIgnoreCase);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as TranslationMemoryLanguage);
        }

        public override bool Equals(object obj)
        {
            TranslationMemoryLanguage other = obj as TranslationMemoryLanguage;
            return other != null && string.Equals(mCode, other.mCode, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return mCode == null ? 0 : mCode.ToUpperInvariant().GetHashCode();
        }
    }
}
