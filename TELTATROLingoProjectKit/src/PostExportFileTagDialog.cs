/*
 * Builds one drop-down per tag set the project uses and one drop-down for which files to tag, then
 * turns the choices into a FileTagSettings when the dialog is accepted. Each tag drop-down carries
 * its set name in its Tag property, and both OnDialogInit and OnAcceptInput use that name to find
 * the set again. mFiles is told apart from the tag drop-downs by reference only. The constructor
 * must add every tag drop-down before OnDialogInit runs, because OnDialogInit fills whatever
 * ComboBoxes it finds among the controls.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.LingoControlsKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Asks, before an export, which tag the files get in each tag set the project uses
    /// ("(unchanged)" leaves a set alone) and which files get them. OK gives NewTagSettings to
    /// run a FileTagUpdaterController with; Skip (Ignore) exports without tagging.
    /// </summary>
    public class PostExportFileTagDialog : Dialog
    {
        /// <summary>
        /// This is always the first entry of each tag drop-down, so every set starts untouched. The
        /// entry is matched by its text when the choices are read.
        /// </summary>
        const string Unchanged = "(unchanged)";

        readonly LingoProject mProject;
        readonly ComboBox mFiles = new ComboBox { Name = "mFiles", DropDownStyle = ComboBoxStyle.DropDownList };

        public PostExportFileTagDialog(LingoProject project)
        {
            mProject = project;
            // Each tag set takes a 30-pixel row, starting at y 12. With two sets, top ends at 72,
            // so the buttons sit at 112 and the client height is 147.
            int top = 12;
            foreach (string set in project.UsedTagSets)
            {
                Controls.Add(new Label { Text = set + ":", AutoSize = true, Location = new Point(12, top + 3) });
                // The set name in Tag is read back to fetch the set's tags and becomes the key in
                // NewTagSettings.Tags. The name prefix gives each drop-down a distinct name.
                ComboBox tags = new ComboBox { Name = "mTag_" + set, Tag = set, DropDownStyle = ComboBoxStyle.DropDownList };
                tags.SetBounds(140, top, 232, 21);
                Controls.Add(tags);
                top += 30;
            }
            Controls.Add(new Label { Text = "Tag these files:", AutoSize = true, Location = new Point(12, top + 3) });
            mFiles.SetBounds(140, top, 232, 21);
            Button ok = new Button { Name = "mOK", Text = "Tag" };
            // Skip closes the dialog with Ignore, which is how the caller tells an untagged export
            // from OK or Cancel.
            Button skip = new Button { Name = "mSkip", Text = "Skip", DialogResult = DialogResult.Ignore };
            Button cancel = new Button { Name = "mCancel", Text = "Cancel" };
            ok.SetBounds(135, top + 40, 75, 23);
            skip.SetBounds(216, top + 40, 75, 23);
            cancel.SetBounds(297, top + 40, 75, 23);
            Controls.AddRange(new Control[] { mFiles, ok, skip, cancel });
            ClientSize = new Size(384, top + 75);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PostExportFileTagDialog";
            Text = "Tag Exported Files";
        }

        /// <summary>The choices, once OK closed the dialog; null before.</summary>
        public FileTagSettings NewTagSettings { get; private set; }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            // Every ComboBox other than mFiles is a tag drop-down, since the constructor adds no
            // other ComboBox.
            foreach (ComboBox tags in Controls.OfType<ComboBox>().Where(c => c != mFiles))
            {
                AddList(tags, Unchanged);
                foreach (string tag in mProject.GetFileTags((string)tags.Tag))
                    AddList(tags, tag);
                // Index 0 is "(unchanged)", so by default no tag set is changed.
                tags.SelectedIndex = 0;
            }
            // Each item stores a FilesToTag value, which OnAcceptInput casts back. The first item
            // is the default choice.
            AddList(mFiles, FilesToTag.RecentlyCompleted, "Files completed since the last tagging");
            AddList(mFiles, FilesToTag.AllCompleted, "All completed files");
            AddList(mFiles, FilesToTag.AllFiles, "All files");
            mFiles.SelectedIndex = 0;
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
            NewTagSettings = new FileTagSettings { Files = (FilesToTag)GetControl(mFiles) };
            // Sets left at "(unchanged)" get no key at all. For example, with sets Status and
            // Reviewer, choosing Done for Status and leaving Reviewer gives Tags = { Status: Done
            // }.
            foreach (ComboBox tags in Controls.OfType<ComboBox>().Where(c => c != mFiles && GetControlString(c) != Unchanged))
                NewTagSettings.Tags[(string)tags.Tag] = GetControlString(tags);
        }
    }
}
