/*
 * Declares the "First Page" view command with a Ctrl+Page Up shortcut, a title, a tooltip and a
 * small image.
 */
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** NavigateFirstPage

	[ViewCommandGroup]
	public class NavigateFirstPageCommand : Command
	{
        public override Keys ShortcutKeys
        {
            get
            {
                // Keys.Prior is the Page Up key code; OR-ing in Keys.Control adds the modifier.
                return Keys.Prior | Keys.Control;
            }
        }

        public override string MenuTitle
		{
			get
			{
				return "First Page";
			}
		}

        public override string ToolTipText
        {
            get
            {
                return "Go to the first page";
            }
        }

        public override Image Image
		{
			get
			{
				// The image name has no LingoMdiEditor/ prefix, like the other page-navigation
				// commands.
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "NavigateFirstPageCommand.Image");
			}
		}
	}
}
