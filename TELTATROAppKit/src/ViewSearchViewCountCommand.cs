using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Shows how many entries the last search found; the update pass gives the text as its value.
    /// </summary>
    [ViewCommandGroup]
    public class ViewSearchViewCountCommand : Command
    {
        public override string MenuTitle { get { return "Search Count"; } }
        public override string ToolTipText { get { return "The number of entries found"; } }
        public override ToolStripItemDisplayStyle DisplayStyle { get { return ToolStripItemDisplayStyle.Text; } }
    }
}
