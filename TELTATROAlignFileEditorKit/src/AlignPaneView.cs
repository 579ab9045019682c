/*
 * Hosts the alignment grid of an align-file editor: the constructor builds a CustomDataGridView,
 * and LoadColumns gives it SortOrder, Source, Target, Status and a filler column. OnCommand
 * dispatches commands by type to handlers. During a UI update pass a handler only sets Enabled
 * from a Can* selection check; otherwise it starts an editor operation, adds change objects and
 * runs it. The upload commands gather rows from the selection or the whole grid, send their Source
 * and Target text to the translation memory, then mark each result row's Status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTATRO.AlignMdiEditorApi;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.XmlKit;

namespace TELTATRO.AlignFileEditorKit
{
	public partial class AlignPaneView : PaneView
	{
		/// <summary>
		/// True only when the selection is not empty and every selected cell is an empty Source or
		/// Target cell. A single filled or non-text cell disables removal.
		/// </summary>
		private bool CanRemove
		{
			get
			{
				if (GridView.SelectedCells.Count == 0)
					return false;

				foreach (DataGridViewCell cell in GridView.SelectedCells)
				{
					if (cell.OwningColumn.Name != "Source" && cell.OwningColumn.Name != "Target")
						return false;

					if (!String.IsNullOrEmpty((string)cell.Value))
						return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Splitting needs exactly one Source or Target cell with at least two characters, open in
		/// the editing control. The caret position of that control is the split point.
		/// </summary>
		private bool CanSplit
		{
			get
			{
				if (GridView.SelectedCells.Count != 1)
					return false;

				DataGridViewCell cell = GridView.SelectedCells[0];

				if (cell.OwningColumn.Name != "Source" && cell.OwningColumn.Name != "Target")
					return false;

				if (String.IsNullOrEmpty((string)cell.Value) || ((string)cell.Value).Length < 2)
					return false;

				if (GridView.EditingControl == null)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Needs at least two Source cells or at least two Target cells, and any other column
		/// disables it. For example, one Source plus one Target cell gives counts 1 and 1 and
		/// returns false, while two Source plus one Target cell returns true.
		/// </summary>
		private bool CanJoin
		{
			get
			{
				if (GridView.SelectedCells.Count <= 1)
					return false;

				int count1 = 0;
				int count2 = 0;

				foreach (DataGridViewCell cell in GridView.SelectedCells)
				{
					switch (cell.OwningColumn.Name)
					{
						case "Source":
							count1++;
							break;
						case "Target":
							count2++;
							break;

						default:
							return false;
					}
				}

				return count1 >= 2 || count2 >= 2;
			}
		}

		/// <summary>
		/// Shifting up is refused when any cell of row 0 is selected, since nothing lies above it.
		/// Otherwise at least one selected cell must be in Source or Target.
		/// </summary>
		protected virtual bool CanShiftUp
		{
			get
			{
				if (GridView.SelectedCells.Count == 0 || !CheckRow(0))
					return false;

				bool hasTextCell = false;

				foreach (DataGridViewCell cell in GridView.SelectedCells)
				{
					if (cell.OwningColumn.Name == "Source"
						|| cell.OwningColumn.Name == "Target")
					{
						hasTextCell = true;
						break;
					}
				}
				return hasTextCell;
			}
		}

		/// <summary>
		/// Mirrors CanShiftUp for the last row. The empty-selection test runs first, so CheckRow is
		/// never reached with RowCount - 1 equal to -1 on an empty grid.
		/// </summary>
		protected virtual bool CanShiftDown
		{
			get
			{
				if (GridView.SelectedCells.Count == 0 || !CheckRow(GridView.RowCount - 1))
					return false;

				bool hasTextCell = false;

				foreach (DataGridViewCell cell in GridView.SelectedCells)
				{
					if (cell.OwningColumn.Name == "Source"
						|| cell.OwningColumn.Name == "Target")
					{
						hasTextCell = true;
						break;
					}
				}

				return hasTextCell;
			}
		}

		/// <summary>
		/// Swap needs exactly two selected cells in the same column, whichever rows they are in.
		/// </summary>
		protected virtual bool CanSwap
		{
			get { return GridView.SelectedCells.Count == 2 && (GridView.SelectedCells[0].ColumnIndex == GridView.SelectedCells[1].ColumnIndex); }
		}

		private int mDisableOperations = 0;
		public int DisableOperations
		{
			get { return mDisableOperations; }
			set { mDisableOperations = value; }
		}

		/// <summary>
		/// Resolved through CommandRouter on each access; the result is null when the found editor
		/// is not an AlignFileEditor.
		/// </summary>
		public AlignFileEditor Editor
		{
			get { return CommandRouter.FindEditor(this) as AlignFileEditor; }
		}

		private CustomDataGridView mGridView = null;
		public CustomDataGridView GridView
		{
			get { return mGridView; }
			set { mGridView = value; }
		}

		private int mInSetSelection = 0;
		public int InSetSelection
		{
			get { return mInSetSelection; }
			set { mInSetSelection = value; }
		}

		/// <summary>
		/// OperationOriginator and PropertyHolder both return the same editor that CommandRouter
		/// finds for this pane.
		/// </summary>
		public IOperationOriginator OperationOriginator
		{
			get { return CommandRouter.FindEditor(this); }
		}

		public IPropertyHolder PropertyHolder
		{
			get { return CommandRouter.FindEditor(this); }
		}

		#region Constructor

		/// <summary>
		/// Rows cannot be added or deleted by the user, so the row count only changes through the
		/// change objects run from the commands below.
		/// </summary>
		public AlignPaneView()
		{
			this.Dock = DockStyle.Fill;

			GridView = new CustomDataGridView();
			this.Controls.Add(mGridView);

			GridView.AllowUserToResizeRows = true;
			GridView.AllowUserToResizeColumns = true;
			GridView.AllowUserToDeleteRows = false;
			GridView.AllowUserToAddRows = false;
			GridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;

			GridView.Dock = DockStyle.Fill;
			GridView.Visible = true;
			GridView.DoubleClick += new EventHandler(GridView_DoubleClick);
			// Each selection change asks CommandRouter to refresh the UI, which re-evaluates the
			// Can* checks through the InUpdate branches.
			GridView.SelectionChanged += (a, b) => CommandRouter.UpdateUI(this);

			GridView.SupportsReplace = false;
		}

		/// <summary>
		/// Columns 1 and 2 are Source and Target in the order LoadColumns creates. The cell is made
		/// writable only so BeginEdit can open an editor. The TextBox is then set read-only so the
		/// user can place a caret for splitting without changing the text.
		/// </summary>
		private void GridView_DoubleClick(object sender, EventArgs e)
		{
			if (GridView.SelectedCells.Count > 0)
			{
				if (GridView.SelectedCells[0].ColumnIndex == 1 || GridView.SelectedCells[0].ColumnIndex == 2)
				{
					GridView.SelectedCells[0].ReadOnly = false;
					GridView.BeginEdit(false);
					if (GridView.EditingControl != null)
					{
						(GridView.EditingControl as TextBox).ReadOnly = true;
						(GridView.EditingControl as TextBox).SelectionLength = 0;
					}
				}
			}
		}
		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion

		#region Me

		/// <summary>
		/// Rows are removed before columns, leaving an empty grid ready for LoadColumns.
		/// </summary>
		public void Clear()
		{
			GridView.Rows.Clear();

			GridView.Columns.Clear();
		}

		/// <summary>
		/// Column order matters: GridView_DoubleClick relies on Source being index 1 and Target
		/// index 2. All text columns are read-only and unsortable, so row order stays the alignment
		/// order.
		/// </summary>
		public virtual void LoadColumns()
		{
			GridView.AddStandardIntColumn("SortOrder", string.Empty);

			// When the editor has no language set, "en" is used for the source and "ja" for the
			// target. The alignment follows the language's right-to-left flag.
			XmlLanguage sourceLang = XmlLanguageManager.Shared[Editor.SourceLanguage ?? "en"];

			DataGridViewCellStyle sourceStyle = new DataGridViewCellStyle();
			sourceStyle.WrapMode = DataGridViewTriState.True;

			sourceStyle.Alignment = (sourceLang.IsRightToLeft ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft);

			DataGridViewTextBoxColumn col1 = new DataGridViewTextBoxColumn();
			col1.DefaultCellStyle = sourceStyle;
			col1.HeaderText = sourceLang.Language;
			col1.Name = "Source";
			col1.Resizable = DataGridViewTriState.True;
			col1.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
			col1.ReadOnly = true;
			col1.SortMode = DataGridViewColumnSortMode.NotSortable;
			GridView.SetSearchable(col1, true);
			GridView.Columns.Add(col1);

			XmlLanguage targetLang = XmlLanguageManager.Shared[Editor.TargetLanguage ?? "ja"];

			DataGridViewCellStyle targetStyle = new DataGridViewCellStyle();
			targetStyle.WrapMode = DataGridViewTriState.True;
			targetStyle.Alignment = (targetLang.IsRightToLeft ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft);

			DataGridViewTextBoxColumn col2 = new DataGridViewTextBoxColumn();
			col2.DefaultCellStyle = targetStyle;
			col2.HeaderText = targetLang.Language;
			col2.Name = "Target";
			col2.Resizable = DataGridViewTriState.True;
			col2.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
			col2.ReadOnly = true;			
			col2.SortMode = DataGridViewColumnSortMode.NotSortable;
			GridView.SetSearchable(col2, true);
			GridView.Columns.Add(col2);

			DataGridViewCellStyle statStyle = new DataGridViewCellStyle();
			statStyle.WrapMode = DataGridViewTriState.True;

			DataGridViewTextBoxColumn col3 = new DataGridViewTextBoxColumn();
			col3.DefaultCellStyle = statStyle;
			col3.HeaderText = "Status";
			col3.Name = "Status";
			col3.Resizable = DataGridViewTriState.True;
			col3.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
			col3.ReadOnly = true;
			col3.SortMode = DataGridViewColumnSortMode.NotSortable;
			GridView.SetSearchable(col3, true);
			GridView.Columns.Add(col3);

			GridView.AddFillerColumn();
		}

		/// <summary>
		/// SortOrder is taken from RowCount after the add, so it is 1-based. The first row gets 1,
		/// and a grid holding 4 rows gives the new row 5.
		/// </summary>
		public virtual DataGridViewRow SpawnNewRow()
		{
			int rowindex = GridView.Rows.Add();
			DataGridViewRow r = GridView.Rows[rowindex];
			r.Cells["SortOrder"].Value = GridView.RowCount;
			return r;
		}

		#region Commands

		/// <summary>
		/// Dispatch is by command type, and the first matching type wins. Commands not listed fall
		/// through to PaneView.
		/// </summary>
		public override bool OnCommand(CommandContext cc)
		{
			if (cc.Command is EditAlignSwapCellsCommand)
				return OnEditAlignSwapCellsCommand(cc);

			if (cc.Command is ToolsUploadStringsCommand)
				return OnToolsUploadStringsCommand(cc);

			if (cc.Command is ToolsUploadAllStringsCommand)
				return OnToolsUploadAllStringsCommand(cc);

			if (cc.Command is EditAlignShiftUpCommand)
				return OnEditAlignShiftUpCommand(cc);

			if (cc.Command is EditAlignShiftDownCommand)
				return OnEditAlignShiftDownCommand(cc);

			if (cc.Command is EditSplitSegmentCommand)
				return OnEditSplitSegmentCommand(cc);

			if (cc.Command is EditJoinSegmentsCommand)
				return OnEditJoinSegmentsCommand(cc);

			if (cc.Command is EditAddCellCommand)
				return OnEditAddCellCommand(cc);

			if (cc.Command is EditRemoveCellCommand)
				return OnEditRemoveCellCommand(cc);

			return base.OnCommand (cc);
		}

		#region AlignSplitCommand

		/// <summary>
		/// Splits the selected cell at the caret of its editing control. The location check repeats
		/// here because the command can be run without a preceding update pass.
		/// </summary>
		private bool OnEditSplitSegmentCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				cc.Enabled = CanSplit;

				return true;
			}

			if (GridView.EditingControl == null)
			{
				UA.ReportWarning("Could not split without a location specified.");
				return true;
			}
			DataGridViewCell current = GridView.SelectedCells[0];

			// On the last row there is no cell below, so next stays null.
			DataGridViewCell next = (current.RowIndex == (current.DataGridView.RowCount - 1)) ? null : GridView[current.ColumnIndex, current.RowIndex + 1];

			int location = (GridView.EditingControl as TextBox).SelectionStart;
			// Puts the cell back to read-only, undoing what GridView_DoubleClick set, before any
			// early return.
			GridView.SelectedCells[0].ReadOnly = true;

			if (location < 0)
			{
				UA.ReportWarning("Could not split without a location specified.");
				return true;
			}

			Operation op = OperationOriginator.StartOperation(cc.OperationName);

			// When there is no cell below or it already holds text, a blank is inserted under the
			// current row first. The split's second half then lands in an empty cell rather than
			// over existing text.
			if (next == null || (!String.IsNullOrEmpty(Convert.ToString(next.Value))))
			{ 
				AddBlankAlignFileEditorChange blank = new AddBlankAlignFileEditorChange(1, current.OwningRow);
				op.AddChange(blank);
			}

			SplitAlignFileEditorChange split = new SplitAlignFileEditorChange(current, next, location);
			op.AddChange(split);

			op.Run();

			return true;
		}

		#endregion

		#region AlignAddCellCommand

		/// <summary>
		/// Always enabled. Inserts one blank below each row that has a selected cell, all in a
		/// single operation.
		/// </summary>
		private bool OnEditAddCellCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				cc.Enabled = true;

				return true;
			}

			Operation op = OperationOriginator.StartOperation(cc.OperationName);

			foreach (DataGridViewRow row in GridView.SelectedCellRows)
			{
				AddBlankAlignFileEditorChange blank = new AddBlankAlignFileEditorChange(1, row);
				op.AddChange(blank);
			}

			op.Run();

			return true;
		}

		#endregion

		#region AlignRemoveCellCommand

		/// <summary>
		/// Removal is only offered when CanRemove confirms that every selected cell is an empty
		/// Source or Target cell.
		/// </summary>
		private bool OnEditRemoveCellCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				cc.Enabled = CanRemove;

				return true;
			}

			Operation op = OperationOriginator.StartOperation(cc.OperationName);

			RemoveBlankAlignFileEditorChange remove = new RemoveBlankAlignFileEditorChange(GridView.SelectedCells);
			op.AddChange(remove);
			op.Run();

			return true;
		}

		#endregion

		#region AlignJoinCommand

		/// <summary>
		/// The join change is added first, and the removal change is built over join.CellsToDelete.
		/// Both run in the same operation.
		/// </summary>
		private bool OnEditJoinSegmentsCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				cc.Enabled = CanJoin;

				return true;
			}

			Operation op = OperationOriginator.StartOperation(cc.OperationName);

			JoinAlignFileEditorChange join = new JoinAlignFileEditorChange(GridView.SelectedCells);
			op.AddChange(join);

			Change remove = new RemoveBlankAlignFileEditorChange(join.CellsToDelete);
			op.AddChange(remove);

			op.Run();

			return true;
		}

		#endregion

		#region AlignSwapCellCommand

		protected virtual bool OnEditAlignSwapCellsCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				cc.Enabled = CanSwap;

				return true;
			}

			Operation op = OperationOriginator.StartOperation(cc.OperationName);

			// CanSwap guarantees two selected cells in the same column before this runs.
			SwapAlignFileEditorChange swap = new SwapAlignFileEditorChange(GridView.SelectedCells[0], GridView.SelectedCells[1]);
			op.AddChange(swap);

			op.Run();

			return true;
		}

		#endregion

		#region AlignShiftUpCommand

		/// <summary>
		/// The offset -1 moves the selected text cells up one row. GetDisplayString is passed so
		/// the change can render cell contents as text.
		/// </summary>
		protected virtual bool OnEditAlignShiftUpCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				cc.Enabled = CanShiftUp;

				return true;
			}

			Operation op = OperationOriginator.StartOperation(cc.OperationName);

			ShiftAlignFileEditorChange change = 
				new ShiftAlignFileEditorChange(GridView.SelectedCells, -1, new Displayer(GetDisplayString));

			op.AddChange(change);

			op.Run();
			return true;
		}

		#endregion

		#region AlignShiftDownCommand

		/// <summary>
		/// The same as shift up, but with offset +1, moving the selected text cells down one row.
		/// </summary>
		protected virtual bool OnEditAlignShiftDownCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				cc.Enabled = CanShiftDown;

				return true;
			}

			Operation op = OperationOriginator.StartOperation(cc.OperationName);

			ShiftAlignFileEditorChange change = 
				new ShiftAlignFileEditorChange(GridView.SelectedCells, 1, new Displayer(GetDisplayString));

			op.AddChange(change);

			op.Run();
			return true;
		}

		#endregion

		#region AlignUploadCommand

		/// <summary>
		/// Returns false when any cell of row p is selected, and true otherwise. CanShiftUp and
		/// CanShiftDown use it to block moves at the edges.
		/// </summary>
		private bool CheckRow(int p)
		{
			foreach (DataGridViewCell cell in GridView.Rows[p].Cells)
			{
				if (cell.Selected)
					return false;
			}

			return true;
		}

		#region UploadStrings

		/// <summary>
		/// Enabled when the editor exists and at least one selected row's Status is not "Uploaded";
		/// a null Status also counts as not uploaded. Without a Status column the count stays 0 and
		/// the command is disabled.
		/// </summary>
		protected virtual bool OnToolsUploadStringsCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				int notuploaded = 0;

				if (GridView.Columns["Status"] != null)
				{
					IEnumerable rows = RowsFromCells(GridView.SelectedCells);

					foreach (DataGridViewRow row in rows)
					{
						string status = row.Cells["Status"].Value as string;

						if (status != "Uploaded")
							notuploaded++;
					}
				}

				cc.Enabled = (notuploaded > 0 && Editor != null);

				return true;
			}

			// With no translation memory provider, the command is marked aborted and the user is
			// told; nothing is uploaded.
			if (Editor.AssureTranslationMemoryProvider() == null)
			{
				cc.Aborted = true;
				ReportLackingTranslationMemory();
				return true;
			}

			return UploadStrings(cc, RowsFromCells(GridView.SelectedCells));
		}

		/// <summary>
		/// Yields each row once, in the order its first selected cell appears. The dictionary is
		/// only used as a set of rows already returned. The sequence is lazy, so it is evaluated
		/// anew each time it is enumerated.
		/// </summary>
		private IEnumerable RowsFromCells(DataGridViewSelectedCellCollection cells)
		{
			Dictionary<DataGridViewRow, int> done = new Dictionary<DataGridViewRow, int>(cells.Count);

			foreach (DataGridViewCell cell in cells)
			{
				DataGridViewRow row = cell.DataGridView.Rows[cell.RowIndex];

				if (!done.ContainsKey(row))
				{
					yield return row;

					done.Add(row, 0);
				}
			}
		}

		/// <summary>
		/// Same logic as OnToolsUploadStringsCommand, but it counts and uploads every row in the
		/// grid instead of the selection.
		/// </summary>
		protected virtual bool OnToolsUploadAllStringsCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				int notuploaded = 0;

				if (GridView.Columns["Status"] != null)
				{
					foreach (DataGridViewRow row in GridView.Rows)
					{
						string status = row.Cells["Status"].Value as string;

						if (status != "Uploaded")
							notuploaded++;
					}
				}

				cc.Enabled = (Editor != null && notuploaded > 0);

				return true;
			}
			else
			{
				if (Editor.AssureTranslationMemoryProvider() == null)
				{
					cc.Aborted = true;
					ReportLackingTranslationMemory();
					return true;
				}
			}

			return UploadStrings(cc, GridView.Rows);
		}

		private void ReportLackingTranslationMemory()
		{
			UA.ConfirmOK("Lingo needs a Translation Memory to upload to." + Environment.NewLine +
				"Please choose or install one from the Translation menu.");
		}

		/// <summary>
		/// Uploads with OverwriteMode.None, using the source and target file languages. Each entry
		/// in bup.Results then has its Status written through its own mark operation. A summary of
		/// new, updated, unchanged and corrected counts is shown to the user last.
		/// </summary>
		protected virtual bool UploadStrings(CommandContext cc, IEnumerable rows)
		{
			ITranslationMemoryController api = Editor.AssureTranslationMemoryProvider();

			string s = Editor.SourceFile.Language;
			string t = Editor.TargetFile.Language;

			BatchUploadController bup = new BatchUploadController(s, t, api, OverwriteMode.None);

			bup.TranslationsToUpload = TranslationsToUpload(rows);
			bup.Upload();

			Operation mark = OperationOriginator.StartOperation("Mark Uploaded");

			foreach (KeyValuePair<int, IUploadInfo> kvp in bup.Results)
				RunMarkOperation(kvp.Key, "Status", kvp.Value.Status);

			mark.Run();

			UA.Format("Uploaded {0} new segments, updated {1} segments.  Left {2} unchanged. {3} corrected from translation memory.",
				bup.NewCount.ToString(), bup.UpdatedCount.ToString(), bup.UnchangedCount.ToString(), bup.CorrectedCount.ToString());

			UA.ConfirmOK();

			return true;
		}

		/// <summary>
		/// Reads the ITokenizedString held in each row's Source and Target Tag. When source and
		/// target tags do not match, only plain display-text copies are sent, without tags.
		/// Otherwise the tokenized strings go as they are, each paired with its row index.
		/// </summary>
		private IEnumerable<ITranslationSuggestion> TranslationsToUpload(IEnumerable rows)
		{
			foreach (DataGridViewRow row in rows)
			{
				ITokenizedString s = row.Cells["Source"].Tag as ITokenizedString;
				ITokenizedString t = row.Cells["Target"].Tag as ITokenizedString;

				if (!s.MatchesTagsWith(t))
					yield return new TranslationSuggestion(new TokenizedString(s.DisplayString), new TokenizedString(t.DisplayString), row.Index);
				else
					yield return new TranslationSuggestion(s, t, row.Index);
			}
		}
		#endregion

		/// <summary>
		/// Sets one cell attribute through the editor's property mechanism. The path is "row", row,
		/// "attribute", prop. The operation label uses the column's header text when the column
		/// exists; for "Status" it reads "Mark Status".
		/// </summary>
		private void RunMarkOperation(int row, string prop, object value)
		{
			DialogPropertyPath dpp = new DialogPropertyPath(new object[] { "row", row, "attribute", prop });

			string propname = prop;

			if (GridView.Columns.Contains(prop))
				propname = GridView.Columns[prop].HeaderText;

			Operation set = OperationOriginator.StartOperation(String.Format("Mark {0}", propname));

			PropertyBag bag = new PropertyBag();

			bag[dpp] = value;

			PropertyChange change = new PropertyChange(PropertyHolder, bag);
			set.AddChange(change);

			set.TryRunWithUI();
		}

		/// <summary>
		/// Tokenized strings are shown by their DisplayString; any other object falls back to
		/// ToString.
		/// </summary>
		protected virtual string GetDisplayString(object obj)
		{
			if (obj is ITokenizedString)
				return (obj as ITokenizedString).DisplayString;

			return obj.ToString();
		}

		#endregion
		#endregion
		#endregion
	}
}
