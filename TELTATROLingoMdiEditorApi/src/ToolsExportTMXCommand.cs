/*
 * Declares the TMX export tools command: tooltip, menu title, small image and a two-letter key
 * tip, each constant or loaded by resource name.
 */
using System;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** ToolsExportTMXCommand

	[ToolsCommandGroup]
	public class ToolsExportTMXCommand : Command
	{
        public override String ToolTipText
        {
            get
            {
                return "Export translation memory to TMX";
            }
        }

        public override String MenuTitle
        {
            get
            {
                return "Export to TMX...";
            }
        }
        
        public override Image Image
		{
			get
			{
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ToolsExportTMXCommand.Image");
			}
		}

        public override String KeyTip
        {
            get
            {
                // Two-letter key tip; ToolsImportTMXCommand uses "IT" in the same group.
                return "ET";
            }
        }
	}
}
