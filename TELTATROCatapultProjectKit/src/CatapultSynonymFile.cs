namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A file of a Flare project, known by its extension.
    /// </summary>
    public static class CatapultSynonymFile
    {
        public const string Extension = "mcsyns";

        public const string ExtensionList = "mcsyns";
    }
}
