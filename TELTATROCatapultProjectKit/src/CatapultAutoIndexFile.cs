namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A file of a Flare project, known by its extension.
    /// </summary>
    public static class CatapultAutoIndexFile
    {
        public const string Extension = "flaix";

        public const string ExtensionList = "flaix;blaix";
    }
}
