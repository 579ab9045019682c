/*
 * A Command that gives its menu title, tooltip and F1 as its shortcut key; the ampersand makes C
 * the access key, and nothing here runs when it is invoked.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Browse the help system.
    /// </summary>
    public class HelpContentsCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Contents"; }
        }

        public override string ToolTipText
        {
            get { return "Browse the help system"; }
        }

        public override Keys ShortcutKeys
        {
            get { return Keys.F1; }
        }
    }
}
