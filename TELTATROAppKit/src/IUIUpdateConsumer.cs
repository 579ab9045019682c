namespace TELTATRO.AppKit
{
    /// <summary>
    /// Something whose controls are brought up to date on idle.
    /// </summary>
    public interface IUIUpdateConsumer
    {
        void UpdateUI();
    }
}
