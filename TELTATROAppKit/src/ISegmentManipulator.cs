namespace TELTATRO.AppKit
{
    /// <summary>
    /// A grid of segments that can grow by blank rows at its end and lose the blank rows there.
    /// </summary>
    public interface ISegmentManipulator
    {
        /// <summary>
        /// Removes the rows at the end whose cells are all empty; returns how many.
        /// </summary>
        int RemoveBlankRows();

        /// <summary>
        /// Adds count empty rows at the end.
        /// </summary>
        void AddBlankRows(int count);
    }
}
