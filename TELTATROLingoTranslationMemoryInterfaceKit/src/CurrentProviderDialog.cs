/*
 * Lets the user pick a translation memory controller from a list of known URLs: the current memory
 * first, then the stored provider history, then a "Browse for TM..." item that is always kept
 * last. Choosing the browse item runs a connection dialog on a new controller; on success the
 * dialog keeps that controller in mBrowsed and selects its URL, and on failure it returns to the
 * previous selection. On OK, OnValidateInput turns the selected URL into a controller (the current
 * one, the browsed one or a new one), checks it with CheckSchema and keeps it in mChosen, and
 * OnAcceptInput then publishes it. The mSelecting flag stops selection changes made by the code
 * from being handled as user choices.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoMdiEditorApi;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// Chooses the translation memory to work with: one used before (the provider history), or
    /// another one whose server, database and login the user gives through "Browse for TM...".
    /// Set TranslationMemory before Run to select the current one; after OK it is the chosen one
    /// (the same controller when the choice did not change), checked by CheckSchema.
    /// </summary>
    public class CurrentProviderDialog : Dialog
    {
        /// <summary>
        /// The value of the browse item, a string rather than an IUrl, so checks on IUrl never
        /// match it.
        /// </summary>
        const string BrowseValue = "browse";

        /// <summary>
        /// Set only by a successful OnValidateInput and copied to TranslationMemory in
        /// OnAcceptInput.
        /// </summary>
        ITranslationMemoryController mChosen;
        /// <summary>
        /// The controller from the latest successful browse; the dialog owns it until it becomes
        /// the chosen one.
        /// </summary>
        ITranslationMemoryController mBrowsed;
        /// <summary>
        /// Index of the last real choice, restored after a failed browse; -1 before any choice.
        /// </summary>
        int mLastIndex = -1;
        /// <summary>
        /// True while the code itself changes the selection, so OnSelectedIndexChanged ignores that
        /// change.
        /// </summary>
        bool mSelecting;

        Label mProvidersLabel;
        ComboBox mProviders;
        Button mOK;
        Button mCancel;

        public CurrentProviderDialog()
        {
            InitializeComponent();
        }

        void InitializeComponent()
        {
            mProvidersLabel = new Label();
            mProviders = new ComboBox();
            mOK = new Button();
            mCancel = new Button();
            SuspendLayout();
            mProvidersLabel.Location = new Point(12, 12);
            mProvidersLabel.Name = "mProvidersLabel";
            mProvidersLabel.Size = new Size(400, 16);
            mProvidersLabel.Text = "&Translation memory:";
            mProviders.DropDownStyle = ComboBoxStyle.DropDownList;
            mProviders.Location = new Point(12, 30);
            mProviders.Name = "mProviders";
            mProviders.Size = new Size(400, 21);
            mOK.Location = new Point(256, 66);
            mOK.Name = "mOK";
            mOK.Size = new Size(75, 23);
            mOK.Text = "OK";
            mCancel.Location = new Point(337, 66);
            mCancel.Name = "mCancel";
            mCancel.Size = new Size(75, 23);
            mCancel.Text = "Cancel";
            Controls.AddRange(new Control[] { mProvidersLabel, mProviders, mOK, mCancel });
            ClientSize = new Size(424, 101);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CurrentProviderDialog";
            Text = "Select Translation Memory";
            ResumeLayout(false);
            PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // A browsed controller that was handed out through TranslationMemory now belongs to
            // the caller and is left open.
            if (disposing && mBrowsed != null && mBrowsed != TranslationMemory)
                mBrowsed.Dispose();
            mBrowsed = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The current memory when Run starts; after OK the chosen one.
        /// </summary>
        public ITranslationMemoryController TranslationMemory { get; set; }

        /// <summary>
        /// The memory of the stored current connection when it can be used, else the one the user
        /// chooses in the dialog over owner; null when there is none.
        /// </summary>
        public static ITranslationMemoryController CreateController(Control owner, UserAssistent ua)
        {
            // A missing value or "none" means no connection is stored, and the dialog is shown
            // instead.
            string stored = Registry.SharedMadCap.GetProtectedString(GlobalVariables.TranslationMemoryConnectionKey, null);
            if (!string.IsNullOrEmpty(stored) && stored != "none")
            {
                ITranslationMemoryController memory = TranslationMemoryController.Create(new Url(stored));
                if (memory != null)
                {
                    // CheckSchema has already told the user why the stored memory failed; that
                    // controller is disposed and the user then chooses one in the dialog.
                    if (CheckSchema(memory, ua) != null)
                        return memory;
                    memory.Dispose();
                }
            }
            using (var dialog = new CurrentProviderDialog())
            {
                // The dialog starts with TranslationMemory null, so no current entry is listed;
                // Cancel gives null.
                return dialog.Run(owner) == DialogResult.OK ? dialog.TranslationMemory : null;
            }
        }

        /// <summary>
        /// memory when its database can be read; otherwise tells the user why and returns null.
        /// </summary>
        public static ITranslationMemoryController CheckSchema(ITranslationMemoryController memory, IWin32Window owner)
        {
            return CheckSchema(memory, new UserAssistent(owner));
        }

        static ITranslationMemoryController CheckSchema(ITranslationMemoryController memory, UserAssistent ua)
        {
            // Controllers of any other type are returned without a check.
            var lingo = memory as LingoTranslationMemoryController;
            if (lingo == null)
                return memory;
            try
            {
                // Reading the language pairs serves as the probe: any exception means the database
                // can't be used.
                lingo.GetLanguagePairs();
                return memory;
            }
            catch (Exception e)
            {
                // The message shows the memory's display string, then a blank line ({1} is used
                // twice), then the exception text.
                ua.ReportException(string.Format("Lingo could not open the translation memory {0}.{1}{1}{2}",
                    TranslationMemoryController.DisplayString(lingo.ConnectionUrl), Environment.NewLine, e.Message));
                return null;
            }
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            mProviders.Items.Clear();
            // Added first so the current memory heads the list; AddProvider ignores a null URL.
            AddProvider(TranslationMemory == null ? null : TranslationMemory.ConnectionUrl);
            foreach (string connection in Registry.SharedMadCap.GetProtectedStringList(GlobalVariables.TranslationMemoryProvidersKey))
                AddProvider(new Url(connection));
            // Added last; AddProvider inserts everything after this point in front of it.
            mProviders.Items.Add(new DialogItem(BrowseValue, "Browse for TM..."));
            if (TranslationMemory != null)
                Select(TranslationMemory.ConnectionUrl);
        }

        void AddProvider(IUrl url)
        {
            if (url == null || !url.IsTranslationMemoryUrl())
                return;
            foreach (DialogItem item in mProviders.Items)
                if (item.Value is IUrl && url.Equals(item.Value))
                    return;
            // Keeps the browse item last: with three items whose last is the browse item, the
            // insert goes to index 2; without it, the URL is appended at Count.
            mProviders.Items.Insert(Math.Max(0, mProviders.Items.Count - (HasBrowseItem() ? 1 : 0)),
                new DialogItem(url, TranslationMemoryController.DisplayString(url)));
        }

        bool HasBrowseItem()
        {
            return mProviders.Items.Count > 0 && BrowseValue.Equals(((DialogItem)mProviders.Items[mProviders.Items.Count - 1]).Value);
        }

        void Select(object value)
        {
            // Set before SetControl, because SetControl raises the change event that must not be
            // handled here.
            mSelecting = true;
            try
            {
                SetControl(mProviders, value);
                mLastIndex = mProviders.SelectedIndex;
            }
            finally
            {
                mSelecting = false;
            }
        }

        /// <summary>
        /// "Browse for TM..." asks for the connection (RunConnectionDialog) and adds the memory to
        /// the list; a failed or cancelled browse returns to the previous choice.
        /// </summary>
        protected override void OnSelectedIndexChanged(Control c)
        {
            base.OnSelectedIndexChanged(c);
            if (c != mProviders || mSelecting)
                return;
            // Any real choice is remembered so a failed browse can return to it.
            if (!BrowseValue.Equals(GetControl(mProviders)))
            {
                mLastIndex = mProviders.SelectedIndex;
                return;
            }
            // A new, unconnected controller for the scheme; RunConnectionDialog asks for and sets
            // its connection.
            TranslationMemoryController memory = TranslationMemoryController.Create(ConnectionUrlExtensions.Scheme);
            DialogResult result = memory.RunConnectionDialog(this);
            if (result == DialogResult.OK)
            {
                // Only the latest browsed controller is kept; an earlier one is released.
                if (mBrowsed != null)
                    mBrowsed.Dispose();
                mBrowsed = memory;
                AddProvider(memory.ConnectionUrl);
                Select(memory.ConnectionUrl);
                return;
            }
            // Abort means the connection failed, and the user sees why; Cancel returns to the
            // previous choice without a message.
            if (result == DialogResult.Abort)
                UA.ReportException("Unable to connect to the database:" + Environment.NewLine + memory.LastException.Message);
            memory.Dispose();
            // Returns to the last real choice without handling the change again; with mLastIndex
            // at -1 the list shows no selection.
            mSelecting = true;
            mProviders.SelectedIndex = mLastIndex;
            mSelecting = false;
        }

        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
            // OK needs a memory URL, so neither the browse item nor an empty selection can be
            // accepted.
            mOK.Enabled = GetControl(mProviders) is IUrl;
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            base.OnValidateInput(e);
            if (e.Cancel)
                return;
            var url = GetControl(mProviders) as IUrl;
            if (url == null)
            {
                e.Cancel = true;
                return;
            }
            // An unchanged choice keeps the same controller and skips the check.
            if (TranslationMemory != null && url.Equals(TranslationMemory.ConnectionUrl))
            {
                mChosen = TranslationMemory;
                return;
            }
            bool browsed = mBrowsed != null && url.Equals(mBrowsed.ConnectionUrl);
            // The browsed controller is reused; any other URL gets a new controller.
            ITranslationMemoryController memory = browsed ? mBrowsed : TranslationMemoryController.Create(url);
            if (CheckSchema(memory, UA) == null)
            {
                // Only a controller made here is released; the browsed one stays with the dialog,
                // and Dispose releases it later.
                if (!browsed)
                    memory.Dispose();
                e.Cancel = true;
                return;
            }
            mChosen = memory;
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
            // TranslationMemory changes only here, after validation passed, so Cancel leaves the
            // caller's value.
            TranslationMemory = mChosen;
        }
    }
}
