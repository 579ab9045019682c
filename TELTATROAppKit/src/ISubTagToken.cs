namespace TELTATRO.AppKit
{
    /// <summary>
    /// One part of an inline tag (its opening, closing or standalone token); ID names the tag,
    /// so the opening and closing tokens of a pair share it.
    /// </summary>
    public interface ISubTagToken
    {
        int ID { get; }
    }
}
