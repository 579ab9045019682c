namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A topic of a Flare project: an XHTML file.
    /// </summary>
    public class CatapultTopicFile
    {
        public const string HtmlExtensionList = "htm;html;xhtml";

        public const string ExtensionList = HtmlExtensionList;
    }
}
