/*
 * Describes the Find and Replace command by its menu text, tooltip and shortcut, with no action of
 * its own.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Show the find and replace pane.
    /// </summary>
    [EditCommandGroup]
    public class EditFindAndReplaceCommand : Command
    {
        public override string MenuTitle
        {
            // The ampersand makes F the menu access key.
            get { return "&Find and Replace..."; }
        }

        public override string ToolTipText
        {
            get { return "Find and replace a phrase in the active document"; }
        }

        public override Keys ShortcutKeys
        {
            // The shortcut is Ctrl+F.
            get { return Keys.Control | Keys.F; }
        }
    }
}
