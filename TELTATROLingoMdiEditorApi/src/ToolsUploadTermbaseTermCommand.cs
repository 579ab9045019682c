/*
 * Declares the "Add New Term..." tools command: tooltip, title, small image and a two-letter key
 * tip.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** ToolsUploadTermbaseTermCommand

    [ToolsCommandGroup]
    public class ToolsUploadTermbaseTermCommand : Command
    {
        public override String ToolTipText
        {
            get
            {
                return "Upload new term to termbase";
            }
        }

        public override String MenuTitle
        {
            get
            {
                return "Add New Term...";
            }
        }

        public override Image Image
        {
			get
			{
				// The resource name follows the class name, not the "Add New Term" title.
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ToolsUploadTermbaseTermCommand.Image");
			}
        }

        public override String KeyTip
        {
            get
            {
                // Two-letter key tip, distinct from "AT" on the project-suggestion command.
                return "AN";
            }
        }
    }
}
