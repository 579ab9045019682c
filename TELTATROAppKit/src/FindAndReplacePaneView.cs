using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The find and replace pane: the phrase, its replacement, whether case and whole words
    /// matter; Find Next, Replace and Replace All in the editor entered last
    /// (FindAndReplacePaneViews.CurrentFindAndReplaceable), the pane's context being
    /// FindAndReplacePaneViews.CurrentContext.
    /// </summary>
    public class FindAndReplacePaneView : UserControl, IPaneView
    {
        readonly FindAndReplaceContext mContext = new FindAndReplaceContext();
        readonly TextBox mPhrase = new TextBox { Name = "mPhrase" };
        readonly TextBox mReplaceWith = new TextBox { Name = "mReplaceWith" };
        readonly CheckBox mMatchCase = new CheckBox { Name = "mMatchCase", Text = "Match &case", AutoSize = true };
        readonly CheckBox mMatchWholeWord = new CheckBox { Name = "mMatchWholeWord", Text = "Match &whole word", AutoSize = true };
        readonly Label mStatus = new Label { Name = "mStatus", AutoSize = true };
        readonly Button mReplace;
        readonly Button mReplaceAll;

        public FindAndReplacePaneView()
        {
            Controls.Add(new Label { Text = "Find &what:", AutoSize = true, Location = new Point(8, 11) });
            mPhrase.SetBounds(100, 8, 240, 20);
            Controls.Add(new Label { Text = "Re&place with:", AutoSize = true, Location = new Point(8, 37) });
            mReplaceWith.SetBounds(100, 34, 240, 20);
            mMatchCase.Location = new Point(100, 60);
            mMatchWholeWord.Location = new Point(200, 60);
            mStatus.Location = new Point(8, 118);
            Controls.AddRange(new Control[] { mPhrase, mReplaceWith, mMatchCase, mMatchWholeWord, mStatus });
            NewButton("mFindNext", "Find &Next", 8, OnFindNext);
            mReplace = NewButton("mReplace", "&Replace", 100, OnReplace);
            mReplaceAll = NewButton("mReplaceAll", "Replace &All", 192, OnReplaceAll);
        }

        Button NewButton(string name, string text, int left, EventHandler click)
        {
            Button button = new Button { Name = name, Text = text };
            button.SetBounds(left, 88, 85, 23);
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// The editor searched, the pane's context filled in and made the current one; null when
        /// there is none.
        /// </summary>
        IFindAndReplaceable Target()
        {
            mContext.Phrase = mPhrase.Text;
            mContext.ReplaceWith = mReplaceWith.Text;
            mContext.MatchCase = mMatchCase.Checked;
            mContext.MatchWholeWord = mMatchWholeWord.Checked;
            FindAndReplacePaneViews.CurrentContext = mContext;
            return FindAndReplacePaneViews.CurrentFindAndReplaceable;
        }

        void OnFindNext(object sender, EventArgs e)
        {
            IFindAndReplaceable target = Target();
            mStatus.Text = target != null && target.Find(mContext) != null ? string.Empty : string.Format("\"{0}\" was not found.", mContext.Phrase);
        }

        /// <summary>
        /// Replaces the hit found, then finds the next one.
        /// </summary>
        void OnReplace(object sender, EventArgs e)
        {
            Target().Replace(mContext);
            OnFindNext(sender, e);
        }

        void OnReplaceAll(object sender, EventArgs e)
        {
            mStatus.Text = string.Format("{0} replaced.", Target().ReplaceAll(mContext));
        }

        /// <summary>
        /// Replace and Replace All are offered while the editor searched can replace.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            IFindAndReplaceable target = FindAndReplacePaneViews.CurrentFindAndReplaceable;
            mReplace.Enabled = mReplaceAll.Enabled = target != null && target.SupportsReplace;
            base.OnEnter(e);
        }
    }
}
