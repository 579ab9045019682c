/*
 * An immutable pair of source and target languages built from language codes, with value equality
 * and a matching hash so pairs can be compared and used as keys.
 */
namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// The source and target language of stored segment pairs; equal when both codes are.
    /// </summary>
    public class LanguagePair
    {
        readonly TranslationMemoryLanguage mSourceLanguage;
        readonly TranslationMemoryLanguage mTargetLanguage;

        public LanguagePair(string sourceLanguage, string targetLanguage)
        {
            mSourceLanguage = new TranslationMemoryLanguage(sourceLanguage);
            mTargetLanguage = new TranslationMemoryLanguage(targetLanguage);
        }

        public TranslationMemoryLanguage SourceLanguage { get { return mSourceLanguage; } }

        public TranslationMemoryLanguage TargetLanguage { get { return mTargetLanguage; } }

        public override bool Equals(object obj)
        {
            LanguagePair other = obj as LanguagePair;
            return other != null && mSourceLanguage.Equals(other.mSourceLanguage) && mTargetLanguage.Equals(other.mTargetLanguage);
        }

        public override int GetHashCode()
        {
            // Both fields go into the hash, as they do in Equals; the factor 31 usually gives a
            // swapped pair a different hash.
            return mSourceLanguage.GetHashCode() * 31 + mTargetLanguage.GetHashCode();
        }

        /// <summary>"English (United States) > German (Germany)".</summary>
        public override string ToString()
        {
            // Shows each language's Name, not its code.
            return mSourceLanguage.Name + " > " + mTargetLanguage.Name;
        }
    }
}
