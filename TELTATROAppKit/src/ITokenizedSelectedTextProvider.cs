namespace TELTATRO.AppKit
{
    /// <summary>
    /// The tokenized string of the segment being worked on and of its reference (the source).
    /// </summary>
    public interface ITokenizedSelectedTextProvider
    {
        ITokenizedString WorkingTokenizedString { get; set; }

        ITokenizedString ReferenceTokenizedString { get; }
    }
}
