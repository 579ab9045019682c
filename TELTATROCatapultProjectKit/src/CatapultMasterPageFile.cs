namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A file of a Flare project, known by its extension.
    /// </summary>
    public static class CatapultMasterPageFile
    {
        public const string Extension = "flmsp";

        public const string ExtensionList = "flmsp";
    }
}
