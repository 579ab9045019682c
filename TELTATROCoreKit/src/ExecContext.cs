using System;
using System.Diagnostics;
using System.Threading;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// What a job reports while it runs: a status text and log lines by channel ("standard",
    /// "exception", "Output" ...), raised through LineLogged and written to Trace.
    /// Progress is the job's progress as its Controller sets it. Abort and LastException tell the
    /// job's runner how it ended.
    /// </summary>
    public class ExecContext
    {
        public const string StandardChannel = "standard";
        public const string ExceptionChannel = "exception";

        volatile bool mAbort;
        int mProgress;
        int mProgressMaximum;
        int mIndent;

        public ExecContext()
        {
        }

        public ExecContext(object owner)
        {
            Owner = owner;
        }

        /// <summary>The object the job runs for (a dialog, a controller).</summary>
        public object Owner { get; private set; }

        public bool Abort
        {
            get { return mAbort; }
            set { mAbort = value; }
        }

        public Exception LastException { get; set; }

        /// <summary>
        /// Only kept for the designer code that sets it (to null); nothing reads it: lines logged
        /// go out through LineLogged.
        /// </summary>
        public object IConsole { get; set; }

        public string Status { get; private set; }

        public int Progress { get { return mProgress; } }

        public int ProgressMaximum { get { return mProgressMaximum; } }

        public void SetProgress(int value, int maximum)
        {
            mProgressMaximum = maximum;
            mProgress = value;
        }

        public void IncProgress(int step)
        {
            Interlocked.Add(ref mProgress, step);
        }

        /// <summary>Raised on the logging thread with the channel and the text of each line.</summary>
        public event Action<string, string> LineLogged;

        /// <summary>Raised on the calling thread with each new status text.</summary>
        public event Action<string> StatusChanged;

        public void SetStatus(string status)
        {
            Status = status;
            Action<string> handler = StatusChanged;
            if (handler != null)
                handler(status);
        }

        public void LogException(string message)
        {
            Write(ExceptionChannel, message);
        }

        /// <summary>Logs to the standard channel, indented by IndentStandardLog.</summary>
        public void LogStandard(string format, params object[] args)
        {
            Write(StandardChannel, new string(' ', mIndent) + Format(format, args));
        }

        /// <summary>Moves the indentation of later standard lines by delta spaces.</summary>
        public void IndentStandardLog(int delta)
        {
            mIndent = Math.Max(0, mIndent + delta);
        }

        public void LogLine(string channel, string format, params object[] args)
        {
            Write(channel, Format(format, args));
        }

        static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        void Write(string channel, string text)
        {
            Trace.WriteLine(text, channel);
            Action<string, string> handler = LineLogged;
            if (handler != null)
                handler(channel, text);
        }
    }
}
