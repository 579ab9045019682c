using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Copy the selection to the clipboard.
    /// </summary>
    [EditCommandGroup]
    public class EditCopyCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Copy"; }
        }

        public override string ToolTipText
        {
            get { return "Copy the selection to the clipboard"; }
        }

        public override Keys ShortcutKeys
        {
            get { return Keys.Control | Keys.C; }
        }
    }
}
