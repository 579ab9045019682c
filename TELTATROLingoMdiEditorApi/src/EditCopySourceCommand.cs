/*
 * Declares the "Revert to Source" edit command purely as display metadata. Each property override
 * returns a constant title, operation name, tooltip, display style or key tip, or loads an image
 * by resource name. The class holds no fields, so every getter works out its value afresh on each
 * read.
 */
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** EditCopySourceCommand
	
	[EditCommandGroup]
	public class EditCopySourceCommand : Command
	{
        public override string MenuTitle
        {
			// DebuggerStepThrough makes the debugger step over this constant getter; OperationName
			// and ToolTipText carry the same attribute.
			[System.Diagnostics.DebuggerStepThrough]
            get
            {
                return "Revert to Source";
            }
        }

        public override string OperationName
        {
			[System.Diagnostics.DebuggerStepThrough]
            get
            {
                return "Revert to Source";
            }
        }

        public override string ToolTipText
        {
			[System.Diagnostics.DebuggerStepThrough]
            get
            {
                return "Replace the target segment with the source segment contents.";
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
				// The small image is looked up by a name paired with the AppKit Editor type;
				// nothing is cached here, so each read calls LoadImage again.
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/EditCopySourceCommand.Image");
			}
		}

		public override BitmapSource LargeImage
		{
			get
			{
				return base.LoadImage("LingoMdiEditor/EditCopySourceCommand.LargeImage.png");
			}
		}

        public override string KeyTip
        {
            get
            {
                return "R";
            }
        }
	}
}
