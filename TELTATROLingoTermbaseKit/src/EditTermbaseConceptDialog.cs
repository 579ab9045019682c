namespace TELTATRO.LingoTermbaseKit
{
    /// <summary>
    /// Numbering of the termEntry elements made in the program ("neweid1", "neweid2" ...).
    /// </summary>
    public static class EditTermbaseConceptDialog
    {
        /// <summary>
        /// The number of the last new termEntry; raised before each use so ids stay unique.
        /// </summary>
        public static int NewConceptsAdded { get; set; }
    }
}
