/*
 * Describes the Redo command by its menu text, tooltip and shortcut, with no action of its own.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Redo the last undone change.
    /// </summary>
    [EditCommandGroup]
    public class EditRedoCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Redo"; }
        }

        public override string ToolTipText
        {
            get { return "Redo the last undone change"; }
        }

        public override Keys ShortcutKeys
        {
            // The shortcut is Ctrl+Y.
            get { return Keys.Control | Keys.Y; }
        }
    }
}
