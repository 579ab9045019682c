using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The project an editor has open (see Editor.GetCurrentProject); the Lingo editor's is a
    /// TELTATRO.LingoProjectKit.LingoProject.
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// The project file.
        /// </summary>
        IUrl SourceUrl { get; }
    }
}
