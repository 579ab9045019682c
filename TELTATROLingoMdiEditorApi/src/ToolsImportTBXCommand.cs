/*
 * Declares the TBX-Basic import tools command through a constant tooltip, a constant title and a
 * small image.
 */
using System;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** ToolsImportTBXCommand

	[ToolsCommandGroup]
	public class ToolsImportTBXCommand : Command
	{
        public override String ToolTipText
        {
            get
            {
                return "Import termbase data from TBX-Basic";
            }
        }

        public override String MenuTitle
        {
            get
            {
                return "Import TBX-Basic...";
            }
        }
        
        public override Image Image
        {
			get
			{
				// The image name mirrors the class name under the LingoMdiEditor/ prefix.
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ToolsImportTBXCommand.Image");
			}
		}
	}
}
