/*
 * Hosts child Dialog pages in a panel between a heading strip and a button strip, and shows one
 * page at a time. Next asks the current page to leave, pushes it on a history stack and shows the
 * page named by the last SetNextPage call; Back pops that stack. ShowPage clears the next-page
 * name before activating a page, so a page offers Next only if it calls SetNextPage as it
 * activates, and Finish otherwise. Finish carries DialogResult.OK; OnValidateInput lets the
 * current page refuse, and FinishAction runs after the base accepts the input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A dialog that shows its pages one at a time under a heading. Each page names the page that
    /// Next leads to (SetNextPage) as it is activated; Finish is offered where it names none. Next
    /// and Finish take a page's input only when it validates, putting its sync_attribute_ values
    /// into the wizard's PropertyBag; Back returns to the page before.
    /// </summary>
    public class WizardDialog : Dialog
    {
        /// <summary>
        /// Pages in the order they were added, each under the name SetNextPage looks up; index 0 is
        /// shown first. Find takes the first name that matches with ==, so a repeated name reaches
        /// only the earlier page.
        /// </summary>
        readonly List<KeyValuePair<string, Dialog>> mPages = new List<KeyValuePair<string, Dialog>>();
        /// <summary>
        /// Pages left by Next, the latest on top; Back pops one, and BackButton is enabled exactly
        /// while the stack is not empty.
        /// </summary>
        readonly Stack<Dialog> mHistory = new Stack<Dialog>();
        /// <summary>
        /// Pages shown at least once, so ShowAsPage runs only on a page's first showing while
        /// ActivatePage runs on every one.
        /// </summary>
        readonly HashSet<Dialog> mShown = new HashSet<Dialog>();
        readonly Label mHeading = new Label();
        readonly Label mSubheading = new Label();
        readonly Panel mPageHost = new Panel();
        /// <summary>
        /// Null until OnDialogInit shows the first page, and it stays null when no pages were
        /// added.
        /// </summary>
        Dialog mCurrent;
        /// <summary>
        /// Name of the page Next leads to; null makes the current page the last one.
        /// </summary>
        string mNextPage;

        public WizardDialog()
        {
            ShowCheckBox = new CheckBox();
            BackButton = new Button();
            NextButton = new Button();
            FinishButton = new Button();
            Button cancel = new Button();
            Panel top = new Panel();
            Panel bottom = new Panel();
            // Layout is suspended while the controls are built and is resumed without an immediate
            // layout pass.
            SuspendLayout();
            top.Dock = DockStyle.Top;
            top.Height = 56;
            top.BackColor = SystemColors.Window;
            mHeading.Font = new Font(Font, FontStyle.Bold);
            mHeading.SetBounds(12, 8, 560, 18);
            mHeading.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            mSubheading.SetBounds(24, 30, 548, 18);
            mSubheading.Anchor = mHeading.Anchor;
            top.Controls.Add(mHeading);
            top.Controls.Add(mSubheading);
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 44;
            ShowCheckBox.SetBounds(12, 12, 220, 20);
            // Hidden until a caller shows and labels it.
            ShowCheckBox.Visible = false;
            AnchorButton(BackButton, "mBack", "< &Back", 252);
            AnchorButton(NextButton, "mNext", "&Next >", 333);
            AnchorButton(FinishButton, "mFinish", "&Finish", 414);
            AnchorButton(cancel, "mCancel", "Cancel", 495);
            // With DialogResult set, a click on Finish closes the form with OK.
            FinishButton.DialogResult = DialogResult.OK;
            bottom.Controls.AddRange(new Control[] { ShowCheckBox, BackButton, NextButton, FinishButton, cancel });
            mPageHost.Dock = DockStyle.Fill;
            // The Fill panel is added before the docked strips because WinForms docks later-added
            // controls first: the top and bottom strips take their heights and the page host gets
            // the rest.
            Controls.Add(mPageHost);
            Controls.Add(bottom);
            Controls.Add(top);
            ClientSize = new Size(584, 400);
            PropertyBag = new PropertyBag(DialogPropertyPath.Delimiter);
            ResumeLayout(false);
        }

        /// <summary>
        /// Places a button in the bottom strip at the given left, anchored bottom-right so the row
        /// follows the window's right edge when it is resized.
        /// </summary>
        static void AnchorButton(Button button, string name, string text, int left)
        {
            button.Name = name;
            button.Text = text;
            button.SetBounds(left, 10, 75, 23);
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        public CheckBox ShowCheckBox { get; private set; }

        public Button BackButton { get; private set; }

        public Button NextButton { get; private set; }

        public Button FinishButton { get; private set; }

        /// <summary>
        /// Runs as Finish takes the input; null for none.
        /// </summary>
        public Action FinishAction { get; set; }

        public string WizardHeading
        {
            get { return mHeading.Text; }
            set { mHeading.Text = value; }
        }

        public string WizardSubheading
        {
            get { return mSubheading.Text; }
            set { mSubheading.Text = value; }
        }

        /// <summary>
        /// True while Back validates the page it leaves.
        /// </summary>
        public bool IsGoingBack { get; private set; }

        /// <summary>
        /// Adds a page; pageName is what SetNextPage calls it. The first page shows first.
        /// </summary>
        public void AddPage(Dialog page, string pageName)
        {
            // The page gets a back reference and becomes a borderless child that is not top-level,
            // which a Form must be before it can sit inside a panel; it stays hidden until
            // ShowPage.
            page.WizardDialog = this;
            page.TopLevel = false;
            page.FormBorderStyle = FormBorderStyle.None;
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            mPages.Add(new KeyValuePair<string, Dialog>(pageName, page));
            mPageHost.Controls.Add(page);
        }

        /// <summary>
        /// Makes Next lead to the named page; null makes the current page the last one.
        /// </summary>
        public void SetNextPage(string pageName)
        {
            // A page normally calls this while ShowPage activates it, after the name has been
            // cleared; UpdateButtons switches between Next and Finish at once.
            mNextPage = pageName;
            UpdateButtons();
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            if (mPages.Count > 0)
                ShowPage(mPages[0].Value);
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c == NextButton)
            {
                // On false the page stays where it is, and the click still counts as handled.
                if (mCurrent.LeavePage(true))
                {
                    mHistory.Push(mCurrent);
                    // Example: pages a and b, where a calls SetNextPage("b"). Next pushes a and
                    // shows b; ShowPage clears the name, so b offers Finish unless it names a next
                    // page too.
                    ShowPage(mPages.Find(p => p.Key == mNextPage).Value);
                }
                return true;
            }
            if (c == BackButton)
            {
                // IsGoingBack is true only for this LeavePage call; the finally resets it even if
                // the page throws.
                IsGoingBack = true;
                try
                {
                    // A page that returns false keeps Back from leaving it.
                    if (!mCurrent.LeavePage(false))
                        return true;
                }
                finally
                {
                    IsGoingBack = false;
                }
                // The page left is not pushed, so the history shrinks by one and Back is disabled
                // again at the first page.
                ShowPage(mHistory.Pop());
                return true;
            }
            return base.OnControlClicked(c);
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            // A refusal by the current page cancels the event, and the base checks are skipped.
            if (mCurrent != null && !mCurrent.LeavePage(true))
                e.Cancel = true;
            else
                base.OnValidateInput(e);
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            // The base accepts the input first, and then FinishAction runs if it is set.
            base.OnAcceptInput(e);
            if (FinishAction != null)
                FinishAction();
        }

        void ShowPage(Dialog page)
        {
            if (mCurrent != null)
                mCurrent.Visible = false;
            mCurrent = page;
            // Cleared before ActivatePage so that only a SetNextPage call made by the new page
            // counts.
            mNextPage = null;
            page.Visible = true;
            page.ActivatePage();
            // HashSet.Add returns true only the first time, so ShowAsPage runs once per page even
            // when Next or Back returns to it.
            if (mShown.Add(page))
                page.ShowAsPage();
            UpdateButtons();
        }

        void UpdateButtons()
        {
            BackButton.Enabled = mHistory.Count > 0;
            NextButton.Enabled = mNextPage != null;
            FinishButton.Enabled = mNextPage == null;
            // Enter presses Next while a next page is named and Finish otherwise; Next and Finish
            // are never enabled together.
            AcceptButton = mNextPage != null ? NextButton : FinishButton;
        }
    }
}
