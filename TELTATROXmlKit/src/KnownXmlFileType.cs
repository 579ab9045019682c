namespace TELTATRO.XmlKit {
    /// <summary>
    /// What XmlDocumentWrapper.GetFileType finds a file to be.
    /// </summary>
    public enum KnownXmlFileType {
        /// <summary>No XML document Lingo can read.</summary>
        Other,
        /// <summary>A well-formed XML document, its text translatable.</summary>
        Xml
    }
}
