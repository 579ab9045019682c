using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Cut the selection to the clipboard.
    /// </summary>
    [EditCommandGroup]
    public class EditCutCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Cu&t"; }
        }

        public override string ToolTipText
        {
            get { return "Cut the selection to the clipboard"; }
        }

        public override Keys ShortcutKeys
        {
            get { return Keys.Control | Keys.X; }
        }
    }
}
