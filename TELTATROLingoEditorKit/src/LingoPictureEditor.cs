using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// The segment editor of the strings of a picture, kept in the picture's property file, translated as XLIFF.
    /// </summary>
    public class LingoPictureEditor : LingoXliffEditor
    {
        public LingoPictureEditor(LingoProject project)
            : base(project)
        {
        }

        public override string TypeLabel
        {
            get { return "Picture Editor"; }
        }
    }
}
