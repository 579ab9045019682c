using System.Collections.Generic;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoProjectUserInterfaceKit
{
    /// <summary>
    /// The translation page of a file's properties: the translation statuses a file can be given,
    /// code and label.
    /// </summary>
    public class TranslationPropertiesDialogPage
    {
        static readonly Dictionary<string, string> smTranslationProperties = new Dictionary<string, string>
        {
            { FileTranslationStatus.Untranslated.Code, "Untranslated" },
            { FileTranslationStatus.InProgress.Code, "In Progress" },
            { "translated", "Translated" },
            { "reviewed", "Reviewed" },
        };

        public static IDictionary<string, string> TranslationProperties
        {
            get { return smTranslationProperties; }
        }
    }
}
