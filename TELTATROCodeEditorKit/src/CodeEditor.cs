/*
 * An Editor backed by a multiline, monospaced TextBox. OpenDocument loads the whole file into the
 * box, the first user edit marks the editor modified, and SaveTo writes the text back as UTF-8
 * without a byte order mark.
 */
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.CodeEditorKit
{
    /// <summary>
    /// Edits a file as plain text (markup included) in a fixed-width text box.
    /// </summary>
    public class CodeEditor : Editor
    {
        readonly TextBox mText = new TextBox();
        /// <summary>
        /// True while OpenDocument sets the text, so the load itself does not count as an edit.
        /// </summary>
        bool mLoading;

        public CodeEditor()
        {
            mText.Multiline = true;
            mText.ScrollBars = ScrollBars.Both;
            mText.WordWrap = false;
            // AcceptsTab makes Tab insert a tab character instead of moving the focus; with
            // WordWrap off, long lines scroll horizontally.
            mText.AcceptsTab = true;
            mText.Font = new Font(FontFamily.GenericMonospace, 9f);
            mText.Dock = DockStyle.Fill;
            mText.TextChanged += delegate
            {
                // Only a 0 is raised to 1; any other value of Modified is left as it is.
                if (!mLoading && Modified == 0)
                {
                    Modified = 1;
                }
            };
            Controls.Add(mText);
        }

        public override string TypeLabel
        {
            get { return "Text"; }
        }

        protected override void OpenDocument(IUrl url)
        {
            mLoading = true;
            try
            {
                // ReadAllText follows a byte order mark and reads UTF-8 otherwise; read errors
                // propagate, and the finally clears mLoading either way.
                mText.Text = File.ReadAllText(url.ToFileSystemPath());
            }
            finally
            {
                mLoading = false;
            }
        }

        public override bool SaveTo(IUrl url)
        {
            // Reports success whenever the write returns, and write errors propagate as
            // exceptions; Modified is not reset here.
            File.WriteAllText(url.ToFileSystemPath(), mText.Text, new UTF8Encoding(false));
            return true;
        }
    }
}
