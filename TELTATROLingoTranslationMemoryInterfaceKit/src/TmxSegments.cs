using TELTATRO.AppKit;
using TELTATRO.TextUtilitiesKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// Segments in TMX form, the inner XML of a seg element: their tokenized form and their plain
    /// text (without inline codes), which look-ups compare.
    /// </summary>
    internal static class TmxSegments
    {
        public static ITokenizedString ToTokenizedString(string tmx)
        {
            return TokenizedString.CreateFromTagged(tmx);
        }

        public static string ToPlainText(string tmx)
        {
            return ToTokenizedString(tmx).DisplayString;
        }
    }
}
