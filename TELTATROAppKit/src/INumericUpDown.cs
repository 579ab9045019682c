namespace TELTATRO.AppKit
{
    /// <summary>
    /// A number box whose range an update pass sets.
    /// </summary>
    public interface INumericUpDown
    {
        decimal Minimum { get; set; }

        decimal Maximum { get; set; }
    }
}
