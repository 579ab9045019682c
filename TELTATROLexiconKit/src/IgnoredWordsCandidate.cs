using TELTATRO.SpellCheckKit;

namespace TELTATRO.LexiconKit
{
    /// <summary>
    /// A misspelt word that the user may add to the ignored words of the file
    /// (ToolsSpellCheckIgnoreAllCommand).
    /// </summary>
    public class IgnoredWordsCandidate
    {
        readonly IgnoredWordsDictionary mIgnoredWords;
        readonly string mWord;

        public IgnoredWordsCandidate(IgnoredWordsDictionary ignoredWords, string word)
        {
            mIgnoredWords = ignoredWords;
            mWord = word;
        }

        /// <summary>
        /// Adds the word to the ignored words.
        /// </summary>
        public void Ignore()
        {
            mIgnoredWords.Add(mWord);
        }
    }
}
