/*
 * Declares the "Verify..." tools command through a constant tooltip and menu title only.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** ToolsVerifyStringsCommand

	[ToolsCommandGroup]
	public class ToolsVerifyStringsCommand : Command
	{
        public override String ToolTipText
        {
            get
            {
                return "Verify";
            }
        }

        public override String MenuTitle
        {
            get
            {
                return "Verify...";
            }
        }
    }
}
