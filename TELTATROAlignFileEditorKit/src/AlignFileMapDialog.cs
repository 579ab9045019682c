/*
 * Lists an align project's file pairs in two columns, marks the pair given by selectedIndex and
 * reports the user's choice through SelectedIndex, where double-clicking a row acts as OK.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.AlignFileEditorKit
{
    /// <summary>
    /// The file map: the file pairs of an align project, source beside target, to choose the
    /// pair to align. After OK, SelectedIndex is the chosen pair.
    /// </summary>
    public class AlignFileMapDialog : Dialog
    {
        /// <summary>
        /// With single selection, the list holds at most one chosen pair, and HideSelection false
        /// keeps that row highlighted while the list lacks focus.
        /// </summary>
        readonly ListView mPairs = new ListView { Name = "mPairs", View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };

        public AlignFileMapDialog(IEnumerable<KeyValuePair<string, string>> pairs, int selectedIndex)
        {
            Text = "File Map";
            mPairs.Columns.Add("Source", 220);
            mPairs.Columns.Add("Target", 220);
            foreach (KeyValuePair<string, string> pair in pairs)
                mPairs.Items.Add(new ListViewItem(new[] { pair.Key ?? string.Empty, pair.Value ?? string.Empty }));
            // An index out of range, such as -1 or the number of pairs, leaves no row selected.
            if (selectedIndex >= 0 && selectedIndex < mPairs.Items.Count)
                mPairs.Items[selectedIndex].Selected = true;
            mPairs.SetBounds(12, 12, 460, 250);
            mPairs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Button ok = new Button { Name = "mOK", Text = "OK", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button cancel = new Button { Name = "mCancel", Text = "Cancel", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            ok.SetBounds(316, 272, 75, 23);
            cancel.SetBounds(397, 272, 75, 23);
            Controls.AddRange(new Control[] { mPairs, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(484, 307);
            // Double-clicking a row presses OK, which closes the dialog with the clicked row
            // selected.
            mPairs.DoubleClick += (sender, e) => ok.PerformClick();
        }

        public int SelectedIndex
        {
            // Returns -1 when no row is selected.
            get { return mPairs.SelectedIndices.Count == 0 ? -1 : mPairs.SelectedIndices[0]; }
        }
    }
}
