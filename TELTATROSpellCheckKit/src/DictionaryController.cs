using System;
using System.Collections.Generic;
using TELTATRO.XmlKit;
using WeCantSpell.Hunspell;

namespace TELTATRO.SpellCheckKit
{
    /// <summary>
    /// Hands out the spelling dictionary of each language, read on first use from the language's
    /// first dictionary (XmlLanguage.SSCEDictionaries) by WeCantSpell.Hunspell.
    /// </summary>
    public class DictionaryController
    {
        static readonly DictionaryController smInstance = new DictionaryController();

        readonly Dictionary<string, WordList> mDictionaries = new Dictionary<string, WordList>(StringComparer.OrdinalIgnoreCase);

        public static DictionaryController GetInstance()
        {
            return smInstance;
        }

        /// <summary>
        /// The word list of the language with this code (Check(word), Suggest(word)), or null when
        /// the language is unknown or has no dictionary.
        /// </summary>
        public WordList GetDictionary(string code)
        {
            lock (mDictionaries)
            {
                WordList wordList;
                if (mDictionaries.TryGetValue(code, out wordList))
                {
                    return wordList;
                }
                XmlLanguage language = XmlLanguageManager.Shared[code];
                if (language == null || language.SSCEDictionaries.Count == 0)
                {
                    return null;
                }
                XmlLanguageDictionary dictionary = language.SSCEDictionaries[0];
                wordList = WordList.CreateFromFiles(dictionary.Path, dictionary.AffixPath);
                mDictionaries.Add(code, wordList);
                return wordList;
            }
        }
    }
}
