using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Create a new project.
    /// </summary>
    [FileCommandGroup]
    public class FileNewProjectCommand : Command
    {
        /// <summary>
        /// Describes the New Project command by its menu text, tooltip and shortcut, with no action
        /// of its own.
        /// </summary>
        public override string MenuTitle
        {
            get { return "&New Project..."; }
        }

        public override string ToolTipText
        {
            get { return "Create a new project"; }
        }

        public override Keys ShortcutKeys
        {
            // The shortcut is Ctrl+N.
            get { return Keys.Control | Keys.N; }
        }
    }
}
