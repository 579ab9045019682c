/*
 * Declares the "Last Page" view command: its shortcut, title, tooltip and small image, each
 * returned as a constant or loaded by resource name.
 */
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** NavigateLastPageCommand

	[ViewCommandGroup]
	public class NavigateLastPageCommand : Command
	{
        /// <summary>
        /// The shortcut is Ctrl+Page Down, pairing with Ctrl+Page Up for the first page.
        /// </summary>
        public override Keys ShortcutKeys
        {
            get
            {
                // Keys.Next is the Page Down key code, and Keys.Control adds the modifier.
                return Keys.Next | Keys.Control;
            }
        }

		public override string MenuTitle
		{
			get
			{
				return "Last Page";
			}
		}

        public override string ToolTipText
        {
            get
            {
                return "Go to the last page";
            }
        }

        public override Image Image
		{
			get
			{
				// Like the other page-navigation images, this one is looked up without the
				// LingoMdiEditor/ prefix.
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "NavigateLastPageCommand.Image");
			}
		}
	}
}
