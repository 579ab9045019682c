namespace TELTATRO.AppKit
{
    /// <summary>
    /// The text of the segment being worked on and of its reference (the source).
    /// </summary>
    public interface ISelectedTextProvider
    {
        string WorkingSegmentText { get; set; }

        string ReferenceSegmentText { get; }

        bool ReadOnly { get; }
    }
}
