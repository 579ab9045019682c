namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// A project made from FrameMaker documents and books (also as MIF).
    /// </summary>
    public class FrameLingoProject
    {
        public const string TranslationCandidateExtensions = "fm;book;mif";
    }
}
