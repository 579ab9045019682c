using TELTATRO.AppKit;

namespace TELTATRO.LingoEditorKit
{
    public partial class PreviewPaneView
    {
        /// <summary>
        /// Selects, in both views, the paragraphs holding text.
        /// </summary>
        public void Find(string text)
        {
            SelectText(new FindSelection { Phrase = text, Length = text.Length });
        }
    }
}
