/*
 * Dialog that hosts a grid view editor in place of a placeholder panel and connects it to the
 * editor that opened the dialog. GridViewEditor must be assigned before the dialog initializes.
 * During init, the grid editor takes the calling editor's operation manager, database wrapper and
 * URL, and is embedded without panes or tool strips. File commands are switched off, while add and
 * delete follow whether the calling editor can save. The calling editor is looked up from Caller
 * through CommandRouter on each access.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;
using System.IO;
using TELTATRO.XmlKit;
using TELTATRO.CoreKit;
using TELTATRO.GridViewEditorKit;

namespace TELTATRO.LingoDatabaseEditorKit
{
    public class SearchDialogPage : Dialog
    {
        #region Members

        LingoDatabaseGridViewEditor mGridViewEditor;
        private System.ComponentModel.IContainer components;
        private Panel mProxy;

        #endregion

        #region Public Properties

        /// <summary>
        /// Resolved anew on every access; null when the caller's editor is not a
        /// LingoDatabaseEditor.
        /// </summary>
        public LingoDatabaseEditor Editor
        {
            get
            {
                var ed = CommandRouter.FindEditor(this.Caller);
                return ed as LingoDatabaseEditor;
            }
        }

        public LingoDatabaseGridViewEditor GridViewEditor
        {
            get { return mGridViewEditor; }
            set { mGridViewEditor = value; }
        }

        /// <summary>
        /// Null when no calling editor is found; otherwise the calling editor's wrapper.
        /// </summary>
        public object DatabaseWrapper
        {
            get
            {
                var ed = Editor;
                if (ed == null)
                    return null;
                return ed.DatabaseWrapper;
            }
        }

        #endregion

        #region Constructors

        public SearchDialogPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        protected override void OnSetPath(PropertyPath path, object val)
        {
            base.OnSetPath(path, val);
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
        }

        protected override bool OnControlClicked(Control c)
        {
            return base.OnControlClicked(c);
        }

        protected override void OnDialogInit(EventArgs e)
        {
            //This is the key initialization of this dialog page: it runs the GridView editor
            base.OnDialogInit(e);
            // Without an assigned grid editor, the placeholder panel stays empty.
            if (mGridViewEditor != null)
            {
                var ed = this.Editor;
                // Operation manager and wrapper are assigned before PreInitAsComponent and Init,
                // and the pane and tool-strip flags are set before the control swap and Init, so
                // the grid editor starts on the caller's data.
                mGridViewEditor.OperationManager = ed.OperationManager;
                mGridViewEditor.DatabaseWrapper = ed.DatabaseWrapper;
                mGridViewEditor.PreInitAsComponent();
                mGridViewEditor.CanUsePanes = false;
                mGridViewEditor.CanUseToolStrips = false;
                // The grid editor takes the placeholder's place in the dialog layout.
                ReplaceControl(mProxy, mGridViewEditor);
                mGridViewEditor.Init(null, ed, true);
                mGridViewEditor.Run();
                // Capability flags are set after Run, turning off every save, open and reload path
                // so the shared data is saved only through the calling editor.
                mGridViewEditor.CanSave = false;
                mGridViewEditor.CanSaveAs = false;
                mGridViewEditor.CanSaveTo = false;
                mGridViewEditor.CanOpenFiles = false;
                mGridViewEditor.CanReload = false;
                mGridViewEditor.CanAutoReload = false;
                // Adding and deleting are allowed only when the calling editor can save.
                mGridViewEditor.CanAdd = ed.CanSave;
                mGridViewEditor.CanDelete = ed.CanSave;
                mGridViewEditor.CurrentUrl = ed.CurrentUrl;
            }
        }

        protected override void OnDialogVisible(EventArgs e)
        {
            base.OnDialogVisible(e);
        }

        public override void OnFileSystemChangedOutside(FileSystemEventArgs e)
        {
            base.OnFileSystemChangedOutside(e);
        }

        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
        }

        protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidateInput(e);
        }

        #endregion

        #region Components

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when present, then lets the base dialog dispose
            // itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The placeholder is anchored on all four sides, so the grid editor that replaces it
        /// resizes with the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.mProxy = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // mProxy
            //
            //This mProxy panel is just a place-holder;
            //in OnDialogInit(), we run the GridView editor to fill 
            //this place holder up
            //
            this.mProxy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.mProxy.AutoSize = true;
            this.mProxy.Location = new System.Drawing.Point(13, 13);
            this.mProxy.Name = "mProxy";
            this.mProxy.Size = new System.Drawing.Size(524, 367);
            this.mProxy.TabIndex = 0;
            //
            // SearchDialogPage
            //
            this.ClientSize = new System.Drawing.Size(549, 392);
            this.Controls.Add(this.mProxy);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(434, 176);
            this.Name = "SearchDialogPage";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Entries";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }

}
