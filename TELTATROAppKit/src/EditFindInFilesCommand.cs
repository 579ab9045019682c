using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Search the files of the project for a phrase.
    /// </summary>
    [EditCommandGroup]
    public class EditFindInFilesCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Find in &Files..."; }
        }

        public override string ToolTipText
        {
            get { return "Search the files of the project for a phrase"; }
        }

        public override Keys ShortcutKeys
        {
            get { return Keys.Control | Keys.Shift | Keys.F; }
        }
    }
}
