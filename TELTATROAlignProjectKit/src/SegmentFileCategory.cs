/*
 * Marks a segment file as source, target or not set.
 */
namespace TELTATRO.AlignProjectKit
{
    public enum SegmentFileCategory
    {
        NotSet = 0,
        Source = 1,
        Target = 2,
    }
}
