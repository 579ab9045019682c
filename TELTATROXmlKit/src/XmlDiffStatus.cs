namespace TELTATRO.XmlKit
{
    /// <summary>
    /// How a node differs from the document it was compared with (its TorbeTra:diff attribute).
    /// </summary>
    public enum XmlDiffStatus
    {
        None,
        Added,
        Deleted,
        Changed
    }
}
