/*
 * Describes the "Confirm and Move Next" edit command as fixed metadata. The getters return a menu
 * title and an identical operation name, a tooltip, a display style, two images loaded by resource
 * name, a keyboard shortcut and a key tip. Nothing is stored between reads.
 */
using System;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** EditInsertTranslationMoveNextCommand

	[EditCommandGroup]
	public class EditInsertTranslationMoveNextCommand : Command
	{
        public override String MenuTitle
        {
            get
            {
                return "Confirm and Move Next";
            }
        }

        public override string OperationName
        {
            get
            {
                return "Confirm and Move Next";
            }
        }

        public override String ToolTipText
        {
            get
            {
                return "Accepts current segment, inserts translation into memory, and moves focus to next translated or untranslated segment.";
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
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/EditInsertTranslationMoveNextCommand.Image");
			}
        }

		public override BitmapSource LargeImage
		{
			get
			{
				return base.LoadImage("LingoMdiEditor/EditInsertTranslationMoveNextCommand.LargeImage.png");
			}
		}

        /// <summary>
        /// Keys.Down supplies the key code and Shift and Control are modifier bits; OR-ing them
        /// yields one Keys value, and their order does not matter.
        /// </summary>
        public override Keys ShortcutKeys
        {
            get
            {
                // The shortcut is Ctrl+Shift+Down Arrow.
                return Keys.Down | Keys.Shift | Keys.Control;
            }
        }

        public override String KeyTip
        {
            get
            {
                // This single-letter key tip is separate from the keyboard shortcut above; the two
                // are returned independently.
                return "N";
            }
        }
	}
}
