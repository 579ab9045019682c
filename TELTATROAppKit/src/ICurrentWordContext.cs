namespace TELTATRO.AppKit
{
    /// <summary>
    /// The word at the caret and its language, for spelling commands.
    /// </summary>
    public interface ICurrentWordContext
    {
        string CurrentWord { get; set; }

        string CurrentLanguage { get; }
    }
}
