namespace TELTATRO.XmlKit
{
    /// <summary>
    /// What an XML file holds, as XmlDocumentWrapper.GetFileType reads it off the root element.
    /// </summary>
    public enum KnownXmlFileType
    {
        Other,
        Xml,
        Undefined,
        XhtmlFile,
        HtmlFile,
        OfficeDocumentMHtml,
        OfficeDocumentXml
    }
}
