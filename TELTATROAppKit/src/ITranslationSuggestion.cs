namespace TELTATRO.AppKit
{
    /// <summary>
    /// A source segment with a translation: a translation memory's suggestion, ranked 0-100
    /// (100 an exact match), or a pair to upload, where callers put their row index in Rank.
    /// Equal when source, target and rank are equal.
    /// </summary>
    public interface ITranslationSuggestion
    {
        ITokenizedString SourceSegment { get; }

        ITokenizedString TargetSegment { get; }

        int Rank { get; }
    }
}
