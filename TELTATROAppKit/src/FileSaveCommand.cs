/*
 * Describes the Save command by its menu text, tooltip and shortcut, with no action of its own.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Save the active document.
    /// </summary>
    [FileCommandGroup]
    public class FileSaveCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Save"; }
        }

        public override string ToolTipText
        {
            get { return "Save the active document"; }
        }

        public override Keys ShortcutKeys
        {
            // The shortcut is Ctrl+S.
            get { return Keys.Control | Keys.S; }
        }
    }
}
