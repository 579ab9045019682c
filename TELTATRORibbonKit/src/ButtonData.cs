namespace TELTATRO.RibbonKit
{
    /// <summary>
    /// A ribbon button.
    /// </summary>
    public class ButtonData : ControlData
    {
    }
}
