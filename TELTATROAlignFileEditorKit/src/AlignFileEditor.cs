using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AlignMdiEditorApi;
using TELTATRO.AlignProjectKit;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.TextUtilitiesKit;

namespace TELTATRO.AlignFileEditorKit
{
    /// <summary>
    /// The align editor of an align project (.alp): it shows one file pair at a time in an
    /// AlignPaneView, the source file's segments beside the target file's, row by row, and
    /// saves the aligned segments back to the pair's segment files. The file map picks the pair,
    /// the file type filter narrows the pairs it offers.
    /// </summary>
    public class AlignFileEditor : Editor, ISegmentManipulator
    {
        public const string AllFileTypes = "All";

        readonly AlignPaneView mView = new AlignPaneView();
        ToolStripComboBox mFilterBox;
        string mFileType = AllFileTypes;

        public AlignFileEditor()
        {
            Controls.Add(mView);
            CanSaveAs = CanSaveTo = false;
        }

        public override string TypeLabel
        {
            get { return "Align"; }
        }

        public AlignPaneView AlignPaneView
        {
            get { return mView; }
        }

        public AlignProject Project { get; private set; }

        /// <summary>
        /// The segment files of the pair shown.
        /// </summary>
        public AlignSegmentFile SourceFile { get; private set; }

        public AlignSegmentFile TargetFile { get; private set; }

        public string SourceLanguage
        {
            get { return Project == null || Project.SourceLanguage.Length == 0 ? null : Project.SourceLanguage; }
        }

        public string TargetLanguage
        {
            get { return Project == null || Project.TargetLanguage.Length == 0 ? null : Project.TargetLanguage; }
        }

        /// <summary>
        /// The file types of the project's pairs, AllFileTypes first.
        /// </summary>
        public IEnumerable<string> FileTypes
        {
            get
            {
                return new[] { AllFileTypes }.Concat(Project.FilePairs().Where(p => p.Key != null)
                    .Select(p => TypeOf(p.Key)).Distinct().OrderBy(t => t));
            }
        }

        /// <summary>
        /// The pairs of both sides of the file type chosen.
        /// </summary>
        public IList<KeyValuePair<IUrl, IUrl>> FileMap
        {
            get
            {
                return Project.FilePairs().Where(p => p.Key != null && p.Value != null && (mFileType == AllFileTypes || TypeOf(p.Key) == mFileType)).ToList();
            }
        }

        string TypeOf(IUrl segmentFile)
        {
            return new Url(Project.GetDisplayName(segmentFile)).Extension.TrimStart('.').ToLowerInvariant();
        }

        /// <summary>
        /// The translation memory to upload to: the editor's, else the one the program's
        /// administration has or lets the user choose; null when there is none.
        /// </summary>
        public ITranslationMemoryController AssureTranslationMemoryProvider()
        {
            if (TranslationMemory == null && LingoAdminController != null && LingoAdminController.SelectTranslationMemoryProvider())
                TranslationMemory = LingoAdminController.TranslationMemory;
            return TranslationMemory;
        }

        #region Open and save

        protected override void OpenDocument(IUrl url)
        {
            Project = new AlignProject(url);
            Document = null;
            IList<KeyValuePair<IUrl, IUrl>> map = FileMap;
            LoadPair(map.Count == 0 ? new KeyValuePair<IUrl, IUrl>() : map[0]);
        }

        /// <summary>
        /// Shows the pair; the undo history starts anew.
        /// </summary>
        public void OpenPair(KeyValuePair<IUrl, IUrl> pair)
        {
            LoadPair(pair);
            OperationManager = new OperationManager(this);
            Modified = 0;
            UpdateUI();
        }

        void LoadPair(KeyValuePair<IUrl, IUrl> pair)
        {
            SourceFile = pair.Key == null ? null : new AlignSegmentFile(pair.Key) { Language = SourceLanguage };
            TargetFile = pair.Value == null ? null : new AlignSegmentFile(pair.Value) { Language = TargetLanguage };
            mView.Clear();
            mView.LoadColumns();
            int count = Math.Max(SourceFile == null ? 0 : SourceFile.Count, TargetFile == null ? 0 : TargetFile.Count);
            for (int i = 0; i < count; i++)
            {
                DataGridViewRow row = mView.SpawnNewRow();
                SetText(row.Cells["Source"], SourceFile != null && i < SourceFile.Count ? SourceFile[i] : TokenizedString.Empty);
                SetText(row.Cells["Target"], TargetFile != null && i < TargetFile.Count ? TargetFile[i] : TokenizedString.Empty);
            }
        }

