using System;
using System.IO;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// Edits a file of a project as plain text: the files of the project's source and target
    /// folders that are opened as text (OpenAs "text").
    /// </summary>
    public class LingoTextEditor : Editor
    {
        readonly TextBox mText = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsTab = true, Dock = DockStyle.Fill };
        string mContent;

        public LingoTextEditor(LingoProject project)
        {
            Project = project;
            mText.TextChanged += (sender, e) =>
            {
                if (mText.Text != mContent && Modified == 0)
                {
                    Modified = 1;
                }
            };
        }

        public LingoProject Project { get; private set; }

        public override string TypeLabel
        {
            get { return "Text Editor"; }
        }

        /// <summary>
        /// The text editor of url when it is a project file opened as text; null otherwise.
        /// </summary>
        public static Editor CreateEditor(IUrl url, LingoProject project)
        {
            if (url.OpenAs != "text" || project == null || !(project.SourceFolder.IsPrefixOf(url) || project.TargetFolder.IsPrefixOf(url)))
            {
                return null;
            }
            return new LingoTextEditor(project);
        }

        public override void Init()
        {
            base.Init();
            EditorBody.Controls.Add(mText);
        }

        protected override void Open1(IUrl url)
        {
            mContent = File.ReadAllText(url.ToFileSystemPath());
            mText.Text = mContent;
        }

        public override bool SaveTo(IUrl url)
        {
            File.WriteAllText(url.ToFileSystemPath(), mText.Text);
            mContent = mText.Text;
            return true;
        }

        public override string ComputeTitleFile()
        {
            return Project.GetDisplayName(CurrentUrl);
        }
    }
}
