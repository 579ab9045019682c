using System;
using System.Xml;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// A database opened for an editor: searched into an XML document (TBX for termbases, TMX for
    /// translation memories) and updated from an edited one.
    /// </summary>
    public interface IDatabaseWrapper : IDisposable
    {
        /// <summary>Where log lines and the abort flag of the current job go.</summary>
        ExecContext ExecContext { get; set; }

        /// <summary>Whether Search also works out LastFullCount.</summary>
        bool ComputeFullCount { get; set; }

        /// <summary>The number of entries the last Search found.</summary>
        int LastFullCount { get; }

        /// <summary>The file or connection URL of the database.</summary>
        IUrl SourceUrl { get; }

        void Connect();

        /// <summary>The entries matching filter ('*' matches any text) as an XML document.</summary>
        XmlDocument Search(string filter);

        /// <summary>Writes the entries of a document made by Search and edited since; returns how many it holds.</summary>
        int Upload(XmlDocument doc);
    }
}
