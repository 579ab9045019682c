namespace TELTATRO.AppKit
{
    /// <summary>
    /// Keeps the program's current translation memory and the thresholds its lookups use.
    /// </summary>
    public interface ILingoAdminController
    {
        /// <summary>
        /// The current translation memory; null for none.
        /// </summary>
        ITranslationMemoryController TranslationMemory { get; set; }

        int SuggestionThreshold { get; set; }

        int AcceptFuzzyThreshold { get; set; }

        bool AcceptSegments { get; set; }

        /// <summary>
        /// Makes sure there is a current translation memory, asking the user for one when there is
        /// none; true when there is one.
        /// </summary>
        bool SelectTranslationMemoryProvider();
    }
}
