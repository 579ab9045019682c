/*
 * Describes the Close command by its menu text and tooltip, with no shortcut key.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Close the active document.
    /// </summary>
    [FileCommandGroup]
    public class FileCloseCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Close"; }
        }

        public override string ToolTipText
        {
            get { return "Close the active document"; }
        }
    }
}
