using TELTATRO.CoreKit;

namespace TELTATRO.CommonInterfacesKit
{
    /// <summary>
    /// Gives the properties a file inherits from its project.
    /// </summary>
    public interface IFilePropertyProvider
    {
        /// <summary>
        /// The value of the property prop that file has or inherits; null when none.
        /// </summary>
        object LookupInheritedFileProperty(IUrl file, string prop);
    }
}
