using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using TELTATRO.CoreKit;

namespace TELTATRO.CheckForUpdatesKit
{
    /// <summary>
    /// Looks for a newer version of the program. The list of versions is read from the address the
    /// setting TELTATRO.CheckForUpdatesKit.Url names (a web address or a file; no check without it):
    /// &lt;Updates&gt;&lt;Update Product="Lingo" Version="7.1" ReleaseDate="2013-06-01" Url="..."/&gt;&lt;/Updates&gt;.
    /// The newest update of the product released after GlobalVariables.ApplicationReleaseDate is
    /// offered once; the last one offered is kept under the product's settings.
    /// </summary>
    public class CheckForUpdatesController
    {
        public const string UrlSetting = "TELTATRO.CheckForUpdatesKit.Url";

        readonly string mProduct;
        readonly Registry mRegistry;

        public CheckForUpdatesController(string registryRoot)
        {
            mProduct = registryRoot;
            mRegistry = new Registry(registryRoot + "/CheckForUpdates");
        }

        /// <summary>
        /// Reads the list of versions and tells the user of a newer one not offered before. A list
        /// that can't be read is passed over: the program runs on without the check.
        /// </summary>
        public void Check()
        {
            string address = ConfigurationManager.AppSettings[UrlSetting];
            if (string.IsNullOrEmpty(address))
            {
                return;
            }
            XDocument updates;
            try
            {
                Uri uri;
                if (!Uri.TryCreate(address, UriKind.Absolute, out uri))
                {
                    uri = new Uri(Path.GetFullPath(address));
                }
                using (WebClient client = new WebClient())
                {
                    updates = XDocument.Parse(client.DownloadString(uri));
                }
            }
            catch (Exception e) when (e is WebException || e is XmlException)
            {
                System.Diagnostics.Trace.WriteLine("Update check at " + address + " failed: " + e.Message);
                return;
            }
            DateTime offered = ReadDate(mRegistry.GetString("LastOffered", null));
            DateTime since = offered > GlobalVariables.ApplicationReleaseDate ? offered : GlobalVariables.ApplicationReleaseDate;
            XElement newest = updates.Root.Elements("Update")
                .Where(u => (string)u.Attribute("Product") == mProduct && ReadDate((string)u.Attribute("ReleaseDate")) > since)
                .OrderByDescending(u => ReadDate((string)u.Attribute("ReleaseDate")))
                .FirstOrDefault();
            if (newest == null)
            {
                return;
            }
            mRegistry.Set("LastOffered", (string)newest.Attribute("ReleaseDate"));
            MessageBox.Show(string.Format("{0} {1} is available.{2}{2}You can get it at {3}", GlobalVariables.ProgramTitle ?? mProduct,
                (string)newest.Attribute("Version"), Environment.NewLine, (string)newest.Attribute("Url")),
                "Check for Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        static DateTime ReadDate(string text)
        {
            DateTime date;
            return DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }
    }
}
