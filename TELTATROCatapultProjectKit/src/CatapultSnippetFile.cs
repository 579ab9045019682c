namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A file of a Flare project, known by its extension.
    /// </summary>
    public static class CatapultSnippetFile
    {
        public const string Extension = "flsnp";

        public const string ExtensionList = "flsnp";
    }
}
