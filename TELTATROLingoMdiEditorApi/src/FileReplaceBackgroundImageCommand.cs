/*
 * Declares the "Replace Background Image..." file command's menu title, tooltip and small image as
 * fixed values.
 */
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** FileReplaceBackgroundImageCommand

    [FileCommandGroup]
    public class FileReplaceBackgroundImageCommand : Command
    {
        public override string MenuTitle
        {
            get
            {
                return "Replace Background Image...";
            }
        }

        public override string ToolTipText
        {
            get
            {
                return "Replace the background image with a localized version";
            }
        }

        public override Image Image
        {
            get
            {
                // This resource name has no LingoMdiEditor/ prefix and does not match the class
                // name, so renaming the class leaves the image lookup unchanged.
                return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "FileReplaceImageCommand.Image");
            }
        }
    }
}
