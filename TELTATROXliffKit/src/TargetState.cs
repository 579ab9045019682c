namespace TELTATRO.XliffKit
{
    /// <summary>
    /// The state of a target; written as XLIFF 1.2 target/@state ("new", "translated",
    /// "needs-adaptation", "needs-translation", "final", "needs-review-adaptation",
    /// "signed-off", and "x-exact" for an exact match).
    /// </summary>
    public enum TargetState
    {
        InitialTranslation,
        Translated,
        NeedsAdaptation,
        NeedsTranslation,
        Final,
        NeedsReviewAdaptation,
        SignedOff,
        Exact
    }
}
