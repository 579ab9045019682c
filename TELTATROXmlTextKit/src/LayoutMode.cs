// Stands in for the box renderer's layout modes (TELTATRO.XmlTextKit).
namespace TELTATRO.XmlTextKit
{
    public enum LayoutMode
    {
        Normal
    }
}
