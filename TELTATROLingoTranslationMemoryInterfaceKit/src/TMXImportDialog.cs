/*
 * Imports a TMX file into a translation memory chosen from a list of URLs: the current memory, the
 * preset TranslationMemory, then the stored provider history. OnValidateInput checks that the file
 * exists and resolves the chosen URL to a controller, reusing the current or preset one when the
 * URL matches and otherwise creating a new one. It then runs a TMXImportController through
 * TMXThreadProgressDialog.Complete. Only a completed import sets mTarget, which OnAcceptInput
 * publishes as TranslationMemory; a controller created here is disposed when the import fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// Imports a TMX file into a translation memory: the current one or another known one. OK runs
    /// the import (TMXImportController in a TMXThreadProgressDialog) and closes only when it
    /// completed; TranslationMemory is then the memory imported into.
    /// </summary>
    public class TMXImportDialog : Dialog
    {
        /// <summary>
        /// The caller's memory; this dialog never disposes it.
        /// </summary>
        readonly ITranslationMemoryController mCurrent;
        /// <summary>
        /// Set only after a completed import and copied to TranslationMemory in OnAcceptInput.
        /// </summary>
        ITranslationMemoryController mTarget;

        Label mFileLabel;
        TextBox mFile;
        Button mBrowse;
        Label mTargetLabel;
        ComboBox mTargets;
        Button mOK;
        Button mCancel;

        /// <summary>
        /// An import into current unless the user picks another memory.
        /// </summary>
        public TMXImportDialog(ITranslationMemoryController current)
        {
            mCurrent = current;
            // Without a change by the caller, the default target is the current memory.
            TranslationMemory = current;
            InitializeComponent();
        }

        void InitializeComponent()
        {
            mFileLabel = new Label();
            mFile = new TextBox();
            mBrowse = new Button();
            mTargetLabel = new Label();
            mTargets = new ComboBox();
            mOK = new Button();
            mCancel = new Button();
            SuspendLayout();
            mFileLabel.Location = new Point(12, 12);
            mFileLabel.Name = "mFileLabel";
            mFileLabel.Size = new Size(400, 16);
            mFileLabel.Text = "&TMX file:";
            mFile.Location = new Point(12, 30);
            mFile.Name = "mFile";
            mFile.Size = new Size(319, 20);
            mBrowse.Location = new Point(337, 28);
            mBrowse.Name = "mBrowse";
            mBrowse.Size = new Size(75, 23);
            mBrowse.Text = "&Browse...";
            mTargetLabel.Location = new Point(12, 62);
            mTargetLabel.Name = "mTargetLabel";
            mTargetLabel.Size = new Size(400, 16);
            mTargetLabel.Text = "&Import into translation memory:";
            mTargets.DropDownStyle = ComboBoxStyle.DropDownList;
            mTargets.Location = new Point(12, 80);
            mTargets.Name = "mTargets";
            mTargets.Size = new Size(400, 21);
            mOK.Location = new Point(256, 116);
            mOK.Name = "mOK";
            mOK.Size = new Size(75, 23);
            mOK.Text = "Import";
            mCancel.Location = new Point(337, 116);
            mCancel.Name = "mCancel";
            mCancel.Size = new Size(75, 23);
            mCancel.Text = "Cancel";
            Controls.AddRange(new Control[] { mFileLabel, mFile, mBrowse, mTargetLabel, mTargets, mOK, mCancel });
            ClientSize = new Size(424, 151);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TMXImportDialog";
            Text = "Import TMX File";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The TMX file to import; set it before Run to fill the field.
        /// </summary>
        public IUrl TMXFile { get; set; }

        /// <summary>
        /// The memory to import into, chosen in the list when Run starts; after OK the memory the
        /// file was imported into (the current one itself, or a new controller for another).
        /// </summary>
        public ITranslationMemoryController TranslationMemory { get; set; }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            SetControl(mFile, TMXFile == null ? null : TMXFile.ToUIString());
            mTargets.Items.Clear();
            // The current memory comes first, then TranslationMemory if the caller set another
            // one, then the history; AddTarget drops nulls, other schemes and duplicates.
            AddTarget(mCurrent == null ? null : mCurrent.ConnectionUrl);
            AddTarget(TranslationMemory == null ? null : TranslationMemory.ConnectionUrl);
            foreach (string connection in Registry.SharedMadCap.GetProtectedStringList(GlobalVariables.TranslationMemoryProvidersKey))
                AddTarget(new Url(connection));
            if (TranslationMemory != null)
                SetControl(mTargets, TranslationMemory.ConnectionUrl);
        }

        void AddTarget(IUrl url)
        {
            if (url == null || !url.IsTranslationMemoryUrl())
                return;
            foreach (DialogItem item in mTargets.Items)
                if (((IUrl)item.Value).EqualsPlainNoCase(url))
                    return;
            mTargets.Items.Add(new DialogItem(url, TranslationMemoryController.DisplayString(url)));
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c != mBrowse)
                return base.OnControlClicked(c);
            using (var open = new OpenFileDialog())
            {
                open.Filter = "TMX files (*.tmx)|*.tmx|All files (*.*)|*.*";
                open.FileName = GetControlString(mFile);
                if (open.ShowDialog(this) == DialogResult.OK)
                    SetControl(mFile, open.FileName);
            }
            return true;
        }

        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
            // The list is empty when no memory URL is known, and then Import stays disabled.
            mOK.Enabled = mTargets.SelectedIndex >= 0;
        }

        /// <summary>
        /// Runs the import; the dialog stays open when it fails or is cancelled.
        /// </summary>
        protected override void OnValidateInput(CancelEventArgs e)
        {
            base.OnValidateInput(e);
            if (e.Cancel)
                return;
            if (!ValidateNonEmpty(mFile, "The TMX file"))
            {
                e.Cancel = true;
                return;
            }
            IUrl file = new Url(GetControlString(mFile).Trim());
            // A missing file is reported before any import starts.
            if (!file.DoesFileExist())
            {
                UA.ReportException(string.Format("The TMX file {0} does not exist.", file.ToUIString()));
                e.Cancel = true;
                return;
            }
            var url = GetControl(mTargets) as IUrl;
            if (url == null)
            {
                e.Cancel = true;
                return;
            }
            // Pick reuses an existing controller with the same URL (the current one first); only
            // when neither matches is a new controller created, and the dialog owns that one
            // unless the import completes.
            ITranslationMemoryController target = Pick(mCurrent, url) ?? Pick(TranslationMemory, url)
                ?? TranslationMemoryController.Create(url);
            if (!TMXThreadProgressDialog.Complete(new TMXImportController(file, target), this))
            {
                // Only a controller created here is released; the current and preset ones belong
                // to the caller.
                if (target != mCurrent && target != TranslationMemory)
                    target.Dispose();
                e.Cancel = true;
                return;
            }
            TMXFile = file;
            // A new controller passes to the caller through TranslationMemory when the dialog is
            // accepted.
            mTarget = target;
        }

        static ITranslationMemoryController Pick(ITranslationMemoryController memory, IUrl url)
        {
            // A null memory or connection URL gives null, so the caller tries the next candidate.
            return memory != null && memory.ConnectionUrl != null && memory.ConnectionUrl.EqualsPlainNoCase(url) ? memory : null;
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
            // Set only on accept; after Cancel, TranslationMemory keeps the value it had before
            // Run.
            TranslationMemory = mTarget;
        }
    }
}