        static void SetText(DataGridViewCell cell, ITokenizedString text)
        {
            cell.Tag = text;
            cell.Value = text.DisplayString;
        }

        /// <summary>
        /// Writes the grid's columns to the pair's segment files, one segment a row; rows blank
        /// on both sides at the end are left out.
        /// </summary>
        public override bool SaveTo(IUrl url)
        {
            if (SourceFile == null || TargetFile == null)
                return false;
            List<DataGridViewRow> rows = mView.GridView.Rows.Cast<DataGridViewRow>().ToList();
            while (rows.Count > 0 && Text(rows[rows.Count - 1].Cells["Source"]).IsEmpty && Text(rows[rows.Count - 1].Cells["Target"]).IsEmpty)
                rows.RemoveAt(rows.Count - 1);
            SourceFile.SetSegments(rows.Select(r => Text(r.Cells["Source"])));
            TargetFile.SetSegments(rows.Select(r => Text(r.Cells["Target"])));
            SourceFile.Save();
            TargetFile.Save();
            return true;
        }

        static ITokenizedString Text(DataGridViewCell cell)
        {
            return cell.Tag as ITokenizedString ?? new TokenizedString(Convert.ToString(cell.Value));
        }

        #endregion

        #region Rows

        /// <summary>
        /// Adds count rows of blank cells at the end.
        /// </summary>
        public void AddBlankRows(int count)
        {
            for (int i = 0; i < count; i++)
            {
                DataGridViewRow row = mView.SpawnNewRow();
                SetText(row.Cells["Source"], TokenizedString.Empty);
                SetText(row.Cells["Target"], TokenizedString.Empty);
            }
        }

        /// <summary>
        /// Removes the rows at the end whose cells (but the sort order) are all blank.
        /// </summary>
        public int RemoveBlankRows()
        {
            DataGridView grid = mView.GridView;
            int count = 0;
            while (grid.RowCount > 0 && grid.Rows[grid.RowCount - 1].Cells.Cast<DataGridViewCell>()
                .All(c => c.OwningColumn.Name == "SortOrder" || string.IsNullOrEmpty(Convert.ToString(c.Value))))
            {
                grid.Rows.RemoveAt(grid.RowCount - 1);
                count++;
            }
            return count;
        }

        /// <summary>
        /// Sets ("row", index, "attribute", column) in the grid; an upload status (whatever the
        /// memory did with the pair, it holds it now) shows as "Uploaded". Other paths as Editor.
        /// </summary>
        public override void SetProperty(PropertyPath path, object value)
        {
            DataGridViewCell cell = RowCell(path);
            if (cell == null)
            {
                base.SetProperty(path, value);
                return;
            }
            cell.Tag = null;
            cell.Value = value is UploadStatus ? "Uploaded" : value;
        }

        public override object TryGetProperty(PropertyPath path, object defValue)
        {
            DataGridViewCell cell = RowCell(path);
            if (cell == null)
                return base.TryGetProperty(path, defValue);
            return cell.Value ?? defValue;
        }

        DataGridViewCell RowCell(PropertyPath path)
        {
            int row;
            if (path.TryGetAt(0) != "row" || !int.TryParse(path.TryGetAt(1), out row) || path.TryGetAt(2) != "attribute")
                return null;
            return mView.GridView.Rows[row].Cells[path.TryGetAt(3)];
        }

        #endregion

        #region Commands

        protected override void BuildStandardToolStripItems(ToolStrip strip)
        {
            base.BuildStandardToolStripItems(strip);
            new FileAlignProjectCommand().AddTo(this, strip);
            ViewFilterFilesCommand filter = new ViewFilterFilesCommand();
            Command.AddLabelTo(strip, filter.MenuTitle);
            mFilterBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = filter.Width, ToolTipText = filter.ToolTipText, Tag = filter };
            mFilterBox.SelectedIndexChanged += (sender, e) =>
            {
                if (mFilterBox.SelectedItem != null && (string)mFilterBox.SelectedItem != mFileType)
                    CommandRouter.TryInvoke(this, mFilterBox, filter, mFilterBox.SelectedItem);
            };
            strip.Items.Add(mFilterBox);
            new ViewOpenFileMapCommand().AddTo(this, strip);
            Command.AddSeparatorTo(strip);
            new EditAddCellCommand().AddTo(this, strip);
            new EditRemoveCellCommand().AddTo(this, strip);
            new EditAlignShiftUpCommand().AddTo(this, strip);
            new EditAlignShiftDownCommand().AddTo(this, strip);
            new EditAlignSwapCellsCommand().AddTo(this, strip);
            new EditSplitSegmentCommand().AddTo(this, strip);
            new EditJoinSegmentsCommand().AddTo(this, strip);
            Command.AddSeparatorTo(strip);
            new ToolsUploadStringsCommand().AddTo(this, strip);
            new ToolsUploadAllStringsCommand().AddTo(this, strip);
            new ToolsUploadProjectStringsCommand().AddTo(this, strip);
        }

