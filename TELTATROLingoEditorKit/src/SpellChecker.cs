using System.Collections.Generic;
using System.Linq;
using TELTATRO.SpellCheckKit;
using WeCantSpell.Hunspell;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// Checks words against the dictionary of their language (DictionaryController).
    /// </summary>
    static class SpellChecker
    {
        /// <summary>
        /// Whether the dictionary of languageCode doesn't know word and ignoredWords doesn't hold
        /// it; false without a dictionary.
        /// </summary>
        public static bool IsMisspelled(string languageCode, string word, IgnoredWordsDictionary ignoredWords)
        {
            WordList dictionary = DictionaryController.GetInstance().GetDictionary(languageCode);
            return dictionary != null && !dictionary.Check(word) && (ignoredWords == null || !ignoredWords.Contains(word));
        }

        /// <summary>
        /// The dictionary's suggestions for word, best first; none without a dictionary.
        /// </summary>
        public static IEnumerable<string> Suggest(string languageCode, string word)
        {
            WordList dictionary = DictionaryController.GetInstance().GetDictionary(languageCode);
            return dictionary == null ? Enumerable.Empty<string>() : dictionary.Suggest(word);
        }
    }
}
