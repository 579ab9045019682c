using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Report a bug, with the file it concerns.
    /// </summary>
    public class DebugReportBugCommand : Command
    {
        public DebugReportBugCommand()
        {
        }

        /// <summary>
        /// Runs with url unless invoked with another argument.
        /// </summary>
        public DebugReportBugCommand(IUrl url)
        {
            DefaultArgument = url;
        }

        public override string MenuTitle
        {
            get { return "Report Bug..."; }
        }

        public override string ToolTipText
        {
            get { return "Report a bug, with the file it concerns"; }
        }
    }
}
