/*
 * Declares the "Suggestions" view command: image, title, wait-cursor flag, tooltip and a Ctrl+G
 * shortcut. It has no large image or key tip.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** ViewOpenSuggestionsPaneCommand

	[ViewCommandGroup]
	public class ViewOpenSuggestionsPaneCommand : Command
	{
        public override Image Image
        {
			get
			{
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ViewOpenSuggestionsPaneCommand.Image");
			}
        }

        public override String MenuTitle
        {
            get
            {
                return "Suggestions";
            }
        }

        public override Boolean AutoWaitCursor
        {
            get
            {
                // True opts this command into the automatic wait cursor, matching the other
                // pane-opening commands.
                return true;
            }
        }

        public override String ToolTipText
        {
            get
            {
                return "Open the Suggestions Pane";
            }
        }

        public override Keys ShortcutKeys
        {
            get
            {
                // Ctrl+G: the G key code OR-ed with the Control modifier.
                return Keys.G | Keys.Control;
            }
        }
    }
}
