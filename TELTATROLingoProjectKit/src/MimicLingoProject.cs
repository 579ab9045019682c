namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// A project made from Mimic movies.
    /// </summary>
    public class MimicLingoProject
    {
        public const string TranslationCandidateExtensions = "mimic";
    }
}
