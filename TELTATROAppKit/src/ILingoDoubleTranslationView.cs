namespace TELTATRO.AppKit
{
    /// <summary>
    /// A view showing source and translated segments side by side, with a current segment that
    /// a segment pane reads and writes.
    /// </summary>
    public interface ILingoDoubleTranslationView : ILingoTranslationView
    {
        string SourceLanguage { get; set; }

        string TargetLanguage { get; set; }

        ITokenizedString GetSelectedSourceText();

        ITokenizedString GetSelectedTranslatedText();

        object GetSelectedSourceSelection();

        object GetSelectedTranslatedSelection();

        void SetSelectedSourceText(ITokenizedString text, object selection, bool propagate);

        void SetSelectedTranslatedText(ITokenizedString text, object selection, bool propagate);

        void MoveNext();

        void MovePrevious();
    }
}
