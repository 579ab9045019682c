namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A file of a Flare project, known by its extension.
    /// </summary>
    public static class CatapultPageLayoutFile
    {
        public const string Extension = "flpgl";

        public const string ExtensionList = "flpgl";
    }
}
