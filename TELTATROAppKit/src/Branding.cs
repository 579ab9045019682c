namespace TELTATRO.AppKit
{
    /// <summary>
    /// The brand an application shows.
    /// </summary>
    public class Branding
    {
        public Brand Name { get; set; }
    }
}
