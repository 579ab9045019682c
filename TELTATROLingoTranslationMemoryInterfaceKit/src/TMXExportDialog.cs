/*
 * Exports one translation memory to a TMX file. The file field starts from TMXFile and can be
 * filled by a save dialog. OnValidateInput adds the TMX extension to a name without one and runs a
 * TMXExportController through TMXThreadProgressDialog.Complete. It cancels the close when the
 * export doesn't complete, so TMXFile changes only after a finished export.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// Exports a translation memory to a TMX file. OK runs the export (TMXExportController in a
    /// TMXThreadProgressDialog) and closes only when it completed; TMXFile is then the file written.
    /// </summary>
    public class TMXExportDialog : Dialog
    {
        /// <summary>
        /// The memory to export; it is passed to the export controller as given.
        /// </summary>
        readonly ITranslationMemoryController mSource;

        Label mSourceLabel;
        Label mFileLabel;
        TextBox mFile;
        Button mBrowse;
        Button mOK;
        Button mCancel;

        public TMXExportDialog(ITranslationMemoryController source)
        {
            mSource = source;
            InitializeComponent();
        }

        void InitializeComponent()
        {
            mSourceLabel = new Label();
            mFileLabel = new Label();
            mFile = new TextBox();
            mBrowse = new Button();
            mOK = new Button();
            mCancel = new Button();
            SuspendLayout();
            mSourceLabel.AutoEllipsis = true;
            mSourceLabel.Location = new Point(12, 12);
            mSourceLabel.Name = "mSourceLabel";
            mSourceLabel.Size = new Size(400, 16);
            mFileLabel.Location = new Point(12, 38);
            mFileLabel.Name = "mFileLabel";
            mFileLabel.Size = new Size(400, 16);
            mFileLabel.Text = "&Save as TMX file:";
            mFile.Location = new Point(12, 56);
            mFile.Name = "mFile";
            mFile.Size = new Size(319, 20);
            mBrowse.Location = new Point(337, 54);
            mBrowse.Name = "mBrowse";
            mBrowse.Size = new Size(75, 23);
            mBrowse.Text = "&Browse...";
            mOK.Location = new Point(256, 92);
            mOK.Name = "mOK";
            mOK.Size = new Size(75, 23);
            mOK.Text = "Export";
            mCancel.Location = new Point(337, 92);
            mCancel.Name = "mCancel";
            mCancel.Size = new Size(75, 23);
            mCancel.Text = "Cancel";
            Controls.AddRange(new Control[] { mSourceLabel, mFileLabel, mFile, mBrowse, mOK, mCancel });
            ClientSize = new Size(424, 127);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TMXExportDialog";
            Text = "Export TMX File";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The TMX file to write; set it before Run to fill the field. ".tmx" is added to a name
        /// without extension.
        /// </summary>
        public IUrl TMXFile { get; set; }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            mSourceLabel.Text = "Translation memory: " + TranslationMemoryController.DisplayString(mSource == null ? null : mSource.ConnectionUrl);
            SetControl(mFile, TMXFile == null ? null : TMXFile.ToUIString());
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c != mBrowse)
                return base.OnControlClicked(c);
            using (var save = new SaveFileDialog())
            {
                save.Filter = "TMX files (*.tmx)|*.tmx|All files (*.*)|*.*";
                // Fully qualified because, inside this class, TMXFile is the property, not the
                // class.
                save.DefaultExt = LingoTranslationMemoryInterfaceKit.TMXFile.Extension;
                save.FileName = GetControlString(mFile);
                if (save.ShowDialog(this) == DialogResult.OK)
                    SetControl(mFile, save.FileName);
            }
            // True marks the click as handled, so the base handler isn't called for Browse.
            return true;
        }

        /// <summary>
        /// Runs the export; the dialog stays open when it fails or is cancelled.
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
            // A name such as "mem" with no extension gets the TMX extension; a name with any
            // extension keeps it.
            IUrl file = new Url(GetControlString(mFile).Trim());
            if (file.Extension.Length == 0)
                file = file.ToExtension(LingoTranslationMemoryInterfaceKit.TMXFile.Extension);
            // False from Complete (a failed or cancelled export) keeps the dialog open.
            if (!TMXThreadProgressDialog.Complete(new TMXExportController(mSource, file), this))
            {
                e.Cancel = true;
                return;
            }
            // Set only after a completed export; after Cancel it keeps the value given before Run.
            TMXFile = file;
        }
    }
}
