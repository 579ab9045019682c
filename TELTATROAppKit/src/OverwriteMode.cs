namespace TELTATRO.AppKit
{
    /// <summary>
    /// What an upload does with a segment pair whose source the translation memory already holds
    /// with another translation. An identical pair is never stored twice.
    /// </summary>
    public enum OverwriteMode
    {
        /// <summary>The stored translation is replaced.</summary>
        Always,
        /// <summary>The stored translation stays; the pair is reported as a conflict.</summary>
        Never,
        /// <summary>A batch has no one to ask: as Never, and the conflict is reported for the caller to decide.</summary>
        Prompt,
        /// <summary>Nothing is overwritten: the pair is stored as a further translation of the source.</summary>
        None,
        /// <summary>The stored translation stays; the pair is reported as a conflict.</summary>
        NoChange,
        /// <summary>The target segment being uploaded replaces the stored one.</summary>
        UploadTargetSegments,
        /// <summary>As None: each pair is stored and its upload status reported.</summary>
        Status
    }
}
