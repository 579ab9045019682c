using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

using TELTATRO.AppKit;

namespace TELTATRO.AlignMdiEditorApi
{
	//
	// Class that implements a New Align Project command
	//
	[FileCommandGroup]
	public class FileAlignProjectCommand : Command
	{
		// The following command has an image
		override public Image Image { get { return base.LoadImage(typeof(Editor), "AlignMdiEditor/FileAlignProjectCommand.Image"); } }

		// The menu item text
		override public String MenuTitle
		{
			// The ellipsis in the title follows the menu convention for a command that opens a
			// dialog, here the wizard.
			get
			{
				return "New Align Project...";
			}
		}

		// The tool tip text
		override public String ToolTipText
		{
			get
			{
				return "Starts the New Align Project Wizard";
			}
		}

		// Display style determines whether text and/or an image is displayed on the button / menu item.
		override public ToolStripItemDisplayStyle DisplayStyle
		{
			get
			{
				// ImageAndText shows both the icon from Image and the MenuTitle text on the button
				// or menu item.
				return ToolStripItemDisplayStyle.ImageAndText;
			}
		}

		// The large image is used for Office 2007-style three-level ribbon menu items.
		override public BitmapSource LargeImage { get { return base.LoadImage("AlignMdiEditor/FileAlignProjectCommand.LargeImage.png"); } }

		// Office 2007-style keytips
		override public String KeyTip { get { return "N"; } }
	}
}
