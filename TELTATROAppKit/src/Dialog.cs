using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Base of the dialogs. Run shows it modally: OnDialogInit fills it once as it loads,
    /// OnDialogVisible follows when it shows; on OK, OnValidateInput may keep it open, else
    /// OnAcceptInput takes the input. Clicks and selection changes of its controls come to
    /// OnControlClicked and OnSelectedIndexChanged, each followed by OnUpdateUI.
    /// </summary>
    public class Dialog : Form
    {
        bool mInitialized;
        UserAssistent mUA;
        Registry mRegistry;

        public Dialog()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Who opened the dialog (an editor or control); Run sets it to its owner unless set.
        /// </summary>
        public object Caller { get; set; }

        /// <summary>
        /// Messages to the user, over this dialog.
        /// </summary>
        public UserAssistent UA
        {
            get { return mUA ?? (mUA = new UserAssistent(this)); }
        }

        /// <summary>
        /// The settings of this kind of dialog (Dialogs/&lt;class name&gt; in the shared store).
        /// </summary>
        public Registry Registry
        {
            get { return mRegistry ?? (mRegistry = new Registry(Registry.Shared, "Dialogs/" + GetType().Name)); }
        }

        /// <summary>
        /// The help topic of this dialog.
        /// </summary>
        public string HelpSystemCSHID { get; set; }

        /// <summary>
        /// Shows the dialog modally over owner (a window, editor or control; null for none).
        /// </summary>
        public DialogResult Run(IWin32Window owner)
        {
            if (Caller == null)
                Caller = owner;
            IWin32Window window = ResolveOwner(owner);
            return window == null ? ShowDialog() : ShowDialog(window);
        }

        /// <summary>
        /// The visible top-level form that holds owner, or null; a window that is no control is kept.
        /// </summary>
        internal static IWin32Window ResolveOwner(IWin32Window owner)
        {
            Control control = owner as Control;
            if (control == null)
                return owner;
            Form form = control.IsDisposed ? null : control.TopLevelControl as Form;
            return form != null && form.Visible ? form : null;
        }

        #region Flow

        protected override void OnLoad(EventArgs e)
        {
            InitDialog(e);
            base.OnLoad(e);
        }

        void InitDialog(EventArgs e)
        {
            if (!mInitialized)
            {
                mInitialized = true;
                WireButton("mOK", DialogResult.OK);
                WireButton("mCancel", DialogResult.Cancel);
                LoadSyncControls(true);
                LoadRegistryControls();
                OnDialogInit(e);
                HookControls(this);
                OnUpdateUI(null);
            }
        }

        /// <summary>
        /// Starts the background thread (EnableBackgroundThread) and calls OnDialogVisible; a page
        /// hosted in another dialog gets OnDialogVisible from its host instead.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            if (TopLevel)
            {
                if (EnableBackgroundThread)
                    StartBackgroundThread();
                OnDialogVisible(e);
            }
            base.OnShown(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (mThreadRunning)
            {
                ExecContext.Abort = true;
                EnableCancelButton(false);
                e.Cancel = true;
                return;
            }
            base.OnFormClosing(e);
            if (e.Cancel || DialogResult != DialogResult.OK)
                return;
            CancelEventArgs validate = new CancelEventArgs();
            OnValidateInput(validate);
            if (validate.Cancel)
            {
                e.Cancel = true;
                DialogResult = DialogResult.None;
                return;
            }
            OnAcceptInput(EventArgs.Empty);
        }

        /// <summary>
        /// Fills the controls, once, as the dialog loads. Nothing by default.
        /// </summary>
        protected virtual void OnDialogInit(EventArgs e)
        {
        }

        /// <summary>
        /// Called when the dialog first shows. Nothing by default.
        /// </summary>
        protected virtual void OnDialogVisible(EventArgs e)
        {
        }

        /// <summary>
        /// Checks the input before OK closes the dialog; e.Cancel keeps it open. By default the
        /// controls' own validation.
        /// </summary>
        protected virtual void OnValidateInput(CancelEventArgs e)
        {
            if (!ValidateChildren())
                e.Cancel = true;
        }

        /// <summary>
        /// Takes the validated input as OK closes the dialog. Nothing by default.
        /// </summary>
        protected virtual void OnAcceptInput(EventArgs e)
        {
        }

        /// <summary>
        /// A button or grid was clicked; true when handled. False by default.
        /// </summary>
        protected virtual bool OnControlClicked(Control c)
        {
            return false;
        }

        /// <summary>
        /// The selection of a list, combo box or grid changed. Nothing by default.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(Control c)
        {
        }

        /// <summary>
        /// Brings enabled states up to date after init (c null) and after each event of c.
        /// Nothing by default.
        /// </summary>
        protected virtual void OnUpdateUI(Control c)
        {
        }

        void WireButton(string name, DialogResult result)
        {
            Control[] found = Controls.Find(name, true);
            Button button = found.Length == 0 ? null : found[0] as Button;
            if (button == null)
                return;
            if (button.DialogResult == DialogResult.None)
                button.DialogResult = result;
            if (result == DialogResult.OK && AcceptButton == null)
                AcceptButton = button;
            if (result == DialogResult.Cancel && CancelButton == null)
                CancelButton = button;
        }

        void HookControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is ButtonBase)
                    c.Click += ControlClicked;
                else if (c is DataGridView)
                {
                    c.Click += ControlClicked;
                    ((DataGridView)c).SelectionChanged += SelectionChanged;
                }
                else if (c is ComboBox)
                    ((ComboBox)c).SelectedIndexChanged += SelectionChanged;
                else if (c is ListBox)
                    ((ListBox)c).SelectedIndexChanged += SelectionChanged;
                else if (c is ListView)
                    ((ListView)c).SelectedIndexChanged += SelectionChanged;
                else if (c is NumericUpDown)
                    ((NumericUpDown)c).ValueChanged += ValueChanged;
                else if (!(c is Dialog))
                    HookControls(c);
            }
        }

        void ControlClicked(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            OnControlClicked(c);
            OnUpdateUI(c);
        }

        void ValueChanged(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            OnValueChanged(c);
            OnUpdateUI(c);
        }

        /// <summary>
        /// The value of a number box changed. Nothing by default.
        /// </summary>
        protected virtual void OnValueChanged(Control c)
        {
        }

        void SelectionChanged(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            OnSelectedIndexChanged(c);
            OnUpdateUI(c);
        }

        #endregion

        #region Controls

        /// <summary>
        /// The value of c: a text box's text, the value of a combo box's selected item (its text
        /// when typed in; null when none), a check box's state, else the text.
        /// </summary>
        public object GetControl(Control c)
        {
            ComboBox combo = c as ComboBox;
            if (combo != null)
            {
                bool typed = combo.DropDownStyle != ComboBoxStyle.DropDownList;
                if (combo.SelectedIndex >= 0 && (!typed || combo.Text == combo.GetItemText(combo.SelectedItem)))
                    return ItemValue(combo.SelectedItem, combo.ValueMember);
                return typed ? combo.Text : null;
            }
            CheckBox check = c as CheckBox;
            if (check != null)
                return check.Checked;
            RadioButton radio = c as RadioButton;
            if (radio != null)
                return radio.Checked;
            NumericUpDown number = c as NumericUpDown;
            if (number != null)
            {
                return number.Value;
            }
            return c.Text;
        }

        /// <summary>
        /// GetControl as text; empty when there is no value.
        /// </summary>
        public string GetControlString(Control c)
        {
            object value = GetControl(c);
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Shows value in c: selects the combo box item with that value (types it in an editable
        /// combo box that lacks it), sets a check box's state, else the text.
        /// </summary>
        public void SetControl(Control c, object value)
        {
            ComboBox combo = c as ComboBox;
            if (combo != null)
            {
                int index = -1;
                for (int i = 0; i < combo.Items.Count && index < 0; i++)
                {
                    if (SameValue(ItemValue(combo.Items[i], combo.ValueMember), value))
                        index = i;
                }
                if (index < 0 && value != null && true.Equals(GetControlProperty(c, ControlProperties.autoAdd)))
                    index = combo.Items.Add(new DialogItem(value, value.ToString()));
                combo.SelectedIndex = index;
                if (index < 0 && combo.DropDownStyle != ComboBoxStyle.DropDownList)
                    combo.Text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
                return;
            }
            CheckBox check = c as CheckBox;
            if (check != null)
            {
                check.Checked = value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                return;
            }
            RadioButton radio = c as RadioButton;
            if (radio != null)
            {
                radio.Checked = value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                return;
            }
            NumericUpDown number = c as NumericUpDown;
            if (number != null && value != null)
            {
                number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, Convert.ToDecimal(value, CultureInfo.InvariantCulture)));
                return;
            }
            c.Text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// True when c has a value; else tells the user that label must be filled in and focuses c.
        /// </summary>
        public bool ValidateNonEmpty(Control c, string label)
        {
            if (GetControlString(c).Trim().Length > 0)
                return true;
            UA.ReportException(string.Format("{0} must not be empty.", label));
            c.Focus();
            return false;
        }

        public void ClearList(ComboBox c)
        {
            c.Items.Clear();
            c.SelectedIndex = -1;
        }

        /// <summary>
        /// Adds an item whose value and label are both text.
        /// </summary>
        public void AddList(ComboBox c, string text)
        {
            c.Items.Add(new DialogItem(text, text));
        }

        /// <summary>
        /// Adds items, after emptying the list when clear is true.
        /// </summary>
        public void AddList(ComboBox c, IEnumerable<DialogItem> items, bool clear)
        {
            c.BeginUpdate();
            try
            {
                if (clear)
                    c.Items.Clear();
                foreach (DialogItem item in items)
                    c.Items.Add(item);
            }
            finally
            {
                c.EndUpdate();
            }
        }

        /// <summary>
        /// The cell's value (a DialogItem's value) as T; default(T) when empty.
        /// </summary>
        public T GetCell<T>(DataGridViewCell cell)
        {
            object value = cell.Value;
            DialogItem item = value as DialogItem;
            if (item != null)
                value = item.Value;
            if (value == null || value is DBNull)
                return default(T);
            if (value is T)
                return (T)value;
            if (typeof(T) == typeof(string))
                return (T)(object)Convert.ToString(value, CultureInfo.CurrentCulture);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public void SetCell(DataGridViewCell cell, object value)
        {
            cell.Value = value;
        }

        /// <summary>
        /// Sets a combo box cell to value (null as empty), adding an item for a value its list lacks.
        /// </summary>
        public void SetDialogItemCell(DataGridViewCell cell, string value)
        {
            string text = value ?? string.Empty;
            DataGridViewComboBoxCell combo = cell as DataGridViewComboBoxCell;
            if (combo != null)
            {
                bool listed = false;
                foreach (object item in combo.Items)
                {
                    if (SameValue(ItemValue(item, combo.ValueMember), text))
                    {
                        listed = true;
                        break;
                    }
                }
                if (!listed)
                    combo.Items.Add(new DialogItem(text, text));
            }
            cell.Value = text;
        }

        static object ItemValue(object item, string valueMember)
        {
            DialogItem dialogItem = item as DialogItem;
            if (dialogItem != null)
                return dialogItem.Value;
            if (item != null && !string.IsNullOrEmpty(valueMember))
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(item).Find(valueMember, true);
                if (property != null)
                    return property.GetValue(item);
            }
            return item;
        }

        static bool SameValue(object a, object b)
        {
            return Equals(a, b) || (a != null && b != null && a.ToString() == b.ToString());
        }

        #endregion

        #region Splitters

        /// <summary>
        /// Puts left and right, side by side in their parent, into a split container with a
        /// movable splitter between them.
        /// </summary>
        public void WrapInVerticalSplitter(Control left, Control right)
        {
            WrapInSplitter(left, right, Orientation.Vertical);
        }

        /// <summary>
        /// Puts top and bottom, one above the other in their parent, into a split container with
        /// a movable splitter between them.
        /// </summary>
        public void WrapInHorizontalSplitter(Control top, Control bottom)
        {
            WrapInSplitter(top, bottom, Orientation.Horizontal);
        }

        static void WrapInSplitter(Control first, Control second, Orientation orientation)
        {
            bool vertical = orientation == Orientation.Vertical;
            Control parent = first.Parent;
            SplitContainer split = new SplitContainer();
            split.Orientation = orientation;
            split.Bounds = Rectangle.Union(first.Bounds, second.Bounds);
            split.Anchor = first.Anchor | second.Anchor;
            split.TabIndex = first.TabIndex;
            split.TabStop = false;
            int gap = vertical ? second.Left - first.Right : second.Top - first.Bottom;
            if (gap > 0)
                split.SplitterWidth = gap;
            split.SplitterDistance = vertical ? first.Width : first.Height;
            int firstMin = vertical ? first.MinimumSize.Width : first.MinimumSize.Height;
            int secondMin = vertical ? second.MinimumSize.Width : second.MinimumSize.Height;
            if (firstMin > 0)
                split.Panel1MinSize = firstMin;
            if (secondMin > 0)
                split.Panel2MinSize = secondMin;

            int index = parent.Controls.GetChildIndex(first);
            parent.Controls.Add(split);
            parent.Controls.SetChildIndex(split, index);
            split.Panel1.Controls.Add(first);
            split.Panel2.Controls.Add(second);
            first.Dock = DockStyle.Fill;
            second.Dock = DockStyle.Fill;
        }

        #endregion

        #region Pages and bound controls

        const string SyncAttributePrefix = "sync_attribute_";
        bool mLoadingSyncControls;

        /// <summary>
        /// Shows the dialog as a page inside parent (no border, filling it).
        /// </summary>
        internal void Embed(Control parent)
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            parent.Controls.Add(this);
            Show();
        }

        /// <summary>
        /// Brings a hosted page up: initialises it once, then OnDialogVisible.
        /// </summary>
        internal void ShowAsPage()
        {
            InitDialog(EventArgs.Empty);
            OnDialogVisible(EventArgs.Empty);
        }

        /// <summary>
        /// Puts newControl where oldControl is (parent, bounds, anchoring, docking, tab and z-order)
        /// and takes oldControl out.
        /// </summary>
        public void ReplaceControl(Control oldControl, Control newControl)
        {
            Control parent = oldControl.Parent;
            int index = parent.Controls.GetChildIndex(oldControl);
            newControl.Bounds = oldControl.Bounds;
            newControl.Anchor = oldControl.Anchor;
            newControl.Dock = oldControl.Dock;
            newControl.TabIndex = oldControl.TabIndex;
            parent.Controls.Remove(oldControl);
            parent.Controls.Add(newControl);
            parent.Controls.SetChildIndex(newControl, index);
        }

        /// <summary>
        /// A control named sync_attribute_X shows the property ("attribute", X) of the editor
        /// that Caller belongs to; a user's change goes to OnSetPath. Filled before OnDialogInit.
        /// </summary>
        void LoadSyncControls(bool hook)
        {
            Editor editor = CommandRouter.FindEditor(Caller);
            if (editor == null)
                return;
            foreach (Control c in SyncControls(this))
            {
                mLoadingSyncControls = true;
                try
                {
                    SetControl(c, editor.TryGetProperty(SyncPath(c), null));
                }
                finally
                {
                    mLoadingSyncControls = false;
                }
                if (hook && c is CheckBox)
                    ((CheckBox)c).CheckedChanged += SyncControlChanged;
                else if (hook)
                    c.TextChanged += SyncControlChanged;
            }
        }

        const string SyncRegistryPrefix = "sync_registry_";

        /// <summary>
        /// A control named sync_registry_A_B shows the setting "A/B" of the caller editor's
        /// Registry (the dialog's own without an editor), GetDefaultValue while it is unset; the
        /// top window closing with OK stores the value.
        /// </summary>
        void LoadRegistryControls()
        {
            List<Control> controls = AllControls(this).Where(c => c.Name != null && c.Name.StartsWith(SyncRegistryPrefix, StringComparison.Ordinal)).ToList();
            if (controls.Count == 0)
            {
                return;
            }
            Editor editor = CommandRouter.FindEditor(Caller);
            Registry registry = editor == null ? Registry : editor.Registry;
            foreach (Control c in controls)
            {
                string key = c.Name.Substring(SyncRegistryPrefix.Length).Replace('_', '/');
                object value = registry.HasValue(key) ? registry.GetString(key, null) : GetDefaultValue(c);
                if (value != null)
                {
                    SetControl(c, value);
                }
            }
            Form top = this;
            for (Control parent = Parent; parent != null; parent = parent.Parent)
            {
                if (parent is Form)
                {
                    top = (Form)parent;
                }
            }
            top.FormClosed += delegate
            {
                if (top.DialogResult != DialogResult.OK)
                {
                    return;
                }
                foreach (Control c in controls)
                {
                    registry.Set(c.Name.Substring(SyncRegistryPrefix.Length).Replace('_', '/'), GetControl(c));
                }
            };
        }

        static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in AllControls(c))
                {
                    yield return child;
                }
            }
        }

        static PropertyPath SyncPath(Control c)
        {
            return c.Name != null && c.Name.StartsWith(SyncAttributePrefix, StringComparison.Ordinal)
                ? new PropertyPath("attribute", c.Name.Substring(SyncAttributePrefix.Length)) : null;
        }

        void SyncControlChanged(object sender, EventArgs e)
        {
            if (!mLoadingSyncControls)
                OnSetPath(SyncPath((Control)sender), GetControl((Control)sender));
        }

        /// <summary>
        /// A bound control was changed to value: by default the editor's property at path is set.
        /// </summary>
        protected virtual void OnSetPath(PropertyPath path, object value)
        {
            Editor editor = CommandRouter.FindEditor(Caller);
            if (editor != null)
                editor.SetProperty(path, value);
        }

        /// <summary>
        /// The editor's document changed on disk: by default the bound controls are read again.
        /// </summary>
        public virtual void OnFileSystemChangedOutside(System.IO.FileSystemEventArgs e)
        {
            LoadSyncControls(false);
        }

        #endregion

        #region Wizard pages and property bags

        readonly Dictionary<Control, Dictionary<string, object>> mControlProperties = new Dictionary<Control, Dictionary<string, object>>();

        /// <summary>
        /// The wizard that shows this dialog as a page; null outside a wizard.
        /// </summary>
        public WizardDialog WizardDialog { get; internal set; }

        /// <summary>
        /// The dialog at the top: a page's wizard, else this dialog.
        /// </summary>
        public Dialog RootDialog
        {
            get { return WizardDialog == null ? this : WizardDialog.RootDialog; }
        }

        /// <summary>
        /// True when the dialog is not shown as a page of a wizard.
        /// </summary>
        public bool PreviewMode
        {
            get { return WizardDialog == null; }
        }

        /// <summary>
        /// The values a wizard's pages edit, their sync_attribute_X controls as attribute_X (the
        /// pages use RootDialog's).
        /// </summary>
        public PropertyBag PropertyBag { get; set; }

        /// <summary>
        /// When set, RunOperation puts control values into it as they change.
        /// </summary>
        public PropertyBag AcceptPropertyBag { get; set; }

        /// <summary>
        /// The editor of whoever opened the dialog (for a page, whoever opened its wizard); null for none.
        /// </summary>
        public Editor FindCallerEditor()
        {
            return CommandRouter.FindEditor(Caller ?? RootDialog.Caller);
        }

        /// <summary>
        /// Called each time a wizard makes the page current, after its OnDialogInit and before its
        /// first OnDialogVisible. Nothing by default.
        /// </summary>
        protected virtual void OnDialogActivated(EventArgs e)
        {
        }

        /// <summary>
        /// The value c takes when the property bag has none for it; null (none) by default.
        /// </summary>
        public virtual object GetDefaultValue(Control c)
        {
            return null;
        }

        /// <summary>
        /// Sets a property of how the dialog treats c: "delimiter" joins the row values of a grid,
        /// "valueColumn" names the column giving a row's value ("rowTag": the row's Tag), "valueList"
        /// marks a grid whose value is the list of its rows' values, "savevalue" restores c's value
        /// from the dialog's Registry now and stores it there when the dialog closes with OK, and
        /// ControlProperties.autoAdd lets SetControl add a combo box item for a value it lacks.
        /// </summary>
        public void SetControlProperty(Control c, string name, object value)
        {
            Dictionary<string, object> properties;
            if (!mControlProperties.TryGetValue(c, out properties))
                mControlProperties[c] = properties = new Dictionary<string, object>();
            properties[name] = value;
            if (name == "savevalue" && true.Equals(value))
            {
                string saved = Registry.GetString(c.Name, null);
                if (saved != null)
                    SetControl(c, saved);
                Dialog root = RootDialog;
                root.FormClosed += delegate
                {
                    if (root.DialogResult == DialogResult.OK)
                        Registry.Set(c.Name, GetControl(c));
                };
            }
        }

        object GetControlProperty(Control c, string name)
        {
            Dictionary<string, object> properties;
            object value = null;
            if (mControlProperties.TryGetValue(c, out properties))
                properties.TryGetValue(name, out value);
            return value;
        }

        /// <summary>
        /// Adds an item standing for value, labelled text.
        /// </summary>
        public void AddList(ComboBox c, object value, string text)
        {
            c.Items.Add(new DialogItem(value, text));
        }

        /// <summary>
        /// The values of a grid's rows: their Tags or the cells of the "valueColumn" property
        /// (the first column when unset).
        /// </summary>
        public IEnumerable GetList(DataGridView grid)
        {
            string column = GetControlProperty(grid, "valueColumn") as string;
            foreach (DataGridViewRow row in grid.Rows)
                yield return column == "rowTag" ? row.Tag : column == null ? row.Cells[0].Value : row.Cells[column].Value;
        }

        /// <summary>
        /// Puts the value of c, a sync_attribute_ control, into the root dialog's AcceptPropertyBag.
        /// </summary>
        public void RunOperation(Control c)
        {
            StoreControl(c, RootDialog.AcceptPropertyBag);
        }

        /// <summary>
        /// Shows in each sync_attribute_X control but grids the value of attribute_X in bag, or its
        /// default value; a control with neither keeps its value.
        /// </summary>
        public void LoadFromPropertyBag(PropertyBag bag)
        {
            foreach (Control c in SyncControls(this))
            {
                object value = bag[SyncPath(c)] ?? GetDefaultValue(c);
                if (value != null && !(c is DataGridView))
                    SetControl(c, value);
            }
        }

        /// <summary>
        /// The sync_attribute_ controls below parent, not those of pages.
        /// </summary>
        static IEnumerable<Control> SyncControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (SyncPath(c) != null)
                    yield return c;
                else if (!(c is Dialog))
                {
                    foreach (Control child in SyncControls(c))
                        yield return child;
                }
            }
        }

        /// <summary>
        /// Puts c's value into bag: for a grid, its row values joined by its "delimiter" property.
        /// </summary>
        void StoreControl(Control c, PropertyBag bag)
        {
            DataGridView grid = c as DataGridView;
            object value = grid == null ? GetControl(c) : string.Join(Convert.ToString(GetControlProperty(grid, "delimiter") ?? ";"), GetList(grid).Cast<object>());
            bag[SyncPath(c)] = value;
        }

        internal void ActivatePage()
        {
            OnDialogActivated(EventArgs.Empty);
        }

        /// <summary>
        /// Validates the page its wizard leaves; to accept, it also puts its sync_attribute_ values
        /// into the root PropertyBag and takes its input (OnAcceptInput). False when the page stays.
        /// </summary>
        internal bool LeavePage(bool accept)
        {
            CancelEventArgs e = new CancelEventArgs();
            OnValidateInput(e);
            if (e.Cancel)
                return false;
            if (accept)
            {
                foreach (Control c in SyncControls(this))
                    StoreControl(c, RootDialog.PropertyBag);
                OnAcceptInput(EventArgs.Empty);
            }
            return true;
        }

        #endregion

        #region File dialogs

        /// <summary>
        /// Opens dlg in the folder stored under key in the dialog's Registry.
        /// </summary>
        public void RestoreFileDialog(FileDialog dlg, string key)
        {
            string folder = Registry.GetString(key, null);
            if (folder != null)
                dlg.InitialDirectory = folder;
        }

        /// <summary>
        /// Stores the folder of the file chosen in dlg under key.
        /// </summary>
        public void StoreFileDialog(FileDialog dlg, string key)
        {
            if (!string.IsNullOrEmpty(dlg.FileName))
                Registry.Set(key, Path.GetDirectoryName(dlg.FileName));
        }

        public static void AddFilterAll(FileDialog dlg)
        {
            AddFilter(dlg, "All Files (*.*)|*.*");
        }

        /// <summary>
        /// Adds a filter for the extensions of a ';'-separated list.
        /// </summary>
        /// <summary>
        /// Adds the filter "description (*.extension)" to dlg.
        /// </summary>
        public static void AddFilterExtension(FileDialog dlg, string description, string extension)
        {
            AddFilterExtensionList(dlg, description, extension);
        }

        /// <summary>
        /// Opens dlg in the folder stored, for every dialog, under key.
        /// </summary>
        public static void RestoreNamedFileDialog(FileDialog dlg, string key)
        {
            string folder = Registry.Shared.GetString("Dialogs/FileDialogs/" + key, null);
            if (folder != null && Directory.Exists(folder))
            {
                dlg.InitialDirectory = folder;
            }
        }

        /// <summary>
        /// Stores, for every dialog, the folder of the file chosen in dlg under key.
        /// </summary>
        public static void StoreNamedFileDialog(FileDialog dlg, string key)
        {
            if (!string.IsNullOrEmpty(dlg.FileName))
            {
                Registry.Shared.Set("Dialogs/FileDialogs/" + key, Path.GetDirectoryName(dlg.FileName));
            }
        }

        public static void AddFilterExtensionList(FileDialog dlg, string description, string extensionList)
        {
            string patterns = Url.ExtensionListToPatternList(extensionList);
            AddFilter(dlg, description + " (" + patterns + ")|" + patterns);
        }

        static void AddFilter(FileDialog dlg, string filter)
        {
            dlg.Filter = string.IsNullOrEmpty(dlg.Filter) ? filter : dlg.Filter + "|" + filter;
        }

        #endregion

        #region Background thread

        ExecContext mExecContext;
        volatile bool mThreadRunning;

        /// <summary>
        /// When set, showing the dialog runs OnDoBackgroundThreadTask on a worker thread;
        /// OnBackgroundThreadFinished follows on the dialog's thread. Cancel meanwhile aborts.
        /// </summary>
        public bool EnableBackgroundThread { get; set; }

        /// <summary>
        /// What the dialog's work reports: the status goes to StatusBox (and, when
        /// CopyStatusMessagesToLog names a channel, to the log), log lines to OutputControl.
        /// </summary>
        public ExecContext ExecContext
        {
            get
            {
                if (mExecContext == null)
                    ExecContext = new ExecContext(this);
                return mExecContext;
            }
            set
            {
                mExecContext = value;
                value.StatusChanged += status =>
                {
                    OnDialogThread(() =>
                    {
                        if (StatusBox != null)
                            StatusBox.Text = status;
                    });
                    if (CopyStatusMessagesToLog != null)
                        value.LogLine(CopyStatusMessagesToLog, "{0}", status);
                };
                value.LineLogged += (channel, line) => OnDialogThread(() =>
                {
                    if (OutputControl != null)
                        OutputControl.AddLine(channel, line);
                });
            }
        }

        /// <summary>
        /// True when the background work was cancelled or failed.
        /// </summary>
        public bool Aborted { get { return mExecContext != null && mExecContext.Abort; } }

        /// <summary>The log channel status messages are copied to; null for none.</summary>
        public virtual string CopyStatusMessagesToLog { get { return null; } }

        /// <summary>The log channel second-line status messages are copied to; null for none.</summary>
        public virtual string CopyStatus2MessagesToLog { get { return null; } }

        /// <summary>The control showing the status; null for none.</summary>
        public virtual Control StatusBox { get { return null; } }

        /// <summary>The control showing a second status line; null for none.</summary>
        public virtual Control StatusBox2 { get { return null; } }

        /// <summary>Where log lines show; null for nowhere.</summary>
        public virtual IOutputControl OutputControl { get { return null; } }

        public virtual ProgressBar ProgressBar { get { return null; } }

        public virtual ProgressBar ProgressBar2 { get { return null; } }

        /// <summary>
        /// The background work (on a worker thread). Nothing by default.
        /// </summary>
        protected virtual void OnDoBackgroundThreadTask(EventArgs e)
        {
        }

        /// <summary>
        /// The background work ended (Aborted tells how); by default the dialog closes with OK,
        /// or Cancel when aborted.
        /// </summary>
        protected virtual void OnBackgroundThreadFinished(EventArgs e)
        {
            CloseDialog(Aborted ? DialogResult.Cancel : DialogResult.OK);
        }

        void StartBackgroundThread()
        {
            mThreadRunning = true;
            Thread thread = new Thread(() =>
            {
                try
                {
                    OnDoBackgroundThreadTask(EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    ExecContext.LastException = ex;
                    ExecContext.Abort = true;
                    if (!(ex is ThreadUserAbortedException))
                        ExecContext.LogException(ex.Message);
                }
                OnDialogThread(() =>
                {
                    mThreadRunning = false;
                    OnBackgroundThreadFinished(EventArgs.Empty);
                });
            });
            thread.IsBackground = true;
            thread.Name = GetType().Name;
            thread.Start();
        }

        void OnDialogThread(Action action)
        {
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        public void SetProgress(int value, int maximum)
        {
            SetBar(ProgressBar, value, maximum);
        }

        public void SetProgress2(int value, int maximum)
        {
            SetBar(ProgressBar2, value, maximum);
        }

        void SetBar(ProgressBar bar, int value, int maximum)
        {
            if (bar != null)
                OnDialogThread(() =>
                {
                    bar.Maximum = Math.Max(0, maximum);
                    bar.Value = Math.Max(0, Math.Min(value, bar.Maximum));
                });
        }

        /// <summary>
        /// Logs text to channel (through ExecContext, so it shows in OutputControl).
        /// </summary>
        public void Log(string channel, string text)
        {
            ExecContext.LogLine(channel, "{0}", text);
        }

        public void EnableCancelButton(bool enable)
        {
            Button cancel = FindButton("mCancel");
            if (cancel != null)
                OnDialogThread(() => cancel.Enabled = enable);
        }

        /// <summary>
        /// Once the work is over, the cancel button just closes the dialog.
        /// </summary>
        public void MakeCancelButtonCloseButton()
        {
            Button cancel = FindButton("mCancel");
            if (cancel != null)
                OnDialogThread(() => cancel.Text = "Close");
        }

        public void CloseDialog(DialogResult result)
        {
            OnDialogThread(() =>
            {
                DialogResult = result;
                Close();
            });
        }

        Button FindButton(string name)
        {
            Control[] found = Controls.Find(name, true);
            return found.Length == 0 ? null : found[0] as Button;
        }

        #endregion
    }
}
