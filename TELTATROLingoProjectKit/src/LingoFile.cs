namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// A Lingo file that holds translations from one source language.
    /// </summary>
    public abstract class LingoFile
    {
        public abstract string SourceLanguage { get; }
    }
}
