namespace TELTATRO.AppKit
{
    /// <summary>
    /// How much an application needs a component: None, or Demand (it does not start without it).
    /// </summary>
    public enum Dependency
    {
        None,
        Demand
    }
}
