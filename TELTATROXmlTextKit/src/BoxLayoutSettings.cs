// Stands in for the box renderer's layout settings (TELTATRO.XmlTextKit): the stand-in keeps the values.
using TELTATRO.CssKit;

namespace TELTATRO.XmlTextKit
{
    /// <summary>
    /// Holds values only: every property is an auto-property, with no checks and no values derived
    /// from others. Until it is set, each one has its type's default: false, 0, 0f, null for the
    /// string and the StylesheetLink properties, and the zero value for enum properties.
    /// </summary>
    public class BoxLayoutSettings
    {
        public bool AllowCementAutoNumbers { get; set; }
        public bool CheckSchemaOnOpen { get; set; }
        public bool CheckSchemaOnSave { get; set; }
        public bool CheckSchemaWhileEditing { get; set; }
        /// <summary>
        /// Separate from StylesheetLink, so setting one of them never changes the other.
        /// </summary>
        public StylesheetLink CustomStylesheetLink { get; set; }
        public CssDisplayType DisplayType { get; set; }
        public bool DoQuickCompilerLayout { get; set; }
        public bool EnableClearType { get; set; }
        public bool EnableGdiPlusTextRenderer { get; set; }
        public bool EnableHyphenation { get; set; }
        public bool EnableItalicCorrection { get; set; }
        public bool EnableOrphanAndWidowControl { get; set; }
        public bool EnablePageBreaks { get; set; }
        public bool EnablePositioning { get; set; }
        public LayoutMode LayoutMode { get; set; }
        /// <summary>
        /// Any int is accepted, including negative values, because nothing here checks a range.
        /// </summary>
        public int MarkerWidth { get; set; }
        /// <summary>
        /// Stays null until it is set.
        /// </summary>
        public string Medium { get; set; }
        public PrintTargetFormat PrintTargetFormat { get; set; }
        public bool ProcessAutoNumbers { get; set; }
        public CssRedactedTextConversion RedactedTextConversion { get; set; }
        public bool RefreshDiffColors { get; set; }
        public bool ResolveVariablesToTheirNames { get; set; }
        /// <summary>
        /// Starts at 0f, not 1f, so a caller who never sets it reads zero.
        /// </summary>
        public float ScaleFont { get; set; }
        public bool ShowBookmarkNames { get; set; }
        public bool ShowComments { get; set; }
        public bool ShowConflictMarkers { get; set; }
        public bool ShowDiffColors { get; set; }
        public bool ShowDiffMarkers { get; set; }
        public bool ShowErrorMarkers { get; set; }
        public bool ShowGeneratedContent { get; set; }
        public bool ShowInlineMarkers { get; set; }
        public bool ShowInnerTagsOnly { get; set; }
        public bool ShowInvisibleElements { get; set; }
        public bool ShowLanguages { get; set; }
        public bool ShowMarkers { get; set; }
        public bool ShowNamedElements { get; set; }
        public bool ShowSmallTagImages { get; set; }
        public bool ShowTags { get; set; }
        public bool ShowTagsInMonoColor { get; set; }
        public bool ShowTagsInMonoFont { get; set; }
        public bool ShowTagsInvisible { get; set; }
        public bool ShowThumbnails { get; set; }
        public bool ShowVariableNames { get; set; }
        public bool SkipImageLayout { get; set; }
        public bool SpellCheck { get; set; }
        /// <summary>
        /// Its own storage, independent of CustomStylesheetLink.
        /// </summary>
        public StylesheetLink StylesheetLink { get; set; }
        public bool WordWrap { get; set; }
    }
}
