using System;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Shows a job's log: lines of the exception channel on the "Errors" page, all others on
    /// the "Output" page.
    /// </summary>
    public class OutputTabControl : TabControl, IOutputControl
    {
        readonly OutputPage mOutputPage = new OutputPage("Output");

        public OutputTabControl()
        {
            ErrorPage = new OutputPage("Errors");
            TabPages.Add(mOutputPage);
            TabPages.Add(ErrorPage);
        }

        public OutputPage ErrorPage { get; private set; }

        public void AddLine(string channel, string line)
        {
            bool error = string.Equals(channel, ExecContext.ExceptionChannel, StringComparison.OrdinalIgnoreCase);
            (error ? ErrorPage : mOutputPage).Add(line);
        }
    }
}
