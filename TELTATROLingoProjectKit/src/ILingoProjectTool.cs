namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// A view of a project (the file list) that can be handed another project.
    /// </summary>
    public interface ILingoProjectTool
    {
        /// <summary>
        /// Shows project (null for none).
        /// </summary>
        void Open(LingoProject project);
    }
}
