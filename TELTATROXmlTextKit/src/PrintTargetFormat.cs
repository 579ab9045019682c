// Stands in for the box renderer's print formats (TELTATRO.XmlTextKit).
namespace TELTATRO.XmlTextKit
{
    public enum PrintTargetFormat
    {
        Default
    }
}
