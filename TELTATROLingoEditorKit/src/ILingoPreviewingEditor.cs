using System.Xml;
using TELTATRO.AppKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// An editor that previews source and target as XML documents. ClearUI resets its display, and
    /// RootEditor exposes the root editor.
    /// </summary>
    public interface ILingoPreviewingEditor:
        IOperationOriginator
    {
        /// <summary>
        /// Gets the target document for the preview.
        /// </summary>
        XmlDocument TargetDocument
        { get; }

        /// <summary>
        /// Gets the source document for the preview.
        /// </summary>
        XmlDocument SourceDocument
        { get; }

        /// <summary>
        /// Gets the root editor.
        /// </summary>
        Editor RootEditor
        { get; }

        /// <summary>
        /// Resets the UI of the previewing editor.
        /// </summary>
        void ClearUI();
    }
}
