namespace TELTATRO.RibbonKit
{
    /// <summary>
    /// A ribbon menu item.
    /// </summary>
    public class MenuItemData : ControlData
    {
    }
}
