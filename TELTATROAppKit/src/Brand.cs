namespace TELTATRO.AppKit
{
    /// <summary>
    /// The product an application is branded as.
    /// </summary>
    public enum Brand
    {
        LingoV7
    }
}
