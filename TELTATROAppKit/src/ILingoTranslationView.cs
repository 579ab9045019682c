namespace TELTATRO.AppKit
{
    /// <summary>
    /// A view showing translations.
    /// </summary>
    public interface ILingoTranslationView
    {
        bool ReadOnly { get; }
    }
}
