namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// The file in which a project keeps its concept strings for translation.
    /// </summary>
    public static class LingoConceptStringMap
    {
        public const string Extension = "lconcept";

        public const string ExtensionList = "lconcept";
    }
}
