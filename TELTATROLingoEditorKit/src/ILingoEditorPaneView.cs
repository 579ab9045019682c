using TELTATRO.AppKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoEditorKit
{
    using System.Windows.Forms;

    /// <summary>
    /// The editor pane holds the source and target segment grids and the original and new tokenized
    /// strings. Init receives the owning LingoEditor. HighlightRowStatus marks a row, given by
    /// index, with a segment status.
    /// </summary>
    public interface ILingoEditorPaneView:
        IPaneView 
    {
        /// <summary>
        /// Gets the SourceSegmentTable.
        /// </summary>
        LingoGridViewPaneView SourceSegmentTable
        { get; }

        /// <summary>
        /// Gets the TargetSegmentTable.
        /// </summary>
        LingoGridViewPaneView TargetSegmentTable
        { get; }

        /// <summary>
        /// Gets or sets the Original.
        /// </summary>
        ITokenizedString Original
        { get; set; }

        /// <summary>
        /// Gets or sets the NewTranslation.
        /// </summary>
        ITokenizedString NewTranslation
        { get; set; }

        /// <summary>
        /// Gets or sets the Dock.
        /// </summary>
        DockStyle Dock
        { get; set; }

        /// <summary>
        /// Highlights the row status.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="status">The status.</param>
        void HighlightRowStatus(int rowIndex, SegmentStatus status);

        /// <summary>
        /// Initializes the specified editor.
        /// </summary>
        /// <param name="editor">The editor.</param>
        void Init(LingoEditor editor);

        /// <summary>
        /// Loads the suggestions.
        /// </summary>
        void LoadSuggestions();
    }
}
