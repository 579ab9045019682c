/*
 * Declares the "Suggest..." tools command through a tooltip, a title and an Alt+S shortcut.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** ToolsSuggestStringsCommand

	[ToolsCommandGroup]
	public class ToolsSuggestStringsCommand : Command
	{
        public override String ToolTipText
        {
            get
            {
                return "Suggest";
            }
        }

        public override String MenuTitle
        {
            get
            {
                return "Suggest...";
            }
        }

        public override Keys ShortcutKeys
        {
            get
            {
                // Keys.S is the key code and Keys.Alt the modifier, combined into one value.
                return Keys.S | Keys.Alt;
            }
        }
    }
}
