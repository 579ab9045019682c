namespace TELTATRO.AppKit
{
    /// <summary>
    /// Something the find and replace pane searches: Find selects the next hit of the context's
    /// phrase and returns it (null when there is none left), Replace replaces the hit selected,
    /// ReplaceAll every hit and returns how many.
    /// </summary>
    public interface IFindAndReplaceable
    {
        FindSelection Find(FindAndReplaceContext fc);

        void Replace(FindAndReplaceContext fc);

        int ReplaceAll(FindAndReplaceContext fc);

        bool SupportsReplace { get; }
    }
}
