using TELTATRO.StartPageKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The start page editor, as the program fills it.
    /// </summary>
    public interface IStartPage
    {
        StartPageView StartPageView { get; }
    }
}
