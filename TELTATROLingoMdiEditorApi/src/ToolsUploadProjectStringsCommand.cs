/*
 * Declares the "Upload Entire Project..." tools command through constant tooltip and menu title
 * getters only.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** ToolsUploadProjectStringsCommand

    [ToolsCommandGroup]
    public class ToolsUploadProjectStringsCommand : Command
	{
        public override String ToolTipText
        {
            get
            {
                return "Upload all segments in this project to translation memory";
            }
        }

        public override String MenuTitle
        {
            get
            {
                // No image, shortcut or key tip accompanies this title.
                return "Upload Entire Project...";
            }
        }
	}
}
