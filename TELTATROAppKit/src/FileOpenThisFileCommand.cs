using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Open the file.
    /// </summary>
    [FileCommandGroup]
    public class FileOpenThisFileCommand : Command
    {
        public FileOpenThisFileCommand()
        {
        }

        /// <summary>
        /// Runs with url unless invoked with another argument.
        /// </summary>
        public FileOpenThisFileCommand(IUrl url)
        {
            DefaultArgument = url;
        }

        public override string MenuTitle
        {
            get { return "Open This File"; }
        }

        public override string ToolTipText
        {
            get { return "Open the file"; }
        }
    }
}
