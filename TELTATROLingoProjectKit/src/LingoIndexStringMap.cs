namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// The file in which a project keeps its index strings for translation.
    /// </summary>
    public static class LingoIndexStringMap
    {
        public const string Extension = "lindex";

        public const string ExtensionList = "lindex";
    }
}
