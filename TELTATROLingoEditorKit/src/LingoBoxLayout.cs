/*
 * Box layout whose AddView creates LingoBoxView instances bound to this layout.
 */
using TELTATRO.XmlTextKit;

namespace TELTATRO.LingoEditorKit
{
    public class LingoBoxLayout: BoxLayout
    {
        public LingoBoxLayout( BoxDocument doc, BoxLayoutSettings settings )
            : base( doc, settings )
        {
        }

        public override BoxView AddView()
        {
            LingoBoxView lingoBoxView = new LingoBoxView(this);
            // The view is stored in BoxViews before being returned, so the layout keeps track of
            // every view it creates.
            this.BoxViews.Add(lingoBoxView);
            return lingoBoxView;
        }
    }
}
