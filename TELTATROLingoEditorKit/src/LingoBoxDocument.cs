using TELTATRO.XmlTextKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// The document the preview pane shows: a box document of a topic.
    /// </summary>
    public class LingoBoxDocument : BoxDocument
    {
        public LingoBoxDocument(Mode mode)
            : base(mode)
        {
        }
    }
}
