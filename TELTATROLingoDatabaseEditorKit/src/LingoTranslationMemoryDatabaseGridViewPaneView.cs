/*
 * Grid pane for the translation memory editor that, after the base handling, opens the segment
 * edit pane for a row whose header is double-clicked; a negative row index, as for the column
 * header row, is ignored.
 */
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.GridViewEditorKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.XmlKit;
using TELTATRO.LingoMdiEditorApi;



namespace TELTATRO.LingoDatabaseEditorKit
{
	public class LingoTranslationMemoryDatabaseGridViewPaneView : LingoDatabaseGridViewPaneView
	{

		public LingoTranslationMemoryDatabaseGridViewPaneView() : base()
		{
		}

		protected override void OnRowHeaderMouseDoubleClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnRowHeaderMouseDoubleClick(e);
			if (e.RowIndex < 0)
				return;
			ViewOpenDatabaseSegmentEditPaneCommand command = new ViewOpenDatabaseSegmentEditPaneCommand();
			CommandRouter.TryInvoke(Editor, this, command, e.RowIndex);
		}
	}
}
