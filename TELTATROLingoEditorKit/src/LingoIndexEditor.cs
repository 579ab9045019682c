using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// The segment editor of the project's index strings (its LingoIndexStringMap file), translated as XLIFF.
    /// </summary>
    public class LingoIndexEditor : LingoXliffEditor
    {
        public LingoIndexEditor(LingoProject project)
            : base(project)
        {
        }

        public override string TypeLabel
        {
            get { return "Index Editor"; }
        }
    }
}
