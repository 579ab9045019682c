/*
 * Lets the user edit a document's ignored words in a multiline box. On init, the dictionary's
 * space-separated words are shown one per line. On accept, the box's text replaces the
 * dictionary's words in place, so the dialog keeps no word list of its own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.SpellCheckKit
{
    /// <summary>
    /// Edits the ignored words of a document, one a line; OK puts them into IgnoredWordsDictionary.
    /// </summary>
    public class IgnoredWordsDialog : Dialog
    {
        readonly TextBox mWords = new TextBox();
        readonly Button mOK = new Button();
        readonly Button mCancel = new Button();

        public IgnoredWordsDialog()
        {
            Text = "Ignored Words";
            ClientSize = new Size(300, 320);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            mWords.Name = "mWords";
            mWords.Multiline = true;
            mWords.ScrollBars = ScrollBars.Vertical;
            // Enter starts a new line, which is how the user separates words.
            mWords.AcceptsReturn = true;
            mWords.Bounds = new Rectangle(12, 12, 276, 260);
            mOK.Name = "mOK";
            mOK.Text = "OK";
            mOK.Bounds = new Rectangle(132, 284, 75, 23);
            mCancel.Name = "mCancel";
            mCancel.Text = "Cancel";
            mCancel.Bounds = new Rectangle(213, 284, 75, 23);
            Controls.AddRange(new Control[] { mWords, mOK, mCancel });
        }

        /// <summary>
        /// The words the dialog shows and, on OK, fills.
        /// </summary>
        public IgnoredWordsDictionary IgnoredWordsDictionary { get; set; }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            // IgnoredWordsDictionary must be set before init. ToString joins the sorted words with
            // single spaces, so turning each space into a newline gives one word per line.
            mWords.Text = IgnoredWordsDictionary.ToString().Replace(" ", Environment.NewLine);
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
            // Load splits on spaces, tabs and line breaks and drops empty entries. Blank lines and
            // repeated words therefore disappear, and the old words are replaced rather than added
            // to.
            IgnoredWordsDictionary.Load(mWords.Text);
        }
    }
}