        protected override void OnOpened()
        {
            if (mFilterBox != null)
            {
                mFilterBox.Items.Clear();
                mFilterBox.Items.AddRange(FileTypes.Cast<object>().ToArray());
            }
            base.OnOpened();
        }

        public override IResponder GetFirstResponder()
        {
            return mView;
        }

        public override bool OnCommand(CommandContext cc)
        {
            if (cc.Command is ViewFilterFilesCommand)
                return OnViewFilterFilesCommand(cc);
            if (cc.Command is ViewOpenFileMapCommand)
                return OnViewOpenFileMapCommand(cc);
            if (cc.Command is ToolsUploadProjectStringsCommand)
                return OnToolsUploadProjectStringsCommand(cc);
            return base.OnCommand(cc);
        }

        /// <summary>
        /// Shows the chosen file type (the command's value) in the file map; when the pair shown
        /// is of another type, the first pair of that type opens.
        /// </summary>
        protected virtual bool OnViewFilterFilesCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = Project != null;
                cc.Value = mFileType;
                return true;
            }
            string type = Convert.ToString(cc.Argument);
            if (!FileTypes.Contains(type))
                return true;
            mFileType = type;
            IList<KeyValuePair<IUrl, IUrl>> map = FileMap;
            if (map.Count > 0 && (SourceFile == null || !map.Any(p => p.Key.EqualsPlainNoCase(SourceFile.Url))) && SaveBeforeSwitching())
                OpenPair(map[0]);
            return true;
        }

        /// <summary>
        /// Shows the file map; the pair chosen there opens.
        /// </summary>
        protected virtual bool OnViewOpenFileMapCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = Project != null;
                return true;
            }
            IList<KeyValuePair<IUrl, IUrl>> map = FileMap;
            int current = SourceFile == null ? -1 : map.ToList().FindIndex(p => p.Key.EqualsPlainNoCase(SourceFile.Url));
            using (AlignFileMapDialog dialog = new AlignFileMapDialog(map.Select(p => new KeyValuePair<string, string>(Project.GetDisplayName(p.Key), Project.GetDisplayName(p.Value))), current))
            {
                if (dialog.Run(this) != DialogResult.OK || dialog.SelectedIndex < 0 || dialog.SelectedIndex == current)
                {
                    cc.Aborted = true;
                    return true;
                }
                if (!SaveBeforeSwitching())
                {
                    cc.Aborted = true;
                    return true;
                }
                OpenPair(map[dialog.SelectedIndex]);
            }
            return true;
        }

        /// <summary>
        /// Asks to save the pair shown when it has changes; false when the user cancels.
        /// </summary>
        bool SaveBeforeSwitching()
        {
            if (!HasChangesToSave())
                return true;
            switch (MessageBox.Show(this, "Save the changes to " + Project.GetDisplayName(SourceFile.Url) + "?", "Lingo", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    return Save();
                case DialogResult.No:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Uploads the aligned pairs of the whole project (those whose sides have as many
        /// segments) to the translation memory; the uploaded pairs leave the project.
        /// </summary>
        protected virtual bool OnToolsUploadProjectStringsCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = Project != null;
                return true;
            }
            UserAssistent ua = new UserAssistent(this);
            ITranslationMemoryController tm = AssureTranslationMemoryProvider();
            if (tm == null)
            {
                cc.Aborted = true;
                ua.ConfirmOK("Lingo needs a Translation Memory to upload to." + Environment.NewLine +
                    "Please choose or install one from the Translation menu.");
                return true;
            }
            if (HasChangesToSave() && !Save())
            {
                cc.Aborted = true;
                return true;
            }
            int added = new AlignUploadSegmentsController(Project, tm, Project.SourceLanguage, Project.TargetLanguage).Upload();
            ua.ConfirmOK(string.Format("Uploaded {0} new segments.", added));
            IList<KeyValuePair<IUrl, IUrl>> map = FileMap;
            OpenPair(map.Count == 0 ? new KeyValuePair<IUrl, IUrl>() : map[0]);
            OnOpened();
            return true;
        }

        #endregion
    }
}
