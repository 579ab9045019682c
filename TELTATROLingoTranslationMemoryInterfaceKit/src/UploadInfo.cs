/*
 * Records the outcome of uploading one segment pair: a status and the segment as the translation
 * memory now holds it.
 */
using TELTATRO.AppKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// What became of one uploaded segment pair.
    /// </summary>
    public class UploadInfo : IUploadInfo
    {
        public UploadInfo(UploadStatus status, ITokenizedString translationMemorySegment)
        {
            Status = status;
            TranslationMemorySegment = translationMemorySegment;
        }

        /// <summary>
        /// Both properties are set only by the constructor.
        /// </summary>
        public UploadStatus Status { get; private set; }

        public ITokenizedString TranslationMemorySegment { get; private set; }
    }
}
