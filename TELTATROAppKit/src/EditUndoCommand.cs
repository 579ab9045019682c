/*
 * Describes the Undo command by its menu text, tooltip and shortcut, with no action of its own.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Undo the last change.
    /// </summary>
    [EditCommandGroup]
    public class EditUndoCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Undo"; }
        }

        public override string ToolTipText
        {
            get { return "Undo the last change"; }
        }

        public override Keys ShortcutKeys
        {
            // The shortcut is Ctrl+Z.
            get { return Keys.Control | Keys.Z; }
        }
    }
}
