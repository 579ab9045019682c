/*
 * Shows the progress of a termbase synchronization that runs on a background thread, then reports
 * how it ended. The caller sets DatabaseWrapper, RemoteDatabase, LeftLanguage and RightLanguage
 * before the run. OnDoBackgroundThreadTask calls Syncronize, which lends the dialog's ExecContext
 * to the wrapper and passes all four values on through RunTermbaseSync. The Dialog overrides give
 * the base class the two status labels, the two progress bars and the tabbed output box. When the
 * thread ends, OnBackgroundThreadFinished uses Aborted and WarningCount to decide whether to
 * close.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.GridViewEditorKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoDatabaseEditorKit
{
    /// <summary>
    /// Progress dialog for sync
    /// </summary>
    public partial class SyncProgressDialog : Dialog
    {
        #region Components

        private System.ComponentModel.IContainer components;
        private ProgressBar mProgress;
        private Button mCancel;
        private ProgressBar mProgress2;
        private OutputTabControl mOutputBox;
        private Label mStatusBox;
        private Label mStatusBox2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mProgress = new System.Windows.Forms.ProgressBar();
            this.mCancel = new System.Windows.Forms.Button();
            this.mProgress2 = new System.Windows.Forms.ProgressBar();
            this.mOutputBox = new TELTATRO.AppKit.OutputTabControl();
            this.mStatusBox = new System.Windows.Forms.Label();
            this.mStatusBox2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mProgress
            // 
            this.mProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mProgress.Location = new System.Drawing.Point(192, 12);
            this.mProgress.Name = "mProgress";
            this.mProgress.Size = new System.Drawing.Size(335, 13);
            this.mProgress.TabIndex = 7;
            // 
            // mCancel
            // 
            this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancel.Location = new System.Drawing.Point(448, 220);
            this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mCancel.Name = "mCancel";
            this.mCancel.Size = new System.Drawing.Size(79, 23);
            this.mCancel.TabIndex = 9;
            this.mCancel.Text = "Cancel";
            // 
            // mProgress2
            // 
            this.mProgress2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mProgress2.Location = new System.Drawing.Point(192, 31);
            this.mProgress2.Name = "mProgress2";
            this.mProgress2.Size = new System.Drawing.Size(335, 12);
            this.mProgress2.TabIndex = 15;
            // 
            // mOutputBox
            // 
            this.mOutputBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mOutputBox.Location = new System.Drawing.Point(13, 65);
            this.mOutputBox.Name = "mOutputBox";
            this.mOutputBox.SelectedIndex = 0;
            this.mOutputBox.Size = new System.Drawing.Size(514, 148);
            this.mOutputBox.TabIndex = 14;
            // 
            // mStatusBox
            // 
            this.mStatusBox.Location = new System.Drawing.Point(12, 12);
            this.mStatusBox.Name = "mStatusBox";
            this.mStatusBox.Size = new System.Drawing.Size(174, 13);
            this.mStatusBox.TabIndex = 18;
            this.mStatusBox.Text = "...";
            // 
            // mStatusBox2
            // 
            this.mStatusBox2.Location = new System.Drawing.Point(12, 31);
            this.mStatusBox2.Name = "mStatusBox2";
            this.mStatusBox2.Size = new System.Drawing.Size(174, 13);
            this.mStatusBox2.TabIndex = 19;
            this.mStatusBox2.Text = "...";
            // 
            // SyncProgressDialog
            // 
            this.CancelButton = this.mCancel;
            this.ClientSize = new System.Drawing.Size(540, 253);
            this.Controls.Add(this.mStatusBox2);
            this.Controls.Add(this.mStatusBox);
            this.Controls.Add(this.mProgress2);
            this.Controls.Add(this.mOutputBox);
            this.Controls.Add(this.mCancel);
            this.Controls.Add(this.mProgress);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(434, 176);
            this.Name = "SyncProgressDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Synchronization Progress";
            this.ResumeLayout(false);

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Must be set before the run starts, because Syncronize reads its ExecContext without a
        /// null check.
        /// </summary>
        public IDatabaseWrapper DatabaseWrapper { get; set; }

        /// <summary>
        /// Passed to TermbaseSync.Run, which builds a Url from it and opens that as a Termbase.
        /// </summary>
        public string RemoteDatabase { get; set; }

        /// <summary>
        /// With RightLanguage, this selects the langSet pair that entries are matched on and copied
        /// by.
        /// </summary>
        public string LeftLanguage { get; set; }

        public string RightLanguage { get; set; }

        #endregion

        #region Dialog Overrides

        public override string CopyStatus2MessagesToLog
        {
            get { return "standard"; }
        }

        public override string CopyStatusMessagesToLog
        {
            get { return "standard"; }
        }

        public override Control StatusBox
        {
            get { return this.mStatusBox; }
        }

        public override Control StatusBox2
        {
            get { return this.mStatusBox2; }
        }

        public override IOutputControl OutputControl
        {
            get { return this.mOutputBox; }
        }

        public override ProgressBar ProgressBar
        {
            get { return this.mProgress; }
        }

        public override ProgressBar ProgressBar2
        {
            get { return this.mProgress2; }
        }

        /// <summary>
        /// The number of entries on the output's error page.
        /// </summary>
        public int WarningCount
        {
            // Counts the entries on the output box's Errors page. A finished, non-aborted run
            // closes the dialog with OK only when this is zero.
            get { return this.mOutputBox.ErrorPage.EntryCount; }
        }

        public SyncProgressDialog()
        {
            InitializeComponent();
            // This must be set in the constructor so that OnDoBackgroundThreadTask runs off the UI
            // thread.
            this.EnableBackgroundThread = true;
        }

        /// <summary>
        /// The dialog closes by itself only when the run finished with no warnings. After an abort
        /// or warnings it stays open, and its Cancel button becomes a close button.
        /// </summary>
        protected override void OnBackgroundThreadFinished(EventArgs e)
        {
            MakeCancelButtonCloseButton();
            // Both bars go back to empty whatever the outcome, because the run is over.
            SetProgress(0, 0);
            SetProgress2(0, 0);
            if (Aborted)
            {
                // Goes to the Output page, the same page where TermbaseSync logs its Received and
                // Sent counts.
                Log("Output", "Aborted.");
                this.EnableCancelButton(true);
            }
            else
            {
                if (WarningCount == 0)
                {
                    CloseDialog(DialogResult.OK);
                }
                else if (WarningCount > 0)
                {
                    // The warnings are already on the Errors page, so this message only points the
                    // user to them.
                    UA.Format("Database was syncronized but with a set of warnings, listed in the \"Errors\" section");
                    UA.ReportException();
                }
            }
        }

        protected override bool OnControlClicked(Control c)
        {
            return base.OnControlClicked(c);
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
        }

        protected override void OnDialogVisible(EventArgs e)
        {
            base.OnDialogVisible(e);
        }

        //in background thread:
        protected override void OnDoBackgroundThreadTask(EventArgs e)
        {
            // Both copy directions run inside this one call. TermbaseSync checks Aborted between
            // the two copies, so an abort during the first skips the second.
            Syncronize();
        }

        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
        }

        #endregion

        #region Syncronize

        protected void Syncronize()
        {
            // The wrapper's execution context is swapped for this dialog's for the length of the
            // run. It is restored in finally, even when RunTermbaseSync throws.
            ExecContext oldEc = DatabaseWrapper.ExecContext;
            try
            {
                DatabaseWrapper.ExecContext = ExecContext;
                RunTermbaseSync();
            }
            finally
            {
                DatabaseWrapper.ExecContext = oldEc;
            }
        }

        #endregion

    }

}
