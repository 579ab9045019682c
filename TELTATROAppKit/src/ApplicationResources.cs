using System;
using System.Drawing;
using System.IO;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Resources the whole program shares.
    /// </summary>
    public class ApplicationResources
    {
        static readonly ApplicationResources smSharedResources = new ApplicationResources();

        readonly ExternalImageManager mExternalImageManager = new ExternalImageManager();

        ApplicationResources()
        {
        }

        public static ApplicationResources Shared { get { return smSharedResources; } }

        public ExternalImageManager ExternalImageManager { get { return mExternalImageManager; } }

        /// <summary>
        /// The icon embedded under name in the assembly of anchor; null when there is none.
        /// </summary>
        public Icon GetSharedIcon(Type anchor, string name)
        {
            using (Stream stream = anchor.Assembly.GetManifestResourceStream(name))
            {
                return stream == null ? null : new Icon(stream);
            }
        }
    }
}
