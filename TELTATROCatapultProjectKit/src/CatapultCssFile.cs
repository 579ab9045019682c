namespace TELTATRO.CatapultProjectKit {
    /// <summary>
    /// A style sheet of a Flare project.
    /// </summary>
    public class CatapultCssFile {
        public const string ExtensionList = "css";
    }
}
