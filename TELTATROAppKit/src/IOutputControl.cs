namespace TELTATRO.AppKit
{
    /// <summary>
    /// A control that shows the log lines of a job.
    /// </summary>
    public interface IOutputControl
    {
        /// <summary>
        /// Shows a line logged to channel.
        /// </summary>
        void AddLine(string channel, string line);
    }
}
