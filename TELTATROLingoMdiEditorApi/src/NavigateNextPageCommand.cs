/*
 * Declares the "Next Page" view command: an unmodified Page Down shortcut, title, tooltip and
 * image. Two constructors allow an optional default argument.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** NavigateNextPageCommand

    [ViewCommandGroup]
    public class NavigateNextPageCommand : Command
    {
        public override Keys ShortcutKeys
        {
            get
            {
                // With no modifier this is bare Page Down; adding Control gives
                // NavigateLastPageCommand's shortcut.
                return Keys.Next;
            }
        }

        public override String MenuTitle
        {
            get
            {
                return "Next Page";
            }
        }
        
        public override String ToolTipText
        {
            get
            {
                return "Go to the next page";
            }
        }

        /// <summary>
        /// Leaves DefaultArgument unassigned, whereas the argument constructor sets it.
        /// </summary>
        public NavigateNextPageCommand()
        {
        }

        public NavigateNextPageCommand(Object argument)
        {
            // The argument is stored as given, including null.
            this.DefaultArgument = argument;
        }

        public override Image Image
		{
			get
			{
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "NavigateNextPageCommand.Image");
			}
		}
    }
}
