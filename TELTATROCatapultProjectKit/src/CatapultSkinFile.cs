namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A file of a Flare project, known by its extension.
    /// </summary>
    public static class CatapultSkinFile
    {
        public const string Extension = "flskn";

        public const string ExtensionList = "flskn";
    }
}
