using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit {
    /// <summary>
    /// An editor for one document. Editors nest: a root editor contains the editors it opened,
    /// and commands travel from an editor on to the editor that contains it.
    /// Standalone: new, set its controllers, Init(), Open(url), then place it (Dock Fill) in a form.
    /// </summary>
    public class Editor : UserControl, IResponder, IOperationOriginator, IPropertyHolder, IPaneView {
        readonly List<Editor> mContainedEditors = new List<Editor>();
        ITermbaseAdminController mTermbaseAdminController;
        ILingoAdminController mLingoAdminController;
        ITranslationMemoryController mTranslationMemory;
        OperationManager mOperationManager;
        Registry mRegistry;
        ExecContext mExecContext;
        int mModified;
        object mInitArg;
        ToolStrip mToolStrip;

        /// <summary>
        /// The document the editor shows.
        /// </summary>
        public IUrl CurrentUrl { get; set; }

        /// <summary>
        /// The editor that contains this one; null for a root editor.
        /// </summary>
        public Editor ParentEditor { get; private set; }

        public Editor RootEditor { get { return ParentEditor == null ? this : ParentEditor.RootEditor; } }

        public IEnumerable<Editor> ContainedEditors { get { return mContainedEditors; } }

        /// <summary>
        /// A new editor of the type typeName in the namespace assemblyName (a kit of the program),
        /// or null when the program has no such type.
        /// </summary>
        public static Editor LoadEditorFrom(string assemblyName, string typeName)
        {
            string fullName = assemblyName + "." + typeName;
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
            return type == null ? null : (Editor)Activator.CreateInstance(type);
        }

        /// <summary>
        /// The contained editor showing url, or null.
        /// </summary>
        public Editor FindContainedEditor(IUrl url) {
            return mContainedEditors.FirstOrDefault(e => e.CurrentUrl != null && e.CurrentUrl.Equals(url));
        }

        /// <summary>
        /// Closes the contained editor showing url, if there is one.
        /// </summary>
        public void CloseContainedEditor(IUrl url) {
            Editor editor = FindContainedEditor(url);
            if (editor != null)
                editor.Close();
        }

        /// <summary>
        /// Closes the editor and leaves the editor that contained it.
        /// </summary>
        public virtual void Close() {
            foreach (Editor contained in mContainedEditors.ToList())
                contained.Close();
            if (ParentEditor != null)
                ParentEditor.mContainedEditors.Remove(this);
            ParentEditor = null;
            Dispose();
        }

        #region Kind, settings, state

        /// <summary>
        /// The kind of editor as users read it; null for none.
        /// </summary>
        public virtual string TypeLabel { get { return null; } }

        /// <summary>
        /// The key of this kind of editor's settings under the shared store.
        /// </summary>
        public virtual string RegistryRoot { get { return GetType().Name; } }

        /// <summary>
        /// This kind of editor's settings (RegistryRoot in the shared store).
        /// </summary>
        public Registry Registry {
            get { return mRegistry ?? (mRegistry = new Registry(Registry.Shared, RegistryRoot)); }
        }

        public ExecContext ExecContext {
            get { return mExecContext ?? (mExecContext = new ExecContext(this)); }
        }

        /// <summary>
        /// The document as XML.
        /// </summary>
        public XmlDocument Document { get; set; }

        /// <summary>
        /// Changes since the last open or save (undo counts down); 0 means none. Setting it
        /// updates Text to ComputeTitle().
        /// </summary>
        public int Modified {
            get { return mModified; }
            set {
                mModified = value;
                Text = ComputeTitle();
            }
        }

        public bool HasChangesToSave() {
            return Modified != 0;
        }

        /// <summary>
        /// Opened for reading only: PostInitCapabilities turns saving and editing off.
        /// </summary>
        public bool ReadOnly { get; set; }

        public string HelpSystemCSHID { get; set; }

        public Image SmallImage { get; set; }

        public Image SmallTypeImage { get; set; }

        /// <summary>
        /// The termbases; an editor without its own uses its parent's.
        /// </summary>
        public ITermbaseAdminController TermbaseAdminController {
            get { return mTermbaseAdminController ?? (ParentEditor == null ? null : ParentEditor.TermbaseAdminController); }
            set { mTermbaseAdminController = value; }
        }

        /// <summary>
        /// The program's translation memory administration; an editor without its own uses its parent's.
        /// </summary>
        public ILingoAdminController LingoAdminController {
            get { return mLingoAdminController ?? (ParentEditor == null ? null : ParentEditor.LingoAdminController); }
            set { mLingoAdminController = value; }
        }

        /// <summary>
        /// The translation memory; an editor without its own uses its parent's.
        /// </summary>
        public ITranslationMemoryController TranslationMemory {
            get { return mTranslationMemory ?? (ParentEditor == null ? null : ParentEditor.TranslationMemory); }
            set { mTranslationMemory = value; }
        }

        #endregion

        #region Capabilities

        public bool CanSave { get; set; } = true;
        public bool CanSaveAs { get; set; } = true;
        public bool CanSaveTo { get; set; } = true;
        public bool CanReload { get; set; } = true;
        public bool CanAutoReload { get; set; } = true;
        public bool CanOpenFiles { get; set; } = true;
        public bool CanAdd { get; set; } = true;
        public bool CanDelete { get; set; } = true;
        public bool CanPaste { get; set; } = true;

        /// <summary>
        /// Deleting marks items deleted instead of removing them.
        /// </summary>
        public bool MarkDeleted { get; set; }

        /// <summary>
        /// The title leaves out the file extension.
        /// </summary>
        public bool HideExtension { get; set; }

        public bool CanUsePanes { get; set; } = true;

        /// <summary>
        /// Init builds the editor's tool strip.
        /// </summary>
        public bool CanUseToolStrips { get; set; } = true;

        /// <summary>
        /// The editor has a menu strip of its own; without one its tool strip starts with TypeLabel.
        /// </summary>
        public bool CanUseMenuStrip { get; set; }

        /// <summary>
        /// The editor can show the properties of its selection.
        /// </summary>
        public virtual bool CanRunProperties { get { return false; } }

        /// <summary>
        /// Init shows an info bar (InfoBar) above the document.
        /// </summary>
        public bool EnableInfoBar { get; set; }

        public InfoBar InfoBar { get; private set; }

        #endregion

        #region Init and open

        /// <summary>
        /// Prepares an editor that another control hosts: no menu strip and no info bar.
        /// </summary>
        public void PreInitAsComponent() {
            CanUseMenuStrip = false;
            EnableInfoBar = false;
        }

        /// <summary>
        /// Init inside parent (contained: listed in its ContainedEditors); arg is the URL Run opens, or null.
        /// </summary>
        public void Init(object arg, Editor parent, bool contained) {
            mInitArg = arg;
            ParentEditor = parent;
            if (parent != null && contained)
                parent.mContainedEditors.Add(this);
            Init();
        }

        /// <summary>
        /// Settles the capabilities and builds the info bar and tool strip.
        /// </summary>
        public virtual void Init() {
            PostInitCapabilities();
            if (EnableInfoBar) {
                InfoBar = new InfoBar();
                InitInfoBar();
                InfoBar.Visible = Registry.GetBool("ShowInfoBar", true);
                Controls.Add(InfoBar);
                InfoBar.SendToBack();
            }
            if (CanUseToolStrips) {
                mToolStrip = new ToolStrip();
                mToolStrip.Dock = DockStyle.Top;
                BuildStandardToolStripItems(mToolStrip);
                Controls.Add(mToolStrip);
                mToolStrip.SendToBack();
                System.Windows.Forms.Application.Idle += OnIdle;
            }
        }

        /// <summary>
        /// Adjusts the capabilities once set: a read-only editor neither saves nor edits.
        /// </summary>
        protected virtual void PostInitCapabilities() {
            if (ReadOnly)
                CanSave = CanSaveAs = CanAdd = CanDelete = CanPaste = false;
        }

        /// <summary>
        /// Fills the info bar; by default with TypeLabel.
        /// </summary>
        protected virtual void InitInfoBar() {
            InfoBar.InfoText = TypeLabel;
        }

        /// <summary>
        /// Fills the tool strip: TypeLabel when there is no menu strip, the info bar toggle.
        /// </summary>
        protected virtual void BuildStandardToolStripItems(ToolStrip strip) {
            if (!CanUseMenuStrip && TypeLabel != null)
                Command.AddLabelTo(strip, TypeLabel);
            if (EnableInfoBar)
                new ViewToggleShowInfoBarCommand().AddTo(this, strip);
        }

        /// <summary>
        /// Starts the editor after Init(arg, ...): opens arg when it is a URL, else calls OnOpened
        /// on the data it was handed.
        /// </summary>
        public virtual void Run() {
            IUrl url = mInitArg as IUrl;
            if (url != null)
                Open(url);
            else
                OnOpened();
        }

        /// <summary>
        /// Opens url (again): Open1 reads it, OnOpened follows; the undo history starts anew.
        /// </summary>
        public void Open(IUrl url) {
            CurrentUrl = url;
            mOperationManager = new OperationManager(this);
            Open1(url);
            OnOpened();
            Modified = 0;
        }

        /// <summary>
        /// Reads the document at url into Document.
        /// </summary>
        protected virtual void Open1(IUrl url) {
            XmlDocument document = new XmlDocument();
            document.Load(url.ToFileSystemPath());
            Document = document;
        }

        /// <summary>
        /// Called when the document is open; brings the tool strip up to date.
        /// </summary>
        protected virtual void OnOpened() {
            UpdateUI();
        }

        /// <summary>
        /// Saves to CurrentUrl; then Modified is 0 and OnSaved runs. False when not saved.
        /// </summary>
        public virtual bool Save() {
            if (!CanSave || CurrentUrl == null || !SaveTo(CurrentUrl))
                return false;
            Modified = 0;
            OnSaved();
            return true;
        }

        /// <summary>
        /// Writes Document to url; false without a document.
        /// </summary>
        public virtual bool SaveTo(IUrl url) {
            if (Document == null)
                return false;
            Document.Save(url.ToFileSystemPath());
            return true;
        }

        /// <summary>
        /// Called after a save; brings the tool strip up to date.
        /// </summary>
        protected virtual void OnSaved() {
            UpdateUI();
        }

        /// <summary>
        /// The file name (without extension when HideExtension), "*" when modified; TypeLabel
        /// without a document.
        /// </summary>
        public virtual string ComputeTitle() {
            if (CurrentUrl == null)
                return TypeLabel;
            return (HideExtension ? CurrentUrl.NameWithoutExtension : CurrentUrl.Name) + (Modified != 0 ? "*" : "");
        }

        protected override void Dispose(bool disposing) {
            if (disposing)
                System.Windows.Forms.Application.Idle -= OnIdle;
            base.Dispose(disposing);
        }

        #endregion

        #region Properties by path

        /// <summary>
        /// Sets ("attribute", name) on the document element and counts a change.
        /// </summary>
        public virtual void SetProperty(PropertyPath path, object value) {
            XmlElement root = Document == null ? null : Document.DocumentElement;
            if (root == null || path.TryGetAt(0) != "attribute" || path.TryGetAt(1) == null)
                throw new ArgumentException("No property at this path.", "path");
            root.SetAttribute(path.TryGetAt(1), Convert.ToString(value, CultureInfo.InvariantCulture));
            Modified++;
        }

        /// <summary>
        /// ("attribute", name) of the document element; defValue when absent.
        /// </summary>
        public virtual object TryGetProperty(PropertyPath path, object defValue) {
            XmlElement root = Document == null ? null : Document.DocumentElement;
            if (root == null || path.TryGetAt(0) != "attribute" || path.TryGetAt(1) == null)
                return defValue;
            XmlAttribute attribute = root.GetAttributeNode(path.TryGetAt(1));
            return attribute == null ? defValue : attribute.Value;
        }

        #endregion

        #region Operations

        /// <summary>
        /// Undo history; contained editors may share their parent's.
        /// </summary>
        public OperationManager OperationManager {
            get { return mOperationManager ?? (mOperationManager = new OperationManager(this)); }
            set { mOperationManager = value; }
        }

        /// <summary>
        /// Starts an undoable operation; one started while another is open joins it.
        /// </summary>
        public Operation StartOperation(string name) {
            return OperationManager.StartOperation(this, name);
        }

        /// <summary>
        /// Called after an operation this editor started was done or redone.
        /// </summary>
        public virtual void OnAfterDoOperation(Operation op) {
            UpdateUI();
        }

        /// <summary>
        /// Called after an operation this editor started was undone.
        /// </summary>
        public virtual void OnAfterUndoOperation(Operation op) {
            UpdateUI();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Brings the tool strip items up to date: enabled when a responder enables their
        /// command; a value the update reports becomes the item's text.
        /// </summary>
        public void UpdateUI() {
            if (mToolStrip == null)
                return;
            foreach (ToolStripItem item in mToolStrip.Items) {
                Command command = item.Tag as Command;
                if (command == null)
                    continue;
                CommandContext cc = new CommandContext(command, item, null, true);
                bool handled = CommandRouter.Route(this, cc);
                LabeledNumericUpDownToolStripHost host = item as LabeledNumericUpDownToolStripHost;
                if (host != null) {
                    host.Update(cc);
                    continue;
                }
                item.Enabled = handled && cc.Enabled;
                if (cc.Value != null && !item.Selected)
                    item.Text = Convert.ToString(cc.Value, CultureInfo.CurrentCulture);
            }
        }

        void OnIdle(object sender, EventArgs e) {
            if (Visible && !IsDisposed)
                UpdateUI();
        }

        /// <summary>
        /// Reloads the document (FileReloadCommand) and shows or hides the info bar
        /// (ViewToggleShowInfoBarCommand); commands the editor cannot serve go on.
        /// </summary>
        public virtual bool OnCommand(CommandContext cc) {
            if (cc.Command is FileReloadCommand) {
                if (!CanReload || CurrentUrl == null)
                    return false;
                if (cc.InUpdate)
                    cc.Enabled = true;
                else
                    Open(CurrentUrl);
                return true;
            }
            if (cc.Command is ViewToggleShowInfoBarCommand) {
                if (InfoBar == null)
                    return false;
                if (cc.InUpdate)
                    cc.Enabled = true;
                else {
                    InfoBar.Visible = !InfoBar.Visible;
                    Registry.Set("ShowInfoBar", InfoBar.Visible.ToString());
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Where commands routed to this editor start; the editor itself by default.
        /// </summary>
        public virtual IResponder GetFirstResponder() {
            return this;
        }

        public IResponder GetNextResponder() {
            return ParentEditor;
        }

        #endregion
    }
}
