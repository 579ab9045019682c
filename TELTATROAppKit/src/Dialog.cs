using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit {
    /// <summary>
    /// Base of the dialogs. Run shows it modally: OnDialogInit fills it once as it loads,
    /// OnDialogVisible follows when it shows; on OK, OnValidateInput may keep it open, else
    /// OnAcceptInput takes the input. Clicks and selection changes of its controls come to
    /// OnControlClicked and OnSelectedIndexChanged, each followed by OnUpdateUI.
    /// </summary>
    public class Dialog : Form {
        bool mInitialized;
        UserAssistent mUA;
        Registry mRegistry;

        public Dialog() {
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
        public UserAssistent UA {
            get { return mUA ?? (mUA = new UserAssistent(this)); }
        }

        /// <summary>
        /// The settings of this kind of dialog (Dialogs/&lt;class name&gt; in the shared store).
        /// </summary>
        public Registry Registry {
            get { return mRegistry ?? (mRegistry = new Registry(Registry.Shared, "Dialogs/" + GetType().Name)); }
        }

        /// <summary>
        /// The help topic of this dialog.
        /// </summary>
        public string HelpSystemCSHID { get; set; }

        /// <summary>
        /// Shows the dialog modally over owner (a window, editor or control; null for none).
        /// </summary>
        public DialogResult Run(IWin32Window owner) {
            if (Caller == null)
                Caller = owner;
            IWin32Window window = ResolveOwner(owner);
            return window == null ? ShowDialog() : ShowDialog(window);
        }

        /// <summary>
        /// The visible top-level form that holds owner, or null; a window that is no control is kept.
        /// </summary>
        internal static IWin32Window ResolveOwner(IWin32Window owner) {
            Control control = owner as Control;
            if (control == null)
                return owner;
            Form form = control.IsDisposed ? null : control.TopLevelControl as Form;
            return form != null && form.Visible ? form : null;
        }

        #region Flow

        protected override void OnLoad(EventArgs e) {
            if (!mInitialized) {
                mInitialized = true;
                WireButton("mOK", DialogResult.OK);
                WireButton("mCancel", DialogResult.Cancel);
                OnDialogInit(e);
                HookControls(this);
                OnUpdateUI(null);
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e) {
            OnDialogVisible(e);
            base.OnShown(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            base.OnFormClosing(e);
            if (e.Cancel || DialogResult != DialogResult.OK)
                return;
            CancelEventArgs validate = new CancelEventArgs();
            OnValidateInput(validate);
            if (validate.Cancel) {
                e.Cancel = true;
                DialogResult = DialogResult.None;
                return;
            }
            OnAcceptInput(EventArgs.Empty);
        }

        /// <summary>
        /// Fills the controls, once, as the dialog loads. Nothing by default.
        /// </summary>
        protected virtual void OnDialogInit(EventArgs e) {
        }

        /// <summary>
        /// Called when the dialog first shows. Nothing by default.
        /// </summary>
        protected virtual void OnDialogVisible(EventArgs e) {
        }

        /// <summary>
        /// Checks the input before OK closes the dialog; e.Cancel keeps it open. By default the
        /// controls' own validation.
        /// </summary>
        protected virtual void OnValidateInput(CancelEventArgs e) {
            if (!ValidateChildren())
                e.Cancel = true;
        }

        /// <summary>
        /// Takes the validated input as OK closes the dialog. Nothing by default.
        /// </summary>
        protected virtual void OnAcceptInput(EventArgs e) {
        }

        /// <summary>
        /// A button or grid was clicked; true when handled. False by default.
        /// </summary>
        protected virtual bool OnControlClicked(Control c) {
            return false;
        }

        /// <summary>
        /// The selection of a list, combo box or grid changed. Nothing by default.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(Control c) {
        }

        /// <summary>
        /// Brings enabled states up to date after init (c null) and after each event of c.
        /// Nothing by default.
        /// </summary>
        protected virtual void OnUpdateUI(Control c) {
        }

        void WireButton(string name, DialogResult result) {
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

        void HookControls(Control parent) {
            foreach (Control c in parent.Controls) {
                if (c is ButtonBase)
                    c.Click += ControlClicked;
                else if (c is DataGridView) {
                    c.Click += ControlClicked;
                    ((DataGridView)c).SelectionChanged += SelectionChanged;
                }
                else if (c is ComboBox)
                    ((ComboBox)c).SelectedIndexChanged += SelectionChanged;
                else if (c is ListBox)
                    ((ListBox)c).SelectedIndexChanged += SelectionChanged;
                else if (c is ListView)
                    ((ListView)c).SelectedIndexChanged += SelectionChanged;
                else if (!(c is Dialog))
                    HookControls(c);
            }
        }

        void ControlClicked(object sender, EventArgs e) {
            Control c = (Control)sender;
            OnControlClicked(c);
            OnUpdateUI(c);
        }

        void SelectionChanged(object sender, EventArgs e) {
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
        public object GetControl(Control c) {
            ComboBox combo = c as ComboBox;
            if (combo != null) {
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
            return c.Text;
        }

        /// <summary>
        /// GetControl as text; empty when there is no value.
        /// </summary>
        public string GetControlString(Control c) {
            object value = GetControl(c);
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Shows value in c: selects the combo box item with that value (types it in an editable
        /// combo box that lacks it), sets a check box's state, else the text.
        /// </summary>
        public void SetControl(Control c, object value) {
            ComboBox combo = c as ComboBox;
            if (combo != null) {
                int index = -1;
                for (int i = 0; i < combo.Items.Count && index < 0; i++) {
                    if (SameValue(ItemValue(combo.Items[i], combo.ValueMember), value))
                        index = i;
                }
                combo.SelectedIndex = index;
                if (index < 0 && combo.DropDownStyle != ComboBoxStyle.DropDownList)
                    combo.Text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
                return;
            }
            CheckBox check = c as CheckBox;
            if (check != null) {
                check.Checked = value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                return;
            }
            RadioButton radio = c as RadioButton;
            if (radio != null) {
                radio.Checked = value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                return;
            }
            c.Text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// True when c has a value; else tells the user that label must be filled in and focuses c.
        /// </summary>
        public bool ValidateNonEmpty(Control c, string label) {
            if (GetControlString(c).Trim().Length > 0)
                return true;
            UA.ReportException(string.Format("{0} must not be empty.", label));
            c.Focus();
            return false;
        }

        public void ClearList(ComboBox c) {
            c.Items.Clear();
            c.SelectedIndex = -1;
        }

        /// <summary>
        /// Adds an item whose value and label are both text.
        /// </summary>
        public void AddList(ComboBox c, string text) {
            c.Items.Add(new DialogItem(text, text));
        }

        /// <summary>
        /// Adds items, after emptying the list when clear is true.
        /// </summary>
        public void AddList(ComboBox c, IEnumerable<DialogItem> items, bool clear) {
            c.BeginUpdate();
            try {
                if (clear)
                    c.Items.Clear();
                foreach (DialogItem item in items)
                    c.Items.Add(item);
            }
            finally {
                c.EndUpdate();
            }
        }

        /// <summary>
        /// The cell's value (a DialogItem's value) as T; default(T) when empty.
        /// </summary>
        public T GetCell<T>(DataGridViewCell cell) {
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

        public void SetCell(DataGridViewCell cell, object value) {
            cell.Value = value;
        }

        /// <summary>
        /// Sets a combo box cell to value (null as empty), adding an item for a value its list lacks.
        /// </summary>
        public void SetDialogItemCell(DataGridViewCell cell, string value) {
            string text = value ?? string.Empty;
            DataGridViewComboBoxCell combo = cell as DataGridViewComboBoxCell;
            if (combo != null) {
                bool listed = false;
                foreach (object item in combo.Items) {
                    if (SameValue(ItemValue(item, combo.ValueMember), text)) {
                        listed = true;
                        break;
                    }
                }
                if (!listed)
                    combo.Items.Add(new DialogItem(text, text));
            }
            cell.Value = text;
        }

        static object ItemValue(object item, string valueMember) {
            DialogItem dialogItem = item as DialogItem;
            if (dialogItem != null)
                return dialogItem.Value;
            if (item != null && !string.IsNullOrEmpty(valueMember)) {
                PropertyDescriptor property = TypeDescriptor.GetProperties(item).Find(valueMember, true);
                if (property != null)
                    return property.GetValue(item);
            }
            return item;
        }

        static bool SameValue(object a, object b) {
            return Equals(a, b) || (a != null && b != null && a.ToString() == b.ToString());
        }

        #endregion

        #region Splitters

        /// <summary>
        /// Puts left and right, side by side in their parent, into a split container with a
        /// movable splitter between them.
        /// </summary>
        public void WrapInVerticalSplitter(Control left, Control right) {
            WrapInSplitter(left, right, Orientation.Vertical);
        }

        /// <summary>
        /// Puts top and bottom, one above the other in their parent, into a split container with
        /// a movable splitter between them.
        /// </summary>
        public void WrapInHorizontalSplitter(Control top, Control bottom) {
            WrapInSplitter(top, bottom, Orientation.Horizontal);
        }

        static void WrapInSplitter(Control first, Control second, Orientation orientation) {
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
    }
}
