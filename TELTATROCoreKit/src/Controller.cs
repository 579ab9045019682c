using System;
using System.Threading;

namespace TELTATRO.CoreKit {
    /// <summary>
    /// A job that a progress dialog runs on a worker thread through DoThreadedJob. The job reports
    /// progress (ProgressChanged, raised on the worker thread), logs through ExecContext and stops
    /// at ThrowOnAborted once UserAborted or ExecContext.Abort is set.
    /// </summary>
    public class Controller {
        int mProgress;
        int mProgressMaximum;
        volatile bool mUserAborted;

        public Controller() {
            ExecContext = new ExecContext(this);
        }

        public ExecContext ExecContext { get; set; }

        /// <summary>Set by the runner when the user cancels.</summary>
        public bool UserAborted {
            get { return mUserAborted; }
            set { mUserAborted = value; }
        }

        public int Progress { get { return mProgress; } }

        public int ProgressMaximum { get { return mProgressMaximum; } }

        public event EventHandler ProgressChanged;

        /// <summary>The job; subclasses that run threaded override it.</summary>
        public virtual object DoThreadedJob(object arg) {
            throw new InvalidOperationException(GetType().Name + " has no threaded job.");
        }

        protected void SetProgress(int value, int maximum) {
            mProgressMaximum = maximum;
            mProgress = value;
            OnProgressChanged();
        }

        protected void IncProgress(int step) {
            Interlocked.Add(ref mProgress, step);
            OnProgressChanged();
        }

        protected void ThrowOnAborted() {
            if (UserAborted || (ExecContext != null && ExecContext.Abort))
                throw new ThreadUserAbortedException();
        }

        void OnProgressChanged() {
            EventHandler handler = ProgressChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
