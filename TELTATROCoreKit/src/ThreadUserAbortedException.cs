using System;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// Thrown by a threaded job that stops because the user or the job itself aborted it.
    /// </summary>
    public class ThreadUserAbortedException : Exception
    {
        public ThreadUserAbortedException()
            : base("The operation was aborted.")
        {
        }
    }
}
