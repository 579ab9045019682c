namespace TELTATRO.AppKit
{
    /// <summary>
    /// The state the find and replace pane shares with the editors: the last search, and the
    /// editor the pane searches (the one entered last).
    /// </summary>
    public static class FindAndReplacePaneViews
    {
        public static FindAndReplaceContext CurrentContext { get; set; }

        public static IFindAndReplaceable CurrentFindAndReplaceable { get; set; }
    }
}
