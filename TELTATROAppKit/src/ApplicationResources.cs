namespace TELTATRO.AppKit {
    /// <summary>
    /// Resources the whole program shares.
    /// </summary>
    public class ApplicationResources {
        static readonly ApplicationResources SharedResources = new ApplicationResources();

        readonly ExternalImageManager mExternalImageManager = new ExternalImageManager();

        ApplicationResources() {
        }

        public static ApplicationResources Shared { get { return SharedResources; } }

        public ExternalImageManager ExternalImageManager { get { return mExternalImageManager; } }
    }
}
