using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A user command: what menus, tool strips, accelerators and the ribbon show for it. The
    /// editors handle a command by its class in their OnCommand.
    /// </summary>
    public abstract class Command
    {
        static readonly Dictionary<string, Image> smImages = new Dictionary<string, Image>();

        string mCaption;

        /// <summary>
        /// The menu text; an ampersand marks the access key, an ellipsis a command that opens a dialog.
        /// </summary>
        public virtual string MenuTitle { get { return GetType().Name; } }

        /// <summary>
        /// The menu text while the command is checked; the caption unless overridden.
        /// </summary>
        public virtual string CheckedMenuTitle { get { return Caption; } }

        /// <summary>
        /// The text shown for this instance; the menu title unless set.
        /// </summary>
        public string Caption
        {
            get { return mCaption ?? MenuTitle; }
            set { mCaption = value; }
        }

        /// <summary>
        /// The name of the undoable operation the command runs.
        /// </summary>
        public virtual string OperationName { get { return PlainTitle(MenuTitle); } }

        public virtual string ToolTipText { get { return PlainTitle(MenuTitle); } }

        /// <summary>
        /// The text beside a combo box or text box control.
        /// </summary>
        public virtual string Label { get { return PlainTitle(Caption); } }

        /// <summary>
        /// The ribbon key tip; null for none.
        /// </summary>
        public virtual string KeyTip { get { return null; } }

        public virtual Keys ShortcutKeys { get { return Keys.None; } }

        public virtual ToolStripItemDisplayStyle DisplayStyle { get { return ToolStripItemDisplayStyle.Image; } }

        public virtual CommandControlType PrimaryControlType { get { return CommandControlType.Button; } }

        /// <summary>
        /// The width of a combo box or text box control; 0 lets the tool strip size it.
        /// </summary>
        public virtual int Width { get { return 0; } }

        /// <summary>
        /// Shows the wait cursor while the command runs.
        /// </summary>
        public virtual bool AutoWaitCursor { get { return false; } }

        /// <summary>
        /// Shows the checked state by a check mark on the menu item and a highlighted tool strip
        /// button; false leaves the state to CheckedMenuTitle.
        /// </summary>
        public virtual bool HighlightCheckedState { get { return true; } }

        /// <summary>
        /// The small image of menus and tool strips.
        /// </summary>
        public virtual Image Image { get { return null; } }

        /// <summary>
        /// The large ribbon image.
        /// </summary>
        public virtual BitmapSource LargeImage { get { return null; } }

        /// <summary>
        /// The argument the command runs with when it is invoked without one.
        /// </summary>
        public object DefaultArgument { get; set; }

        /// <summary>
        /// The title without access-key ampersands and without a trailing ellipsis.
        /// </summary>
        public static string PlainTitle(string title)
        {
            if (title == null)
                return null;
            string plain = title.Replace("&&", "\u0001").Replace("&", "").Replace("\u0001", "&");
            return plain.EndsWith("...") ? plain.Substring(0, plain.Length - 3) : plain;
        }

        /// <summary>
        /// Adds the command's control to strip (a text box for LabeledTextBox, else a button);
        /// using it routes the command to editor, a text box's text (on Enter) as the value.
        /// Editor.UpdateUI keeps its state.
        /// </summary>
        public void AddTo(Editor editor, ToolStrip strip)
        {
            ToolStripItem item = CreateToolStripItem(strip);
            LabeledNumericUpDownToolStripHost host = item as LabeledNumericUpDownToolStripHost;
            if (host != null)
            {
                host.ValueEntered += (sender, e) => CommandRouter.TryInvoke(editor, host, this, host.Value);
            }
            else if (item != null)
            {
                item.Click += (sender, e) => CommandRouter.TryInvoke(editor, item, this);
            }
            else if (PrimaryControlType == CommandControlType.ComboBox)
            {
                item = NewComboBox(editor, strip);
            }
            else if (PrimaryControlType == CommandControlType.DropDownButton)
            {
                item = NewDropDownButton(editor);
            }
            else if (PrimaryControlType == CommandControlType.LabeledTextBox)
            {
                ToolStripTextBox box = new ToolStripTextBox();
                if (Width > 0)
                {
                    box.Width = Width;
                    box.TextBox.MinimumSize = new Size(Width, 0);
                }
                box.KeyDown += (sender, e) =>
                {
                    if (e.KeyCode != Keys.Enter)
                        return;
                    e.SuppressKeyPress = true;
                    CommandRouter.TryInvoke(editor, box, this, box.Text);
                };
                item = box;
            }
            else
            {
                ToolStripButton button = new ToolStripButton(PlainTitle(Caption), Image);
                button.DisplayStyle = Image == null ? ToolStripItemDisplayStyle.Text : DisplayStyle;
                button.Click += (sender, e) =>
                {
                    CommandRouter.TryInvoke(editor, button, this);
                    editor.UpdateUI();
                };
                item = button;
            }
            item.ToolTipText = ToolTipText;
            item.Tag = this;
            strip.Items.Add(item);
        }

        /// <summary>
        /// A control of the command's own for strip; null for the standard button or text box.
        /// </summary>
        protected virtual ToolStripItem CreateToolStripItem(ToolStrip menu)
        {
            return null;
        }

        /// <summary>
        /// Adds a top menu for the command to menu; its items are brought up to date as it opens.
        /// </summary>
        public ToolStripMenuItem AddTo(Editor editor, MenuStrip menu)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Caption);
            item.Tag = this;
            item.DropDownOpening += (sender, e) => UpdateMenuItems(editor, item);
            menu.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Adds a menu item for the command to menu; choosing it routes the command to editor.
        /// A command whose handler offers Items shows one item per entry instead.
        /// </summary>
        public ToolStripMenuItem AddTo(Editor editor, ToolStripMenuItem menu)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Caption, Image);
            item.Tag = this;
            item.ToolTipText = ToolTipText;
            if (ShortcutKeys != Keys.None)
            {
                item.ShortcutKeyDisplayString = new KeysConverter().ConvertToString(ShortcutKeys);
            }
            item.Click += (sender, e) => CommandRouter.TryInvoke(editor, item, this);
            menu.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// Adds a submenu for the command to menu; its items are brought up to date as it opens.
        /// </summary>
        public ToolStripMenuItem AddMenuTo(Editor editor, ToolStripMenuItem menu)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Caption, Image);
            item.Tag = this;
            item.DropDownOpening += (sender, e) => UpdateMenuItems(editor, item);
            menu.DropDownItems.Add(item);
            return item;
        }

        public static void AddSeparatorTo(ToolStripMenuItem menu)
        {
            menu.DropDownItems.Add(new ToolStripSeparator());
        }

        /// <summary>
        /// Marks the items a command's Items were shown as.
        /// </summary>
        sealed class ListedItem
        {
        }

        static readonly ListedItem smListedItem = new ListedItem();

        /// <summary>
        /// Brings the command items of menu up to date through update passes at editor: enabled,
        /// checked and caption; a command whose handler offers Items is shown as one item per entry.
        /// </summary>
        internal static void UpdateMenuItems(Editor editor, ToolStripMenuItem menu)
        {
            foreach (ToolStripItem listed in menu.DropDownItems.Cast<ToolStripItem>().Where(i => i.Tag == smListedItem).ToList())
            {
                menu.DropDownItems.Remove(listed);
                listed.Dispose();
            }
            foreach (ToolStripMenuItem item in menu.DropDownItems.OfType<ToolStripMenuItem>().ToList())
            {
                Command command = item.Tag as Command;
                if (command == null)
                {
                    continue;
                }
                CommandContext cc = new CommandContext(command, item, null, true);
                cc.LoadNewItems = true;
                bool handled = CommandRouter.Route(editor, cc);
                item.Enabled = handled && cc.Enabled;
                item.Checked = handled && cc.Checked && command.HighlightCheckedState;
                item.Text = cc.Caption ?? (handled && cc.Checked ? command.CheckedMenuTitle : command.Caption);
                if (cc.ToolTipText != null)
                {
                    item.ToolTipText = cc.ToolTipText;
                }
                item.Visible = cc.Items == null || cc.Items.Count == 0;
                if (cc.Items == null)
                {
                    continue;
                }
                if (cc.Items.Count == 0)
                {
                    item.Enabled = false;
                }
                int index = menu.DropDownItems.IndexOf(item);
                foreach (DialogItem entry in cc.Items)
                {
                    object value = entry.Value;
                    ToolStripMenuItem entryItem = new ToolStripMenuItem(entry.Label);
                    entryItem.Tag = smListedItem;
                    entryItem.Click += (sender, e) => CommandRouter.TryInvoke(editor, entryItem, command, value);
                    menu.DropDownItems.Insert(++index, entryItem);
                }
            }
        }

        public static void AddSeparatorTo(ToolStrip strip)
        {
            strip.Items.Add(new ToolStripSeparator());
        }

        public static void AddLabelTo(ToolStrip strip, string text)
        {
            strip.Items.Add(new ToolStripLabel(text));
        }

        /// <summary>
        /// Loads a small image embedded, under resourceName, in the assembly of anchor.
        /// </summary>
        protected Image LoadImage(Type anchor, string resourceName)
        {
            lock (smImages)
            {
                Image image;
                if (!smImages.TryGetValue(resourceName, out image))
                {
                    using (Stream stream = anchor.Assembly.GetManifestResourceStream(resourceName))
                    {
                        image = stream == null ? null : new Bitmap(stream);
                    }
                    smImages[resourceName] = image;
                }
                return image;
            }
        }

        /// <summary>
        /// Loads a large PNG image embedded, under pngPath, in this kit's assembly.
        /// </summary>
        protected BitmapSource LoadImage(string pngPath)
        {
            using (Stream stream = typeof(Command).Assembly.GetManifestResourceStream(pngPath))
            {
                if (stream == null)
                    return null;
                BitmapFrame frame = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                frame.Freeze();
                return frame;
            }
        }

        /// <summary>
        /// A context menu whose commands route to responder.
        /// </summary>
        public static ContextMenuStrip NewContextMenuStrip(IResponder responder)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Tag = responder;
            return menu;
        }

        /// <summary>
        /// The place in items of the first item of a command of type commandType; -1 for none.
        /// </summary>
        public static int IndexOfCommand(Type commandType, ToolStripItemCollection items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Tag != null && commandType.IsInstanceOfType(items[i].Tag))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Takes the items of commands of type commandType out of items.
        /// </summary>
        public static void RemoveCommand(Type commandType, ToolStripItemCollection items)
        {
            for (int i = IndexOfCommand(commandType, items); i >= 0; i = IndexOfCommand(commandType, items))
            {
                items.RemoveAt(i);
            }
        }

        /// <summary>
        /// Puts at index of items a menu item titled title that runs this command with argument on responder.
        /// </summary>
        public void InsertAt(int index, IResponder responder, ToolStripItemCollection items, object argument, string title)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(title, Image);
            item.Tag = this;
            item.Click += (sender, e) => CommandRouter.TryInvoke(responder, item, this, argument);
            items.Insert(Math.Min(index, items.Count), item);
        }

        /// <summary>
        /// A drop-down button whose items, the handler's Items, load as it opens; choosing one runs
        /// the command with the item's value.
        /// </summary>
        ToolStripDropDownButton NewDropDownButton(Editor editor)
        {
            ToolStripDropDownButton button = new ToolStripDropDownButton(PlainTitle(Caption), Image);
            button.DisplayStyle = Image == null ? ToolStripItemDisplayStyle.Text : DisplayStyle;
            button.DropDownOpening += (sender, e) =>
            {
                DialogItemList items = LoadItems(editor, button);
                if (items == null)
                {
                    return;
                }
                button.DropDownItems.Clear();
                foreach (DialogItem choice in items)
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(choice.Label);
                    object value = choice.Value;
                    menuItem.Click += (s, args) => CommandRouter.TryInvoke(editor, menuItem, this, value);
                    button.DropDownItems.Add(menuItem);
                }
            };
            return button;
        }

        /// <summary>
        /// A list box (its Label before it) whose choices, the handler's Items, load as it drops
        /// down; choosing one runs the command with the choice's value.
        /// </summary>
        ToolStripComboBox NewComboBox(Editor editor, ToolStrip strip)
        {
            if (!string.IsNullOrEmpty(Label))
            {
                strip.Items.Add(new ToolStripLabel(Label));
            }
            ToolStripComboBox box = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            if (Width > 0)
            {
                box.Width = Width;
            }
            box.DropDown += (sender, e) =>
            {
                DialogItemList items = LoadItems(editor, box);
                if (items == null)
                {
                    return;
                }
                object selected = box.SelectedItem == null ? null : ((DialogItem)box.SelectedItem).Value;
                box.Items.Clear();
                box.Items.AddRange(items.ToArray());
                SelectValue(box, selected);
            };
            box.ComboBox.SelectionChangeCommitted += (sender, e) =>
            {
                DialogItem choice = box.SelectedItem as DialogItem;
                if (choice != null)
                {
                    CommandRouter.TryInvoke(editor, box, this, choice.Value);
                }
            };
            return box;
        }

        /// <summary>
        /// The choices the handler of the command offers at editor (an update pass asking for Items).
        /// </summary>
        DialogItemList LoadItems(Editor editor, ToolStripItem sender)
        {
            CommandContext cc = new CommandContext(this, sender, null, true);
            cc.LoadNewItems = true;
            return CommandRouter.Route(editor, cc) ? cc.Items : null;
        }

        /// <summary>
        /// Selects the choice of box whose value equals value; shows value alone when no choice has it.
        /// </summary>
        internal static void SelectValue(ToolStripComboBox box, object value)
        {
            if (value == null)
            {
                return;
            }
            foreach (DialogItem choice in box.Items.OfType<DialogItem>())
            {
                if (value.Equals(choice.Value))
                {
                    box.SelectedItem = choice;
                    return;
                }
            }
            DialogItem shown = new DialogItem(value, value.ToString());
            box.Items.Clear();
            box.Items.Add(shown);
            box.SelectedItem = shown;
        }
    }
}
