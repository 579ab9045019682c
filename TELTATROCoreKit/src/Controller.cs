using System;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// A job that a progress dialog runs on a worker thread through DoThreadedJob. The job reports
    /// progress and logs through ExecContext and stops at ThrowOnAborted once UserAborted or
    /// ExecContext.Abort is set.
    /// </summary>
    public class Controller
    {
        volatile bool mUserAborted;

        public Controller()
        {
            ExecContext = new ExecContext(this);
        }

        public ExecContext ExecContext { get; set; }

        /// <summary>Set by the runner when the user cancels.</summary>
        public bool UserAborted
        {
            get { return mUserAborted; }
            set { mUserAborted = value; }
        }

        /// <summary>The job; subclasses that run threaded override it.</summary>
        public virtual object DoThreadedJob(object arg)
        {
            throw new InvalidOperationException(GetType().Name + " has no threaded job.");
        }

        protected void SetProgress(int value, int maximum)
        {
            ExecContext.SetProgress(value, maximum);
        }

        protected void IncProgress(int step)
        {
            ExecContext.IncProgress(step);
        }

        protected void ThrowOnAborted()
        {
            if (UserAborted || (ExecContext != null && ExecContext.Abort))
                throw new ThreadUserAbortedException();
        }
    }
}
