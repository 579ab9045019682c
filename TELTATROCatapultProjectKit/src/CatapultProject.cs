namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A Flare project.
    /// </summary>
    public class CatapultProject
    {
        /// <summary>The Flare project file.</summary>
        public const string FlareExtensionList = "flprj";

        /// <summary>Flare project files and zipped Flare projects.</summary>
        public const string AllExtensionList = FlareExtensionList + ";flprjzip";
    }
}
