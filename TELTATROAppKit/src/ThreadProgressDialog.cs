using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Runs a job on a worker thread while it shows its status, a progress bar and Cancel. The job
    /// is the Controller's DoThreadedJob, or else the BackgroundJob event; the dialog shares the
    /// Controller's ExecContext, whose status and progress it shows. Run shows the dialog
    /// modally and closes it when the job ends: OK when it completed, Cancel when it failed, was
    /// aborted (Aborted) or the user cancelled.
    /// </summary>
    public class ThreadProgressDialog : Dialog
    {
        const string DefaultTitle = "Please Wait";
        const string DefaultStatus = "Working...";
        const string CancellingStatus = "Cancelling...";
        const string CancelText = "Cancel";

        Label mStatus;
        ProgressBar mProgress;
        Button mCancel;
        System.Windows.Forms.Timer mTimer;

        Thread mThread;
        Exception mException;
        bool mFinished;
        volatile bool mUserAborted;

        public ThreadProgressDialog()
        {
            EnableWhileBackgroundThreadRunningTimer = true;
            ReportBackgroundThreadExceptions = true;
            InitializeComponent();
        }

        void InitializeComponent()
        {
            mStatus = new Label();
            mProgress = new ProgressBar();
            mCancel = new Button();
            mTimer = new System.Windows.Forms.Timer();
            SuspendLayout();
            mStatus.AutoEllipsis = true;
            mStatus.Location = new Point(12, 12);
            mStatus.Name = "mStatus";
            mStatus.Size = new Size(360, 20);
            mProgress.Location = new Point(12, 38);
            mProgress.Name = "mProgress";
            mProgress.Size = new Size(360, 18);
            mCancel.Location = new Point(297, 68);
            mCancel.Name = "mCancel";
            mCancel.Size = new Size(75, 23);
            mCancel.DialogResult = DialogResult.Cancel;
            mTimer.Interval = 100;
            mTimer.Tick += delegate { UpdateProgress(); };
            ClientSize = new Size(384, 103);
            Controls.Add(mStatus);
            Controls.Add(mProgress);
            Controls.Add(mCancel);
            CancelButton = mCancel;
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ThreadProgressDialog";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                mTimer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The job: its DoThreadedJob runs on the worker thread, its progress and its ExecContext's
        /// status show in the dialog. When null, the BackgroundJob event is the job.
        /// </summary>
        public Controller Controller { get; set; }

        /// <summary>
        /// The job when no Controller is set; raised on the worker thread with this dialog as sender.
        /// </summary>
        public event EventHandler BackgroundJob;

        /// <summary>
        /// Cancel aborts the worker thread and closes at once, for jobs that never look at
        /// UserAborted. Otherwise Cancel sets UserAborted and waits for the job to stop.
        /// </summary>
        public bool AbortBackgroundThreadOnCancel { get; set; }

        /// <summary>
        /// A timer polls the Controller's progress and status while the job runs (true by default).
        /// </summary>
        public bool EnableWhileBackgroundThreadRunningTimer { get; set; }

        /// <summary>
        /// Tells the user about an exception that ended the job (true by default).
        /// </summary>
        public bool ReportBackgroundThreadExceptions { get; set; }

        /// <summary>
        /// Run throws the exception that ended the job: one of the same type and message, holding
        /// the job's own exception (and its stack trace) as InnerException.
        /// </summary>
        public bool RethrowExceptions { get; set; }

        /// <summary>
        /// The user cancelled. A BackgroundJob may read it from its sender to stop early.
        /// </summary>
        public bool UserAborted
        {
            get { return mUserAborted; }
        }

        /// <summary>
        /// Gives the title, status and Cancel button their texts where they have none yet.
        /// </summary>
        public void AssureLocalizedStrings()
        {
            if (string.IsNullOrEmpty(Text))
                Text = DefaultTitle;
            if (string.IsNullOrEmpty(mStatus.Text))
                mStatus.Text = DefaultStatus;
            if (string.IsNullOrEmpty(mCancel.Text))
                mCancel.Text = CancelText;
        }

        /// <summary>
        /// Shows the dialog over owner (null for none) while the job runs; returns when it has ended.
        /// </summary>
        public new DialogResult Run(IWin32Window owner)
        {
            mException = null;
            mFinished = false;
            ExecContext.Abort = false;
            mUserAborted = false;
            mCancel.Enabled = true;
            mProgress.Value = 0;
            if (mStatus.Text == CancellingStatus)
                mStatus.Text = DefaultStatus;
            DialogResult result = base.Run(owner);
            if (mException != null && RethrowExceptions)
                throw Rethrowable(mException);
            return result;
        }

        protected override void OnDialogInit(EventArgs e)
        {
            AssureLocalizedStrings();
            base.OnDialogInit(e);
        }

        protected override void OnDialogVisible(EventArgs e)
        {
            base.OnDialogVisible(e);
            Controller controller = Controller;
            if (controller == null)
            {
                mProgress.Style = ProgressBarStyle.Marquee;
            }
            else
            {
                ExecContext = controller.ExecContext;
                controller.UserAborted = false;
                if (EnableWhileBackgroundThreadRunningTimer)
                    mTimer.Start();
            }
            mThread = new Thread(Work);
            mThread.IsBackground = true;
            mThread.Name = GetType().Name;
            mThread.SetApartmentState(ApartmentState.STA);
            mThread.Start(controller);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancel or Escape while the job runs: the dialog closes when the job ends.
            if (!mFinished)
                RequestCancel();
            if (!mFinished)
            {
                e.Cancel = true;
                return;
            }
            base.OnFormClosing(e);
        }

        void RequestCancel()
        {
            if (mUserAborted)
                return;
            mUserAborted = true;
            Controller controller = Controller;
            if (controller != null)
                controller.UserAborted = true;
            mCancel.Enabled = false;
            mStatus.Text = CancellingStatus;
            if (AbortBackgroundThreadOnCancel && mThread != null)
            {
                mThread.Abort();
                Finish(null, true);
            }
        }

        void Work(object state)
        {
            Controller controller = (Controller)state;
            ExecContext context = ExecContext;
            Exception earlier = context.LastException;
            Exception error = null;
            bool aborted = false;
            try
            {
                if (controller != null)
                {
                    controller.DoThreadedJob(null);
                }
                else
                {
                    EventHandler job = BackgroundJob;
                    if (job != null)
                        job(this, EventArgs.Empty);
                }
            }
            catch (ThreadUserAbortedException)
            {
                aborted = true;
                // A job that failed records its exception in the ExecContext before it aborts.
                if (context.LastException != earlier)
                    error = context.LastException;
            }
            catch (ThreadAbortException)
            {
                aborted = true;
                Thread.ResetAbort();
            }
            catch (Exception e)
            {
                aborted = true;
                error = e;
            }
            try
            {
                BeginInvoke((MethodInvoker)delegate { Finish(error, aborted); });
            }
            catch (InvalidOperationException)
            {
                // The dialog has already closed (aborted on cancel) and lost its handle.
            }
        }

        void UpdateProgress()
        {
            if (mFinished)
                return;
            ExecContext context = ExecContext;
            int maximum = context.ProgressMaximum;
            if (maximum > 0)
            {
                mProgress.Maximum = maximum;
                mProgress.Value = Math.Max(0, Math.Min(maximum, context.Progress));
            }
            string status = context.Status;
            if (!mUserAborted && !string.IsNullOrEmpty(status))
                mStatus.Text = status;
        }

        void Finish(Exception error, bool aborted)
        {
            if (mFinished)
                return;
            mFinished = true;
            mTimer.Stop();
            ExecContext.Abort = aborted;
            mException = error;
            if (error != null && ReportBackgroundThreadExceptions)
                UA.ReportException(error.Message);
            // Setting the result ends the modal loop.
            DialogResult = aborted || mUserAborted ? DialogResult.Cancel : DialogResult.OK;
        }

        /// <summary>
        /// An exception of e's type and message with e inside, so e keeps its stack trace and
        /// callers can still catch it by type; a TargetInvocationException when the type has no
        /// (message, inner) constructor.
        /// </summary>
        static Exception Rethrowable(Exception e)
        {
            ConstructorInfo constructor = e.GetType().GetConstructor(new[] { typeof(string), typeof(Exception) });
            if (constructor != null)
            {
                try
                {
                    return (Exception)constructor.Invoke(new object[] { e.Message, e });
                }
                catch (TargetInvocationException)
                {
                }
            }
            return new TargetInvocationException(e.Message, e);
        }
    }
}
