/*
 * Declares the file command with the menu title "Copy fixed source..." and its tooltip, both
 * returned as constants, with no image, shortcut or key tip.
 */
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** FileCopyCorrectedToTargetCommand

    [FileCommandGroup]
    public class FileCopyCorrectedToTargetCommand : Command
    {
        public override string ToolTipText
        {
            get
            {
                return "Copy the corrected XML source file to the target for translation";
            }
        }

        public override string MenuTitle
        {
            get
            {
                return "Copy fixed source...";
            }
        }
    }
}
