// Stands in for the box renderer's view settings (TELTATRO.XmlTextKit): the stand-in keeps the values.
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlTextKit
{
    /// <summary>
    /// A plain holder of view values, with auto-properties only. Nothing is checked or linked, so
    /// ReadOnly and TextEditOnly, for example, can both be true or both false.
    /// </summary>
    public class BoxViewSettings
    {
        public bool AlinkConceptEntryMode { get; set; }
        public bool DisplayGeneratedContentInDifferentColor { get; set; }
        public bool DragAndDropText { get; set; }
        public bool EnableIntelliSense { get; set; }
        public bool EnableLocks { get; set; }
        public bool IndexEntryMode { get; set; }
        public bool IsSupportEditor { get; set; }
        public bool OverwriteMode { get; set; }
        /// <summary>
        /// Accepts any int, including zero or negative values.
        /// </summary>
        public int PageColumnCount { get; set; }
        public bool ReadOnly { get; set; }
        /// <summary>
        /// Unit is a type from the imported namespaces. It is not XhtmlExtractor.Unit, which is
        /// nested and can only be reached through its outer class.
        /// </summary>
        public Unit RulerUnit { get; set; }
        /// <summary>
        /// Starts at the enum's zero value until it is set.
        /// </summary>
        public ScaleMode Scale { get; set; }
        public bool Selectable { get; set; }
        public bool ShowBlocks { get; set; }
        public bool ShowCaretSpans { get; set; }
        public bool ShowColumns { get; set; }
        public bool ShowConditions { get; set; }
        public bool ShowGridlines { get; set; }
        public bool ShowHorizontalRuler { get; set; }
        public bool ShowLocks { get; set; }
        public bool ShowReviewComments { get; set; }
        public bool ShowRows { get; set; }
        public bool ShowSpace { get; set; }
        public bool ShowSpans { get; set; }
        public bool ShowVariableHighlight { get; set; }
        public bool ShowVerticalRuler { get; set; }
        public bool TextEditOnly { get; set; }
    }
}
