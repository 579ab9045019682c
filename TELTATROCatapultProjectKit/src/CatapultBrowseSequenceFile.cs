namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A file of a Flare project, known by its extension.
    /// </summary>
    public static class CatapultBrowseSequenceFile
    {
        public const string Extension = "flbrs";
    }
}
