/*
 * A modal list of recent locations, newest at the top, built from a UrlList that the Urls property
 * reports oldest first. Remove and Clear change only the list box; the caller reads Urls
 * afterwards to get what is left. OnUpdateUI keeps both buttons enabled only when they have
 * something to act on.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Shows a recent list (the newest first); Remove takes the selected entries out, Clear all of
    /// them. Urls is the list left, the oldest first.
    /// </summary>
    public class ManageRecentListDialog : Dialog
    {
        readonly ListBox mList = new ListBox();
        readonly Button mRemove = new Button();
        readonly Button mClear = new Button();

        public ManageRecentListDialog(UrlList urls)
        {
            ClientSize = new Size(460, 300);
            mList.SetBounds(12, 12, 350, 276);
            mList.Name = "mList";
            mList.SelectionMode = SelectionMode.MultiExtended;
            mList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // The LINQ Reverse is called explicitly; it yields a reversed sequence and leaves the
            // order of urls untouched.
            foreach (Url url in Enumerable.Reverse(urls))
            {
                // Each DialogItem keeps the Url as its Value, which Urls casts back, and shows the
                // UI string.
                mList.Items.Add(new DialogItem(url, url.ToUIString()));
            }
            Controls.Add(mList);
            AddButton(mRemove, "mRemove", "&Remove", 12);
            AddButton(mClear, "mClear", "C&lear", 41);
            AddButton(new Button(), "mOK", "OK", 236);
            AddButton(new Button(), "mCancel", "Cancel", 265);
        }

        void AddButton(Button button, string name, string text, int top)
        {
            button.Name = name;
            button.Text = text;
            button.SetBounds(373, top, 75, 23);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Controls.Add(button);
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c == mRemove)
            {
                // The selection is copied first because removing items changes SelectedItems, and
                // changing a collection while enumerating it throws.
                foreach (object item in mList.SelectedItems.Cast<object>().ToList())
                {
                    mList.Items.Remove(item);
                }
                // A handled click returns true; clicks on other controls go on to the base.
                return true;
            }
            if (c == mClear)
            {
                mList.Items.Clear();
                return true;
            }
            return base.OnControlClicked(c);
        }

        protected override void OnUpdateUI(Control c)
        {
            mRemove.Enabled = mList.SelectedItems.Count > 0;
            mClear.Enabled = mList.Items.Count > 0;
        }

        /// <summary>
        /// The entries left, the oldest first.
        /// </summary>
        public IEnumerable<Url> Urls
        {
            // A new list taken from the current items, reversed back to oldest first, so later
            // edits to the list box don't change it.
            get { return mList.Items.Cast<DialogItem>().Select(i => (Url)i.Value).Reverse().ToList(); }
        }
    }
}
