namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// A project made from DITA topics and maps.
    /// </summary>
    public class DitaLingoProject
    {
        public const string TranslationCandidateExtensions = "dita;ditamap;xml";
    }
}
