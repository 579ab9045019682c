/*
 * An abstract editor for database files: subclasses supply the database wrapper, the grid editor
 * and the overview page, and this class wires them together. Opening creates and connects the
 * wrapper. Loading the pages then creates the grid editor, which from that point handles saving
 * and hears about completed saves. Dispose releases the wrapper. Language attributes are shown
 * under their full names. BasicDialogPage displays the file's attributes and reaches the editor's
 * wrapper through the command router.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TELTATRO.CoreKit;
using TELTATRO.AppKit;
using TELTATRO.GridViewEditorKit;

namespace TELTATRO.LingoDatabaseEditorKit
{
    public abstract class LingoDatabaseEditor : PropertiesEditor
    {
        /// <summary>
        /// OnOpened calls this and connects the result. This editor keeps the wrapper in
        /// DatabaseWrapper and disposes it in Dispose.
        /// </summary>
        protected abstract IDatabaseWrapper CreateDatabaseWrapper();
        /// <summary>
        /// LoadPropertyPages calls this. The result becomes DataEditor and is also handed to the
        /// Entries page, so both share one grid editor.
        /// </summary>
        protected abstract LingoDatabaseGridViewEditor CreateGridViewEditor();
        /// <summary>
        /// Its page is added second, named "Overview", after "Entries".
        /// </summary>
        protected abstract Dialog CreateBasicPage();

        /// <summary>
        /// An explicit OpenAs of "litdb" wins. Only a null or empty OpenAs falls back to the file
        /// extension. Any other OpenAs, or an extension that doesn't match, returns null.
        /// </summary>
        public static Editor CreateEditor(IUrl url)
        {
            // The string == comparison is ordinal and case-sensitive, so an OpenAs of "LITDB" is
            // neither "litdb" nor empty, and the method returns null.
            if (url.OpenAs == "litdb")
            {
                return new LingoTermbaseDatabaseEditor();
            }
            else if (string.IsNullOrEmpty(url.OpenAs))
            {
                if (url.HasExtensionIn("litdb"))
                {
                    return new LingoTermbaseDatabaseEditor();
                }
            }
            return null;
        }

        /// <summary>
        /// Stays null until OnOpened runs. BasicDialogPage.Database reads it from there.
        /// </summary>
        public IDatabaseWrapper DatabaseWrapper { get; protected set; }
        protected LingoDatabaseGridViewEditor DataEditor { get; set; }

        public override string TypeLabel
        {
            get { return "Database Editor"; }
        }

        public override string RegistryRoot
        {
            get { return "LingoDatabaseEditor"; }
        }

        protected override void OnOpened()
        {
            // ExecContext and ComputeFullCount are set before Connect. The grid's Search uses
            // LastFullCount as its result count, so full counting must be on before the first
            // query.
            DatabaseWrapper = this.CreateDatabaseWrapper();
            DatabaseWrapper.ExecContext = this.ExecContext;
            DatabaseWrapper.ComputeFullCount = true;
            DatabaseWrapper.Connect();

            // The image depends on CurrentUrl's extension. It is set only after Connect returns,
            // so if Connect throws, neither this nor base.OnOpened runs.
            SmallImage = SmallTypeImage = ApplicationResources.Shared.ExternalImageManager.
                GetSmallImageForExtension(CurrentUrl);
        
            base.OnOpened();
        }

        protected override void OnSaved()
        {
            // The base save handling finishes before the grid editor is told about the save.
            base.OnSaved();

            if (DataEditor != null)
                DataEditor.OnParentSaved();
        }

        /// <summary>
        /// Once the Entries page exists, the grid editor does the saving. Having no changes counts
        /// as success without writing anything. base.SaveTo runs only while DataEditor is still
        /// null.
        /// </summary>
        public override bool SaveTo(IUrl url)
        {
            // A save with changes that the grid editor fails returns false. It does not fall back
            // to base.SaveTo.
            if (DataEditor != null)
                if (!HasChangesToSave() || DataEditor.SaveTo(url))
                    return true;
                else
                    return false;

            return base.SaveTo(url);
        }

        protected override void LoadPropertyPages()
        {
            // This must match the page name passed to AddPage below.
            this.StartupPage = "Entries";

            // DataEditor is only set here. Until the pages load, SaveTo uses the base save and
            // OnSaved skips the grid.
            DataEditor = CreateGridViewEditor();
            PropertiesDialog.AddPage(new SearchDialogPage()
                { GridViewEditor = DataEditor }, "Entries");
            PropertiesDialog.AddPage(CreateBasicPage(), "Overview");
        }

        protected override void BuildStandardToolStripItems(ToolStrip strip)
        {
            // The type label is added to the strip only when the menu strip can't be used. The
            // commands that follow are added in a fixed order: info bar toggle, then New, then
            // Search filter.
            if (!CanUseMenuStrip)
            {
                if (TypeLabel != null)
                    Command.AddLabelTo(strip, TypeLabel);
            }

            if (EnableInfoBar)
            {
                new ViewToggleShowInfoBarCommand().AddTo(this, strip);
            }

            new EditNewCommand().AddTo(this, strip);
            new ViewSearchFilterCommand().AddTo(this, strip);
        }

        /// <summary>
        /// Disposes the wrapper that OnOpened created and connected.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (DatabaseWrapper != null)
                    DatabaseWrapper.Dispose();
            }
            base.Dispose(disposing);
        }

        public override string ComputeTitle()
        {
            if (CurrentUrl == null)
                return base.ComputeTitle();
            string title = CurrentUrl.NameWithoutExtension;
            // Any nonzero Modified adds an asterisk. For example, "Terms.litdb" shows as "Terms",
            // or as "Terms*" with unsaved changes.
            if (Modified != 0)
                title += "*";
            return title;
        }

        #region Init and document creation
        public override void Init()
        {
            base.Init();
        }

        protected override void PostInitCapabilities()
        {
            base.PostInitCapabilities();

            // Only saving in place is offered. Save As, Save To and automatic reload stay off.
            CanSaveAs = false;
            CanSaveTo = false;
            CanSave = true;
            CanAutoReload = false;
        }
        #endregion
        #region Paths
        public override void SetProperty(PropertyPath path, object value)
        {
            string s0 = path.TryGetAt(0);
            string s1 = path.TryGetAt(1);
            base.SetProperty(path, value);
        }

        /// <summary>
        /// The two language attributes are mapped to their full language names for display. All
        /// other paths pass straight through to the base.
        /// </summary>
        public override object TryGetProperty(PropertyPath path, object defValue)
        {
            string s0 = path.TryGetAt(0);
            string s1 = path.TryGetAt(1);
            if (s0 == "attribute")
            {
                if (s1 == "LeftLanguage" || s1 == "RightLanguage")
                {
                    // The as cast turns any non-string result into null, so such a value also
                    // comes back as null instead of passing through unchanged.
                    string value = base.TryGetProperty(path, defValue) as string;
                    // A null result comes back as null.
                    if (value != null)
                        return TELTATRO.XmlKit.XmlLanguageManager.Shared.GetFullName(value);

                    return value;
                }
                else
                {
                    return base.TryGetProperty(path, defValue);
                }
            }
            else
            {
                return base.TryGetProperty(path, defValue);
            }
        }
        #endregion
    }

    #region BasicDialogPage
    /// <summary>
    /// Overview page. Every text box is read-only, so this page only shows the language pair, type
    /// and last sync.
    /// </summary>
    public class BasicDialogPage : Dialog
    {
        private System.ComponentModel.IContainer components;

        public BasicDialogPage()
        {
            InitializeComponent();
        }

        protected override void OnSetPath(PropertyPath path, object val)
        {
            base.OnSetPath(path, val);
        }

        protected override void OnAcceptInput(System.EventArgs e)
        {
            base.OnAcceptInput(e);
        }

        protected override bool OnControlClicked(System.Windows.Forms.Control c)
        {
            if (c == this.mBrowse)
            {
                return true;
            }

            return base.OnControlClicked(c);
        }

        protected override void OnDialogInit(System.EventArgs e)
        {
            base.OnDialogInit(e);
        }

        protected override void OnDialogVisible(System.EventArgs e)
        {
            base.OnDialogVisible(e);
        }

        public override void OnFileSystemChangedOutside(FileSystemEventArgs e)
        {
            base.OnFileSystemChangedOutside(e);
        }

        protected override void OnUpdateUI(System.Windows.Forms.Control c)
        {
            base.OnUpdateUI(c);
        }

        protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidateInput(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Lays out four read-only text boxes at x = 142, each anchored left and right so it widens
        /// with the page, beside labels at x = 21. There is also a "Synchronize Now..." button
        /// below them.
        /// </summary>
        private void InitializeComponent()
        {
            this.sync_attribute_RightLanguage = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.mBrowse = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.sync_attribute_Type = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.sync_attribute_LastSync = new System.Windows.Forms.TextBox();
            this.sync_attribute_LeftLanguage = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.sync_attribute_RightLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sync_attribute_RightLanguage.Location = new System.Drawing.Point(142, 38);
            this.sync_attribute_RightLanguage.Name = "sync_attribute_RightLanguage";
            this.sync_attribute_RightLanguage.ReadOnly = true;
            this.sync_attribute_RightLanguage.Size = new System.Drawing.Size(379, 20);
            this.sync_attribute_RightLanguage.TabIndex = 23;

            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(21, 41);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(74, 13);
            this.label4.TabIndex = 24;
            this.label4.Text = "To Language:";

            this.mBrowse.Location = new System.Drawing.Point(142, 149);
            this.mBrowse.Name = "mBrowse";
            this.mBrowse.Size = new System.Drawing.Size(163, 23);
            this.mBrowse.TabIndex = 28;
            this.mBrowse.Text = "Synchronize Now...";
            this.mBrowse.UseVisualStyleBackColor = true;

            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 67);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 13);
            this.label1.TabIndex = 29;
            this.label1.Text = "Type:";

            this.sync_attribute_Type.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sync_attribute_Type.Location = new System.Drawing.Point(142, 64);
            this.sync_attribute_Type.Name = "sync_attribute_Type";
            this.sync_attribute_Type.ReadOnly = true;
            this.sync_attribute_Type.Size = new System.Drawing.Size(379, 20);
            this.sync_attribute_Type.TabIndex = 30;

            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 93);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 31;
            this.label2.Text = "Last Sync:";

            this.sync_attribute_LastSync.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sync_attribute_LastSync.Location = new System.Drawing.Point(142, 90);
            this.sync_attribute_LastSync.Name = "sync_attribute_LastSync";
            this.sync_attribute_LastSync.ReadOnly = true;
            this.sync_attribute_LastSync.Size = new System.Drawing.Size(379, 20);
            this.sync_attribute_LastSync.TabIndex = 32;

            this.sync_attribute_LeftLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sync_attribute_LeftLanguage.Location = new System.Drawing.Point(142, 12);
            this.sync_attribute_LeftLanguage.Name = "sync_attribute_LeftLanguage";
            this.sync_attribute_LeftLanguage.ReadOnly = true;
            this.sync_attribute_LeftLanguage.Size = new System.Drawing.Size(379, 20);
            this.sync_attribute_LeftLanguage.TabIndex = 33;

            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(84, 13);
            this.label3.TabIndex = 34;
            this.label3.Text = "From Language:";

            this.ClientSize = new System.Drawing.Size(549, 392);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.sync_attribute_LeftLanguage);
            this.Controls.Add(this.sync_attribute_LastSync);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.sync_attribute_Type);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mBrowse);
            this.Controls.Add(this.sync_attribute_RightLanguage);
            this.Controls.Add(this.label4);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(434, 176);
            this.Name = "BasicDialogPage";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Basic";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox sync_attribute_RightLanguage;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button mBrowse;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox sync_attribute_Type;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox sync_attribute_LastSync;
        private System.Windows.Forms.TextBox sync_attribute_LeftLanguage;
        private System.Windows.Forms.Label label3;
        #endregion
        /// <summary>
        /// Finds the owning editor through CommandRouter from Caller. Returns null when that editor
        /// is not a LingoDatabaseEditor.
        /// </summary>
        public LingoDatabaseEditor Editor
        {
            get
            {
                TELTATRO.AppKit.Editor editor = CommandRouter.FindEditor(this.Caller);
                return editor as LingoDatabaseEditor;
            }
        }
            
        /// <summary>
        /// Null when there is no owning editor. Also null while the editor has not yet created its
        /// wrapper in OnOpened.
        /// </summary>
        public object Database
        {
            get
            {
                LingoDatabaseEditor editor = this.Editor;
                if (editor == null)
                    return null;

                return editor.DatabaseWrapper;
            }
        }
    }
        #endregion
}
