/*
 * Lays out a segment editor as the two panels of a splitter, each with a segment grid above a
 * hosted edit box. The constructor creates only the grids and the splitter; Init creates the edit
 * boxes, wires the editor into both grids and both boxes, and adds each side to its panel. After
 * Init, every change in the target box is written straight into the current row.
 * HighlightRowStatus paints a row in both grids with the color of its status.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TELTATRO.AppKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// The two-grid pane of a segment editor: the source segments over their edit box on the left,
    /// the translations over theirs on the right. A row's status shows as its color.
    /// </summary>
    public class LingoEditorPaneView : BaseLingoEditorPaneView
    {
        /// <summary>
        /// The splitter fills the pane. Init puts the source side in Panel1 and the target side in
        /// Panel2, and names the splitter under the editor's registry root.
        /// </summary>
        readonly CustomSplitContainer mSplitter = new CustomSplitContainer { Dock = DockStyle.Fill };

        public LingoEditorPaneView()
        {
            SourceSegmentTable = new LingoGridViewPaneView { Dock = DockStyle.Fill, FindPathRoot = 1 };
            // Only the target grid supports replace, which matches the read-only source box.
            TargetSegmentTable = new LingoGridViewPaneView { Dock = DockStyle.Fill, FindPathRoot = 2, SupportsReplace = true };
            Controls.Add(mSplitter);
        }

        public override LingoGridViewPaneView SourceSegmentTable { get; protected set; }

        public override LingoGridViewPaneView TargetSegmentTable { get; protected set; }

        public override void Init(LingoEditor ed)
        {
            Editor = ed;
            // Layout stays suspended while both sides are built, and the finally resumes it even
            // if building throws.
            SuspendLayout();
            try
            {
                SourceSegmentEditor = new TokenizedTextBoxView(SourceLanguage, this);
                TargetSegmentEditor = new TokenizedTextBoxView(TargetLanguage, this);
                SourceSegmentEditor.TextBox.IsReadOnly = true;
                // The spell-check setting is applied only to the target box; the source box is
                // read-only.
                TargetSegmentEditor.SpellCheckEnabled = ed.TorbeTraSpellCheckEnabled;
                TargetSegmentEditor.TextBox.TokenizedStringChange += TargetSegmentEditor_TokenizedStringChanged;
                SourceSegmentTable.Editor = ed;
                TargetSegmentTable.Editor = ed;
                // Each grid is told which edit box shows its selected segment.
                SourceSegmentTable.SelectedSegmentControl = SourceSegmentEditor.TextBox;
                TargetSegmentTable.SelectedSegmentControl = TargetSegmentEditor.TextBox;
                AddSide(mSplitter.Panel1, SourceSegmentTable, SourceSegmentEditor);
                AddSide(mSplitter.Panel2, TargetSegmentTable, TargetSegmentEditor);
                // The "_0" suffix gives this splitter its own name under the editor's registry
                // root.
                mSplitter.RegistryName = ed.RegistryRoot + "_0";
            }
            finally
            {
                ResumeLayout();
            }
        }

        static void AddSide(Control panel, LingoGridViewPaneView table, TokenizedTextBoxView editor)
        {
            // The hosted edit box takes the bottom 80 pixels of the panel, and the grid, docked to
            // fill, takes the rest.
            ElementHost host = new ElementHost { Dock = DockStyle.Bottom, Height = 80, Child = editor };
            panel.Controls.Add(table);
            panel.Controls.Add(host);
        }

        /// <summary>
        /// The user's edit of the translation (typed, or replaced by find and replace) goes into
        /// the row at once, as in the database editor's pane.
        /// </summary>
        void TargetSegmentEditor_TokenizedStringChanged(object sender, TokenizedStringChangedArgs e)
        {
            // An event that another listener has already handled is left alone, so the same change
            // is never inserted twice.
            if (e.Handled)
            {
                return;
            }
            // The new value goes into the base class's mTranslation, and InsertTranslation(false)
            // then writes it into the row. Marking the event handled stops later listeners from
            // processing it again.
            mTranslation = e.NewValue;
            InsertTranslation(false);
            e.Handled = true;
        }

        /// <summary>
        /// Colors the row's cells in both grids as its status reads (RowStatusByColor reads it back).
        /// </summary>
        public override void HighlightRowStatus(int rowIndex, SegmentStatus status)
        {
            System.Drawing.Color color;
            // Translated and TranslationOk share the exact-match color, Fuzzy and
            // NeedsFuzzyTranslation share the fuzzy color, and Approved and Correct share the
            // approved color. Any other status gets Color.Empty, which removes a color set
            // earlier. For example, HighlightRowStatus(3, Fuzzy) paints every cell of row 3 in
            // both grids with kFuzzyMatchColor.
            switch (status)
            {
                case SegmentStatus.Translated:
                case SegmentStatus.TranslationOk:
                    color = kExactMatchColor;
                    break;
                case SegmentStatus.Fuzzy:
                case SegmentStatus.NeedsFuzzyTranslation:
                    color = kFuzzyMatchColor;
                    break;
                case SegmentStatus.Approved:
                case SegmentStatus.Correct:
                    color = kApprovedColor;
                    break;
                default:
                    color = System.Drawing.Color.Empty;
                    break;
            }
            foreach (LingoGridViewPaneView table in new[] { SourceSegmentTable, TargetSegmentTable })
            {
                // The index is checked against each grid on its own, so a row that is missing from
                // one grid is still painted in the other, and no call throws.
                if (rowIndex >= 0 && rowIndex < table.RowCount)
                {
                    foreach (DataGridViewCell cell in table.Rows[rowIndex].Cells)
                    {
                        cell.Style.BackColor = color;
                    }
                }
            }
        }

        public override IResponder GetFirstResponder()
        {
            return this;
        }
    }
}
