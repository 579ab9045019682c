namespace TELTATRO.CoreKit
{
    /// <summary>
    /// A unit of length.
    /// </summary>
    public enum Unit
    {
        Centimeter
    }
}
