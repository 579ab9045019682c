namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A file of a Flare project, known by its extension.
    /// </summary>
    public static class CatapultIndexLinkFile
    {
        public const string Extension = "flixl";

        public const string ExtensionList = "flixl";
    }
}
