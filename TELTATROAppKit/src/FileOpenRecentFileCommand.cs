/*
 * Describes the command that opens a recently opened file by its menu text and tooltip, with no
 * shortcut key.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Open a recently opened file.
    /// </summary>
    [FileCommandGroup]
    public class FileOpenRecentFileCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Recent File"; }
        }

        public override string ToolTipText
        {
            get { return "Open a recently opened file"; }
        }
    }
}
