using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// The segment editor of the project's concept strings (its LingoConceptStringMap file), translated as XLIFF.
    /// </summary>
    public class LingoConceptEditor : LingoXliffEditor
    {
        public LingoConceptEditor(LingoProject project)
            : base(project)
        {
        }

        public override string TypeLabel
        {
            get { return "Concept Editor"; }
        }
    }
}
