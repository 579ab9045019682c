/*
 * Declares the "Previous Page" view command: an unmodified Page Up shortcut, title, tooltip, image
 * and an optional default argument.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** NavigatePreviousPageCommand

	[ViewCommandGroup]
	public class NavigatePreviousPageCommand : Command
	{
        public override Keys ShortcutKeys
        {
            get
            {
                // Bare Page Up; with Control it becomes NavigateFirstPageCommand's shortcut.
                return Keys.Prior;
            }
        }

        public override String MenuTitle
		{
			get
			{
				return "Previous Page";
			}
		}

        public override String ToolTipText
        {
            get
            {
                return "Go to the previous page";
            }
        }

		public NavigatePreviousPageCommand(Object argument)
		{
			// Stores the argument unchanged, null included.
			this.DefaultArgument = argument;
		}

		/// <summary>
		/// Chains to the argument constructor with null, so DefaultArgument is explicitly set to
		/// null. NavigateNextPageCommand's parameterless constructor leaves it unassigned instead.
		/// </summary>
		public NavigatePreviousPageCommand()
			: this(null)
		{
		}

		public override Image Image
		{
			get
			{
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "NavigatePreviousPageCommand.Image");
			}
		}
		
	}
}
