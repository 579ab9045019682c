/*
 * Declares the TBX-Basic export tools command through a constant tooltip, a constant menu title
 * and a small image.
 */
using System;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** ToolsExportTBXCommand

	[ToolsCommandGroup]
	public class ToolsExportTBXCommand : Command
	{
        public override String ToolTipText
        {
            get
            {
                return "Export termbase to TBX-Basic";
            }
        }

        public override String MenuTitle
        {
            get
            {
                // The ellipsis is part of the menu string; no key tip or shortcut is set.
                return "Export to TBX-Basic...";
            }
        }
        
        public override Image Image
        {
			get
			{
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ToolsExportTBXCommand.Image");
			}
		}
	}
}
