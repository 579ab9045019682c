using TELTATRO.XmlTextApi;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A hit of a search: the phrase found, its length, where it is (NodeRange: a path whose first
    /// step names the grid or view, then the row, then the offset) and whether it may be replaced.
    /// </summary>
    public class FindSelection
    {
        public string Phrase { get; set; }

        public int Length { get; set; }

        public XmlNodeRange NodeRange { get; set; }

        public bool CanReplace { get; set; }

        public FindSelection Clone()
        {
            return (FindSelection)MemberwiseClone();
        }
    }
}
