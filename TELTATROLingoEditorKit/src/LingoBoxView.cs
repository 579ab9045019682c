using TELTATRO.XmlTextKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// A view of the preview pane's layout (LingoBoxLayout.AddView).
    /// </summary>
    public class LingoBoxView : BoxView
    {
        public LingoBoxView(BoxLayout layout)
            : base(layout)
        {
        }
    }
}
