using TELTATRO.AppKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// What became of one uploaded segment pair.
    /// </summary>
    public interface IUploadInfo
    {
        UploadStatus Status { get; }

        /// <summary>
        /// The translation the memory held before (Replaced) or keeps instead (Conflict); null otherwise.
        /// </summary>
        ITokenizedString TranslationMemorySegment { get; }
    }
}
