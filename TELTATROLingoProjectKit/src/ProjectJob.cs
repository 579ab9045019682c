using System;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// The job of a project progress dialog: Work runs on the dialog's worker thread and reports
    /// each step (progress and status) through Step, which stops the job once the user cancels.
    /// </summary>
    internal class ProjectJob : Controller
    {
        readonly Action<ProjectJob> mWork;

        internal ProjectJob(Action<ProjectJob> work)
        {
            mWork = work;
        }

        public override object DoThreadedJob(object arg)
        {
            mWork(this);
            return null;
        }

        internal void Step(int done, int count, string status)
        {
            ThrowOnAborted();
            SetProgress(done, count);
            ExecContext.SetStatus(status);
        }
    }
}
