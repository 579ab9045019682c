/*
 * Shows a read-only Project Properties view. The top list has name-and-value rows for the
 * project's languages, folders and source projects; the bottom list has one row per project file
 * with its display name, status code and segment count. Both lists are filled from the project
 * passed to the constructor when the document opens, never from the URL. Saving saves that same
 * project.
 */
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoProjectEditorKit
{
    /// <summary>
    /// Project Properties: the languages, folders, source projects and files of a project, with the
    /// status and segment count of each file.
    /// </summary>
    public class LingoProjectEditor : Editor
    {
        readonly LingoProject mProject;
        readonly ListView mProperties = new ListView();
        readonly ListView mFiles = new ListView();

        public LingoProjectEditor(LingoProject project)
        {
            mProject = project;
            ReadOnly = true;
            CanUseToolStrips = false;
            // Horizontal orientation puts the properties list above the file list, with the
            // splitter 160 pixels down.
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 160 };
            InitList(mProperties, "Property", 160, "Value", 420);
            InitList(mFiles, "File", 300, "Status", 140);
            // A third column for the segment count follows the two columns InitList adds.
            mFiles.Columns.Add("Segments", 80);
            split.Panel1.Controls.Add(mProperties);
            split.Panel2.Controls.Add(mFiles);
            Controls.Add(split);
        }

        static void InitList(ListView list, string first, int firstWidth, string second, int secondWidth)
        {
            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.FullRowSelect = true;
            list.Columns.Add(first, firstWidth);
            list.Columns.Add(second, secondWidth);
        }

        public override string TypeLabel
        {
            get { return "Project Properties"; }
        }

        protected override void OpenDocument(IUrl url)
        {
            // Both lists are cleared first, so opening the document again replaces the rows
            // instead of adding to them.
            mProperties.Items.Clear();
            AddProperty("Project", mProject.SourceUrl.ToUIString());
            AddProperty("Source language", mProject.SourceLanguage);
            AddProperty("Target language", mProject.Language);
            AddProperty("Source folder", mProject.SourceFolder.ToUIString());
            AddProperty("Target folder", mProject.TargetFolder.ToUIString());
            // One "Made from" row is added for each source project, so there may be none or
            // several.
            foreach (IUrl source in mProject.SourceProjectFiles)
            {
                AddProperty("Made from", source.ToUIString());
            }
            mFiles.Items.Clear();
            foreach (Url file in mProject.CollectFiles())
            {
                ListViewItem item = mFiles.Items.Add(mProject.GetDisplayName(file));
                item.SubItems.Add(mProject.GetTranslationStatus(file).Code);
                item.SubItems.Add(mProject.LookupSegmentCount(file).ToString());
            }
        }

        void AddProperty(string name, string value)
        {
            // A null value, such as an unset language, shows as an empty cell.
            mProperties.Items.Add(name).SubItems.Add(value ?? string.Empty);
        }

        public override bool SaveTo(IUrl url)
        {
            // The url is ignored: the project's own Save is called and success is always reported.
            mProject.Save();
            return true;
        }
    }
}
