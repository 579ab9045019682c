/*
 * Describes the Save All command by its menu text, tooltip and shortcut, with no action of its
 * own.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Save every changed document.
    /// </summary>
    [FileCommandGroup]
    public class FileSaveAllCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Save A&ll"; }
        }

        public override string ToolTipText
        {
            get { return "Save every changed document"; }
        }

        public override Keys ShortcutKeys
        {
            // The shortcut is Ctrl+Shift+S, one Shift away from Save.
            get { return Keys.Control | Keys.Shift | Keys.S; }
        }
    }
}
