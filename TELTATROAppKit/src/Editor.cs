using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// An editor for one document. Editors nest: a root editor contains the editors it opened,
    /// and commands travel from an editor on to the editor that contains it.
    /// Standalone: new, set its controllers, Init(), Open(url), then place it (Dock Fill) in a form.
    /// </summary>
    public class Editor : UserControl, IResponder, IOperationOriginator, IPropertyHolder, IPaneView
    {
        readonly List<Editor> mContainedEditors = new List<Editor>();
        ITermbaseAdminController mTermbaseAdminController;
        ILingoAdminController mLingoAdminController;
        ITranslationMemoryController mTranslationMemory;
        OperationManager mOperationManager;
        Registry mRegistry;
        ExecContext mExecContext;
        int mModified;
        object mInitArg;
        readonly Dictionary<string, CustomToolStrip> mToolStrips = new Dictionary<string, CustomToolStrip>();
        readonly Dictionary<Keys, Command> mAccelerators = new Dictionary<Keys, Command>();
        readonly List<System.ComponentModel.BackgroundWorker> mBackgroundWorkers = new List<System.ComponentModel.BackgroundWorker>();
        Control mEditorBody;
        UserAssistent mUA;
        StatusStrip mStatusBar;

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
        public Editor FindContainedEditor(IUrl url)
        {
            return mContainedEditors.FirstOrDefault(e => e.CurrentUrl != null && e.CurrentUrl.Equals(url));
        }

        /// <summary>
        /// Closes the contained editor showing url, if there is one.
        /// </summary>
        public void CloseContainedEditor(IUrl url)
        {
            Editor editor = FindContainedEditor(url);
            if (editor != null)
                editor.Close();
        }

        /// <summary>
        /// Closes the editor and leaves the editor that contained it.
        /// </summary>
        public virtual void Close()
        {
            foreach (Editor contained in mContainedEditors.ToList())
                contained.Close();
            OnClosed(EventArgs.Empty);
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
        public Registry Registry
        {
            get { return mRegistry ?? (mRegistry = new Registry(Registry.Shared, RegistryRoot)); }
        }

        public ExecContext ExecContext
        {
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
        public int Modified
        {
            get { return mModified; }
            set
            {
                mModified = value;
                Text = ComputeTitle();
            }
        }

        public bool HasChangesToSave()
        {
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
        public ITermbaseAdminController TermbaseAdminController
        {
            get { return mTermbaseAdminController ?? (ParentEditor == null ? null : ParentEditor.TermbaseAdminController); }
            set { mTermbaseAdminController = value; }
        }

        /// <summary>
        /// The program's translation memory administration; an editor without its own uses its parent's.
        /// </summary>
        public ILingoAdminController LingoAdminController
        {
            get { return mLingoAdminController ?? (ParentEditor == null ? null : ParentEditor.LingoAdminController); }
            set { mLingoAdminController = value; }
        }

        /// <summary>
        /// The translation memory; an editor without its own uses its parent's.
        /// </summary>
        public ITranslationMemoryController TranslationMemory
        {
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
        public void PreInitAsComponent()
        {
            CanUseMenuStrip = false;
            EnableInfoBar = false;
        }

        /// <summary>
        /// Init inside parent (contained: listed in its ContainedEditors); arg is the URL Run opens, or null.
        /// </summary>
        public void Init(object arg, Editor parent, bool contained)
        {
            mInitArg = arg;
            ParentEditor = parent;
            if (parent != null && contained)
                parent.mContainedEditors.Add(this);
            SettleCapabilities();
            Init();
        }

        /// <summary>
        /// Settles the capabilities, builds the docks, bars, menu and accelerators, and loads the
        /// editor's settings.
        /// </summary>
        public virtual void Init()
        {
            SettleCapabilities();
            BuildDocks();
            BuildInfoBar();
            BuildStatusBar();
            BuildToolStrips();
            BuildMenu();
            BuildAcceleratorTable();
            if (!SkipLoadSettings)
            {
                LoadSettings();
                LoadSizeSettings();
            }
            if (CanUseNotifyIcon && !Modal && TopLevel)
            {
                BuildNotifyIcon();
            }
            ReloadToolStrips();
        }

        bool mCapabilitiesSettled;

        /// <summary>
        /// Runs PostInitCapabilities once, before the editor builds its views (an editor whose
        /// Init doesn't call the base one has it from Init(arg, parent, contained)).
        /// </summary>
        void SettleCapabilities()
        {
            if (!mCapabilitiesSettled)
            {
                mCapabilitiesSettled = true;
                PostInitCapabilities();
            }
        }

        /// <summary>
        /// Adjusts the capabilities once set: a read-only editor neither saves nor edits.
        /// </summary>
        protected virtual void PostInitCapabilities()
        {
            if (ReadOnly)
                CanSave = CanSaveAs = CanAdd = CanDelete = CanPaste = false;
        }

        /// <summary>
        /// Fills the info bar; by default with TypeLabel.
        /// </summary>
        protected virtual void InitInfoBar()
        {
            InfoBar.InfoText = TypeLabel;
        }

        /// <summary>
        /// Fills the tool strip: TypeLabel when there is no menu strip, the info bar toggle.
        /// </summary>
        protected virtual void BuildStandardToolStripItems(ToolStrip strip)
        {
            if (!CanUseMenuStrip && TypeLabel != null)
                Command.AddLabelTo(strip, TypeLabel);
            if (EnableInfoBar)
                new ViewToggleShowInfoBarCommand().AddTo(this, strip);
        }

        /// <summary>
        /// Starts the editor after Init(arg, ...): opens arg when it is a URL, else calls OnOpened
        /// on the data it was handed.
        /// </summary>
        public virtual void Run()
        {
            IUrl url = mInitArg as IUrl;
            if (url != null)
                Open(url);
            else
                OnOpened();
        }

        /// <summary>
        /// Opens url (again): OpenDocument reads it, OnOpened follows; the undo history starts anew.
        /// </summary>
        public void Open(IUrl url)
        {
            CurrentUrl = url;
            mOperationManager = new OperationManager(this);
            OpenDocument(url);
            OnOpened();
            Modified = 0;
        }

        /// <summary>
        /// Reads the document at url into Document.
        /// </summary>
        protected virtual void OpenDocument(IUrl url)
        {
            XmlDocument document = new XmlDocument();
            document.Load(url.ToFileSystemPath());
            Document = document;
        }

        /// <summary>
        /// Called when the document is open; brings the tool strip up to date.
        /// </summary>
        protected virtual void OnOpened()
        {
            UpdateUI();
        }

        /// <summary>
        /// Saves to CurrentUrl; then Modified is 0 and OnSaved runs. False when not saved.
        /// </summary>
        public virtual bool Save()
        {
            if (!CanSave || CurrentUrl == null || !SaveTo(CurrentUrl))
                return false;
            Modified = 0;
            OnSaved();
            return true;
        }

        /// <summary>
        /// Writes Document to url; false without a document.
        /// </summary>
        public virtual bool SaveTo(IUrl url)
        {
            if (Document == null)
                return false;
            using (System.IO.MemoryStream stream = SaveToMemory(url))
            {
                System.IO.File.WriteAllBytes(url.ToFileSystemPath(), stream.ToArray());
            }
            return true;
        }

        /// <summary>
        /// The document as the bytes SaveTo writes to url.
        /// </summary>
        public virtual System.IO.MemoryStream SaveToMemory(IUrl url)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            Document.Save(stream);
            return stream;
        }

        /// <summary>
        /// Called after a save; brings the tool strip up to date.
        /// </summary>
        protected virtual void OnSaved()
        {
            UpdateUI();
        }

        /// <summary>
        /// The file name (without extension when HideExtension), "*" when modified; TypeLabel
        /// without a document.
        /// </summary>
        public virtual string ComputeTitle()
        {
            if (CurrentUrl == null)
                return TypeLabel;
            return ComputeTitleFile() + (Modified != 0 ? "*" : "");
        }

        /// <summary>
        /// The document's name in the title: the file name, without extension when HideExtension.
        /// </summary>
        public virtual string ComputeTitleFile()
        {
            return HideExtension ? CurrentUrl.NameWithoutExtension : CurrentUrl.Name;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                System.Windows.Forms.Application.Idle -= OnIdle;
            base.Dispose(disposing);
        }

        #endregion

        #region Properties by path

        /// <summary>
        /// Sets ("attribute", name) on the document element and counts a change.
        /// </summary>
        public virtual void SetProperty(PropertyPath path, object value)
        {
            XmlElement root = Document == null ? null : Document.DocumentElement;
            if (root == null || path.TryGetAt(0) != "attribute" || path.TryGetAt(1) == null)
                throw new ArgumentException("No property at this path.", "path");
            root.SetAttribute(path.TryGetAt(1), Convert.ToString(value, CultureInfo.InvariantCulture));
            Modified++;
        }

        /// <summary>
        /// ("attribute", name) of the document element; defValue when absent.
        /// </summary>
        public virtual object TryGetProperty(PropertyPath path, object defValue)
        {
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
        public OperationManager OperationManager
        {
            get { return mOperationManager ?? (mOperationManager = new OperationManager(this)); }
            set { mOperationManager = value; }
        }

        /// <summary>
        /// Starts an undoable operation; one started while another is open joins it.
        /// </summary>
        public Operation StartOperation(string name)
        {
            return OperationManager.StartOperation(this, name);
        }

        /// <summary>
        /// Called after an operation this editor started was done or redone.
        /// </summary>
        public virtual void OnAfterDoOperation(Operation op)
        {
            UpdateUI();
        }

        /// <summary>
        /// Called after an operation this editor started was undone.
        /// </summary>
        public virtual void OnAfterUndoOperation(Operation op)
        {
            UpdateUI();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Brings the tool strip items up to date: enabled when a responder enables their
        /// command; a value the update reports becomes the item's text.
        /// </summary>
        public void UpdateUI()
        {
            if (DisableUIUpdates > 0)
                return;
            foreach (ToolStripItem item in ToolStrips.Values.SelectMany(strip => strip.Items.Cast<ToolStripItem>()).ToList())
            {
                Command command = item.Tag as Command;
                if (command == null)
                    continue;
                CommandContext cc = new CommandContext(command, item, null, true);
                bool handled = CommandRouter.Route(this, cc);
                ToolStripButton button = item as ToolStripButton;
                if (button != null)
                    button.Checked = cc.Checked && command.HighlightCheckedState;
                if (cc.Caption != null)
                    item.Text = cc.Caption;
                ToolStripComboBox box = item as ToolStripComboBox;
                if (box != null)
                {
                    box.Enabled = handled && cc.Enabled;
                    if (!box.DroppedDown)
                    {
                        Command.SelectValue(box, cc.Value);
                    }
                    continue;
                }
                LabeledNumericUpDownToolStripHost host = item as LabeledNumericUpDownToolStripHost;
                if (host != null)
                {
                    host.Update(cc);
                    continue;
                }
                item.Enabled = handled && cc.Enabled;
                if (cc.Value != null && !item.Selected)
                    item.Text = Convert.ToString(cc.Value, CultureInfo.CurrentCulture);
            }
        }

        void OnIdle(object sender, EventArgs e)
        {
            if (Visible && !IsDisposed)
                UpdateUI();
        }

        /// <summary>
        /// Reloads the document (FileReloadCommand) and shows or hides the info bar
        /// (ViewToggleShowInfoBarCommand); commands the editor cannot serve go on.
        /// </summary>
        public virtual bool OnCommand(CommandContext cc)
        {
            if (cc.Command is FileReloadCommand)
                return OnFileReloadCommand(cc);
            if (cc.Command is ViewToggleShowInfoBarCommand)
            {
                if (InfoBar == null)
                    return false;
                if (cc.InUpdate)
                    cc.Enabled = true;
                else
                {
                    InfoBar.Visible = !InfoBar.Visible;
                    Registry.Set("ShowInfoBar", InfoBar.Visible);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the document again; false when the editor can't.
        /// </summary>
        protected virtual bool OnFileReloadCommand(CommandContext cc)
        {
            if (!CanReload || CurrentUrl == null)
            {
                return false;
            }
            if (cc.InUpdate)
            {
                cc.Enabled = true;
            }
            else
            {
                Open(CurrentUrl);
            }
            return true;
        }

        /// <summary>
        /// Where commands routed to this editor start; the editor itself by default.
        /// </summary>
        public virtual IResponder GetFirstResponder()
        {
            return this;
        }

        public IResponder GetNextResponder()
        {
            return ParentEditor;
        }

        #endregion

        #region Frame: body, bars, accelerators, settings

        /// <summary>
        /// The control the document's views go into, below the bars.
        /// </summary>
        public Control EditorBody
        {
            get
            {
                if (mEditorBody == null)
                {
                    mEditorBody = new Panel { Dock = DockStyle.Fill };
                    Controls.Add(mEditorBody);
                    mEditorBody.BringToFront();
                }
                return mEditorBody;
            }
        }

        /// <summary>
        /// Message boxes owned by the editor.
        /// </summary>
        public UserAssistent UA
        {
            get { return mUA ?? (mUA = new UserAssistent(this)); }
        }

        /// <summary>
        /// The editor's tool strips by name ("Standard" holds BuildStandardToolStripItems).
        /// </summary>
        public Dictionary<string, CustomToolStrip> ToolStrips
        {
            get { return mToolStrips; }
        }

        /// <summary>
        /// A worker editor only reads and writes documents: no bars, no settings.
        /// </summary>
        public bool IsWorker { get; set; }

        public bool SkipLoadSettings { get; set; }

        public bool CanUseNotifyIcon { get; set; }

        /// <summary>
        /// The editor runs in a modal dialog.
        /// </summary>
        public bool Modal { get; set; }

        /// <summary>
        /// The editor is the program's main window rather than part of another.
        /// </summary>
        public bool TopLevel
        {
            get { return ParentEditor == null && Parent is Form && ((Form)Parent).TopLevel; }
        }

        /// <summary>
        /// Above zero while UpdateUI must leave the bars as they are.
        /// </summary>
        public int DisableUIUpdates { get; set; }

        bool? mSupportsTranslationMemory;
        bool? mSupportsTermbase;
        bool? mSupportsHyphenation;

        /// <summary>
        /// The program works with translation memories, termbases, hyphenation; an editor not told
        /// does as the editor holding it.
        /// </summary>
        public bool SupportsTranslationMemory
        {
            get { return mSupportsTranslationMemory ?? (ParentEditor != null && ParentEditor.SupportsTranslationMemory); }
            set { mSupportsTranslationMemory = value; }
        }

        public bool SupportsTermbase
        {
            get { return mSupportsTermbase ?? (ParentEditor != null && ParentEditor.SupportsTermbase); }
            set { mSupportsTermbase = value; }
        }

        public bool SupportsHyphenation
        {
            get { return mSupportsHyphenation ?? (ParentEditor != null && ParentEditor.SupportsHyphenation); }
            set { mSupportsHyphenation = value; }
        }

        /// <summary>
        /// The editor's views go into panes only when it is a pane dock itself; else they go into
        /// its body (EditorBody).
        /// </summary>
        protected virtual void BuildDocks()
        {
            if (CanUsePanes && !(this is IPaneDock))
            {
                CanUsePanes = false;
            }
        }

        /// <summary>
        /// Shows an info bar (InfoBar) above the document when EnableInfoBar.
        /// </summary>
        protected virtual void BuildInfoBar()
        {
            if (!EnableInfoBar || InfoBar != null)
            {
                return;
            }
            InfoBar = new InfoBar();
            InitInfoBar();
            InfoBar.Visible = Registry.GetBool("ShowInfoBar", true);
            Controls.Add(InfoBar);
            InfoBar.SendToBack();
        }

        /// <summary>
        /// A status bar for SetStatus along the bottom of a top-level editor.
        /// </summary>
        protected virtual void BuildStatusBar()
        {
            if (ParentEditor != null || mStatusBar != null)
            {
                return;
            }
            mStatusBar = new StatusStrip { Dock = DockStyle.Bottom };
            mStatusBar.Items.Add(new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft });
            Controls.Add(mStatusBar);
        }

        /// <summary>
        /// The "Standard" tool strip with BuildStandardToolStripItems; UpdateUI keeps it up to date on idle.
        /// </summary>
        protected virtual void BuildToolStrips()
        {
            if (!CanUseToolStrips || mToolStrips.ContainsKey("Standard"))
            {
                return;
            }
            CustomToolStrip strip = new CustomToolStrip { Name = "Standard", Dock = DockStyle.Top };
            BuildStandardToolStripItems(strip);
            mToolStrips.Add(strip.Name, strip);
            Controls.Add(strip);
            strip.SendToBack();
            System.Windows.Forms.Application.Idle += OnIdle;
        }

        /// <summary>
        /// A menu strip with the editor's commands when CanUseMenuStrip.
        /// </summary>
        protected virtual void BuildMenu()
        {
            if (!CanUseMenuStrip || MainMenuStrip != null)
            {
                return;
            }
            MenuStrip menu = new MenuStrip { Dock = DockStyle.Top };
            ToolStripMenuItem edit = new ToolStripMenuItem("&Edit");
            BuildContextMenu(edit.DropDown);
            menu.Items.Add(edit);
            Controls.Add(menu);
            menu.SendToBack();
        }

        MenuStrip MainMenuStrip
        {
            get { return Controls.OfType<MenuStrip>().FirstOrDefault(); }
        }

        /// <summary>
        /// The commands of the editor's context menu.
        /// </summary>
        protected virtual void BuildContextMenu(ToolStrip strip)
        {
            if (CanRunProperties)
            {
                new EditPropertiesCommand().AddTo(this, strip);
            }
        }

        /// <summary>
        /// The keys of the commands that have shortcut keys among the tool strips'.
        /// </summary>
        protected virtual void BuildAcceleratorTable()
        {
            foreach (Command command in mToolStrips.Values.SelectMany(strip => strip.Items.Cast<ToolStripItem>()).Select(item => item.Tag as Command))
            {
                if (command != null && command.ShortcutKeys != Keys.None)
                {
                    AddAccelerator(command);
                }
            }
        }

        /// <summary>
        /// A notify icon in the task bar tray showing the editor's title.
        /// </summary>
        protected virtual void BuildNotifyIcon()
        {
            NotifyIcon icon = new NotifyIcon { Text = ComputeTitle() ?? string.Empty, Icon = SystemIcons.Application, Visible = true };
            Disposed += (sender, e) => icon.Dispose();
        }

        /// <summary>
        /// Shows each tool strip as its "ToolStrip.Name" setting says.
        /// </summary>
        protected virtual void ReloadToolStrips()
        {
            foreach (CustomToolStrip strip in mToolStrips.Values)
            {
                strip.Visible = Registry.GetBool("ToolStrip." + strip.Name, true);
            }
        }

        public void AddAccelerator(Command command)
        {
            AddAccelerator(command, command.ShortcutKeys);
        }

        /// <summary>
        /// Binds keys to command (a command without keys gets none).
        /// </summary>
        public void AddAccelerator(Command command, Keys keys)
        {
            if (keys != Keys.None)
            {
                mAccelerators[keys] = command;
            }
        }

        /// <summary>
        /// The command bound to keys, or null.
        /// </summary>
        public Command LookupAccelerator(Keys keys)
        {
            Command command;
            if (mAccelerators.TryGetValue(keys, out command))
                return command;
            return ParentEditor == null ? null : ParentEditor.LookupAccelerator(keys);
        }

        /// <summary>
        /// Runs the command bound to keyData, for keys a view leaves; true when one ran.
        /// </summary>
        public virtual bool PostProcessCmdKey(ref Message msg, Keys keyData)
        {
            Command command = LookupAccelerator(keyData);
            return command != null && CommandRouter.TryInvoke(this, this, command);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return base.ProcessCmdKey(ref msg, keyData) || PostProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The editor's window size from its settings.
        /// </summary>
        protected virtual void LoadSizeSettings()
        {
            int width = Registry.GetInt("Width", 0);
            int height = Registry.GetInt("Height", 0);
            if (width > 0 && height > 0 && ParentEditor == null)
            {
                Size = new Size(width, height);
            }
        }

        /// <summary>
        /// The editor's settings: whether the info bar shows.
        /// </summary>
        protected virtual void LoadSettings()
        {
            if (InfoBar != null)
            {
                InfoBar.Visible = Registry.GetBool("ShowInfoBar", true);
            }
        }

        /// <summary>
        /// Takes the translation memory of the program's translation memory administration.
        /// </summary>
        protected virtual void LoadLingoAdminController()
        {
            if (mTranslationMemory == null && LingoAdminController != null)
            {
                mTranslationMemory = LingoAdminController.TranslationMemory;
            }
        }

        /// <summary>
        /// Takes the termbases of the editor holding this one as its own.
        /// </summary>
        protected virtual void LoadTermbaseAdminController()
        {
            mTermbaseAdminController = TermbaseAdminController;
        }

        /// <summary>
        /// No hyphenation rules ship with the program: the editor does without.
        /// </summary>
        protected virtual void LoadHyphenationController()
        {
            SupportsHyphenation = false;
        }

        /// <summary>
        /// The translation memory to use, the program's when the editor has none of its own;
        /// null when none is open.
        /// </summary>
        public ITranslationMemoryController AssureTranslationMemoryProvider()
        {
            LoadLingoAdminController();
            return TranslationMemory;
        }

        /// <summary>
        /// Shows a message in the root editor's status bar.
        /// </summary>
        public void SetStatus(string format, params object[] args)
        {
            Editor root = RootEditor;
            if (root.mStatusBar != null && root.mStatusBar.Items.Count > 0)
            {
                root.mStatusBar.Items[0].Text = args.Length == 0 ? format : string.Format(format, args);
            }
        }

        /// <summary>
        /// The project open in the program; null without one.
        /// </summary>
        public virtual IProject GetCurrentProject()
        {
            return ParentEditor == null ? null : ParentEditor.GetCurrentProject();
        }

        /// <summary>
        /// Clears the status bar's message.
        /// </summary>
        public void ClearUI()
        {
            SetStatus(string.Empty);
        }

        /// <summary>
        /// When the document was last written as the editor read it.
        /// </summary>
        public DateTime? OpenTime { get; set; }

        /// <summary>
        /// Gives the focus to the editor's main view.
        /// </summary>
        public virtual void SelectPrimary()
        {
            IResponder first = GetFirstResponder();
            Control control = first as Control;
            (control ?? this).Focus();
        }

        /// <summary>
        /// The contained editor that holds the focus; null for none.
        /// </summary>
        public Editor FindActiveContainedEditor()
        {
            return ContainedEditors.FirstOrDefault(editor => editor.ContainsFocus);
        }

        /// <summary>
        /// Opens url in a contained editor of the root editor (one already showing it, else a new
        /// one of the kind the root picks) and shows the place the url names.
        /// </summary>
        public Editor OpenEditorForUrl(IUrl url)
        {
            Editor root = RootEditor;
            MdiEditor mdi = root as MdiEditor;
            if (mdi != null && mdi.FindContainedEditor(url) == null)
            {
                mdi.OpenContainedEditor(url);
            }
            Editor editor = root.FindContainedEditor(url) ?? root.NewContainedEditor(url);
            if (editor != null)
            {
                editor.SelectFromUrl(url);
            }
            return editor;
        }

        /// <summary>
        /// A new editor for url, contained in this one and opened; null when the editor has none for url.
        /// </summary>
        protected virtual Editor NewContainedEditor(IUrl url)
        {
            return null;
        }

        /// <summary>
        /// Fills pane with its view (NewPaneView).
        /// </summary>
        public virtual void LoadPaneView(Pane pane)
        {
            pane.View = NewPaneView(pane);
        }

        #endregion

        #region Background workers

        /// <summary>
        /// Runs worker, kept until it completes or AbortBackgroundWorkers.
        /// </summary>
        public void StartBackgroundWorker(System.ComponentModel.BackgroundWorker worker)
        {
            mBackgroundWorkers.Add(worker);
            worker.RunWorkerCompleted += (sender, e) => mBackgroundWorkers.Remove(worker);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Asks the running workers to stop; their completion handlers see Cancelled.
        /// </summary>
        public void AbortBackgroundWorkers()
        {
            foreach (System.ComponentModel.BackgroundWorker worker in mBackgroundWorkers.ToList())
            {
                if (worker.WorkerSupportsCancellation)
                {
                    worker.CancelAsync();
                }
                mBackgroundWorkers.Remove(worker);
            }
        }

        #endregion

        #region Panes, find, selection

        /// <summary>
        /// The view for a pane of this editor; null when it has none of that name.
        /// </summary>
        protected virtual IPaneView NewPaneView(Pane pane)
        {
            IPaneView view = ContainedEditors.Select(editor => editor.NewPaneView(pane)).FirstOrDefault(v => v != null);
            if (view == null)
            {
                foreach (ResponderController controller in ResponderControllers)
                {
                    IPaneLoader loader = controller as IPaneLoader;
                    view = loader == null ? null : loader.NewPaneView(pane);
                    if (view != null)
                    {
                        break;
                    }
                }
            }
            return view;
        }

        /// <summary>
        /// The controllers that handle commands with the editor.
        /// </summary>
        public List<ResponderController> ResponderControllers { get; } = new List<ResponderController>();

        /// <summary>
        /// Called when the editor closes.
        /// </summary>
        protected virtual void OnClosed(EventArgs e)
        {
            AbortBackgroundWorkers();
        }

        /// <summary>
        /// What the find and replace pane searches in this editor; the editor itself when it can be searched.
        /// </summary>
        public virtual IFindAndReplaceable GetFindAndReplaceable()
        {
            return this as IFindAndReplaceable;
        }

        /// <summary>
        /// Opens url in this editor and searches it for context's phrase.
        /// </summary>
        public virtual void FindInFile(Url url, FindAndReplaceContext context)
        {
            Open(url);
            IFindAndReplaceable findable = GetFindAndReplaceable();
            if (findable != null)
            {
                findable.Find(context);
            }
        }

        /// <summary>
        /// Shows the place url names (its Tag or fragment); by default the editor takes the focus.
        /// </summary>
        protected virtual void SelectFromUrl(IUrl url)
        {
            Focus();
        }

        /// <summary>
        /// Whether the editor opens documents of the kind openAs names (its TypeLabel).
        /// </summary>
        public virtual bool Opens(string openAs)
        {
            return string.Equals(openAs, TypeLabel, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// File properties: without a dialog of its own the editor leaves the command.
        /// </summary>
        protected virtual bool OnFilePropertiesCommand(CommandContext cc)
        {
            return false;
        }

        #endregion
    }
}
