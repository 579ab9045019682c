/*
 * Represents a file's translation status by a code string. The three known codes have shared
 * instances, and any other code gets a new instance that still compares equal by code.
 */
namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// The translation status of a project file, known by its code ("untranslated",
    /// "in-progress", "sent-for-translation" or any other); equal when the codes are.
    /// </summary>
    public class FileTranslationStatus
    {
        public static readonly FileTranslationStatus Untranslated = new FileTranslationStatus("untranslated");
        public static readonly FileTranslationStatus InProgress = new FileTranslationStatus("in-progress");
        public static readonly FileTranslationStatus SentForTranslation = new FileTranslationStatus("sent-for-translation");

        FileTranslationStatus(string code)
        {
            Code = code;
        }

        public string Code { get; private set; }

        /// <summary>
        /// A known code returns its shared instance. Any other code, for example "reviewed", gives
        /// a new status whose Code is "reviewed" and which equals any other status with that code.
        /// </summary>
        public static FileTranslationStatus StatusWithCode(string code)
        {
            foreach (FileTranslationStatus status in new[] { Untranslated, InProgress, SentForTranslation })
                if (status.Code == code)
                    return status;
            return new FileTranslationStatus(code);
        }

        public override bool Equals(object obj)
        {
            FileTranslationStatus other = obj as FileTranslationStatus;
            // Equality and the hash both use only Code, so any two instances with the same code
            // act as the same dictionary key.
            return other != null && other.Code == Code;
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }

        public override string ToString()
        {
            return Code;
        }
    }
}
