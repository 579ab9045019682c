/*
 * Declares the "Apply TM to Project..." tools command: tooltip, title, display style, small image
 * and a two-letter key tip, with no large image or shortcut.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** ToolsSuggestProjectStringsCommand
    
	[ToolsCommandGroup]
    public class ToolsSuggestProjectStringsCommand : Command
    {
        public override String ToolTipText
        {
            get
            {
                return "Leverage translation memory across the whole project";
            }
        }

        public override String MenuTitle
        {
            get
            {
                return "Apply TM to Project...";
            }
        }

        public override ToolStripItemDisplayStyle DisplayStyle
        {
            get
            {
                return ToolStripItemDisplayStyle.ImageAndText;
            }
        }

        public override Image Image
        {
			get
			{
				// The image name follows the class name, not the displayed title.
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ToolsSuggestProjectStringsCommand.Image");
			}
        }

        public override String KeyTip
        {
            get
            {
                // Two-letter key tip; "AN" is used by ToolsUploadTermbaseTermCommand in the same
                // group.
                return "AT";
            }
        }
    }
}
