using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Paste the clipboard.
    /// </summary>
    [EditCommandGroup]
    public class EditPasteCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Paste"; }
        }

        public override string ToolTipText
        {
            get { return "Paste the clipboard"; }
        }

        public override Keys ShortcutKeys
        {
            get { return Keys.Control | Keys.V; }
        }
    }
}
