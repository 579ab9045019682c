/*
 * Describes the Open command by its menu text, tooltip and shortcut, with no action of its own.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Open a project or file.
    /// </summary>
    [FileCommandGroup]
    public class FileOpenCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Open..."; }
        }

        public override string ToolTipText
        {
            get { return "Open a project or file"; }
        }

        public override Keys ShortcutKeys
        {
            // The shortcut is Ctrl+O.
            get { return Keys.Control | Keys.O; }
        }
    }
}
