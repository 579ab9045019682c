/*
 * Declares the TMX import tools command: tooltip, title, small image and a two-letter key tip.
 */
using System;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** ToolsImportTMXCommand
	
	[ToolsCommandGroup]
	public class ToolsImportTMXCommand : Command
	{
        public override String ToolTipText
        {
            get
            {
                return "Import translation memory from TMX";
            }
        }

        public override String MenuTitle
        {
            get
            {
                return "Import TMX...";
            }
        }

        public override Image Image
		{
			get
			{
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ToolsImportTMXCommand.Image");
			}
		}

        public override String KeyTip
        {
            get
            {
                // Paired with "ET" on the TMX export command in the same group.
                return "IT";
            }
        }
	}
}
