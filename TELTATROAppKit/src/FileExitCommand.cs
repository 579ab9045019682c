/*
 * Describes the Exit command by its menu text and tooltip, where X is the access key.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Close the program.
    /// </summary>
    [FileCommandGroup]
    public class FileExitCommand : Command
    {
        public override string MenuTitle
        {
            get { return "E&xit"; }
        }

        public override string ToolTipText
        {
            get { return "Close the program"; }
        }
    }
}
