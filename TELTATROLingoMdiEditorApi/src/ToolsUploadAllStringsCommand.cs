/*
 * Declares the "Upload this file..." tools command: tooltip, title, an Alt+Shift+U shortcut, a
 * small image and a key tip.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** ToolsUploadAllStringsCommand

	[ToolsCommandGroup]
	public class ToolsUploadAllStringsCommand : Command
	{
        public override String ToolTipText
        {
            get
            {
                return "Upload all translated segments in the current file to the Translation Memory";
            }
        }

        public override String MenuTitle
        {
            get
            {
                return "Upload this file...";
            }
        }

        public override Keys ShortcutKeys
        {
            get
            {
                // Three parts OR-ed into one Keys value: the U key code plus the Shift and Alt
                // modifier bits.
                return Keys.U | Keys.Shift | Keys.Alt;
            }
        }

        public override Image Image
		{
			get
			{
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ToolsUploadAllStringsCommand.Image");
			}
		}

        public override String KeyTip
        {
            get
            {
                // The key tip is a single "U", separate from the shortcut above.
                return "U";
            }
        }
	}
}
