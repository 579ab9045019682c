using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// A translation memory, made from its connection URL by Create. Keeps the thresholds the
    /// program sets (suggestions from rank 55, auto-fill at 100 by default).
    /// </summary>
    public abstract class TranslationMemoryController : ITranslationMemoryController
    {
        protected TranslationMemoryController()
        {
            SuggestionThreshold = 55;
            AcceptFuzzyThreshold = 100;
            AcceptSegments = true;
        }

        /// <summary>
        /// The memory a "lingo:HOST/INSTANCE/DB[?user=..&amp;password=..]" URL names (not connected
        /// yet); null for a URL of another kind.
        /// </summary>
        public static TranslationMemoryController Create(IUrl connectionUrl)
        {
            if (!connectionUrl.IsTranslationMemoryUrl())
                return null;
            return new LingoTranslationMemoryController(connectionUrl);
        }

        /// <summary>
        /// A memory of provider "lingo" whose connection RunConnectionDialog asks for; null for
        /// another provider.
        /// </summary>
        public static TranslationMemoryController Create(string providerName)
        {
            if (!string.Equals(providerName, ConnectionUrlExtensions.Scheme, StringComparison.OrdinalIgnoreCase))
                return null;
            return new LingoTranslationMemoryController();
        }

        /// <summary>
        /// The connection as users see it, "DB on HOST\INSTANCE" with the login if any, never the password.
        /// </summary>
        public static string DisplayString(IUrl connectionUrl)
        {
            if (connectionUrl == null)
                return "(none)";
            if (!connectionUrl.IsTranslationMemoryUrl())
                return connectionUrl.ToUIString();
            string text = string.Format(@"{0} on {1}", connectionUrl.GetDatabaseName(), connectionUrl.GetServerName());
            string username = connectionUrl.GetUsername();
            return string.IsNullOrEmpty(username) ? text : string.Format("{0} (user {1})", text, username);
        }

        public int SuggestionThreshold { get; set; }

        public int AcceptFuzzyThreshold { get; set; }

        public bool AcceptSegments { get; set; }

        public IUrl ConnectionUrl { get; protected set; }

        public string ServerName { get { return ConnectionUrl == null ? null : ConnectionUrl.GetServerName(); } }

        public string DatabaseName { get { return ConnectionUrl == null ? null : ConnectionUrl.GetDatabaseName(); } }

        public string Username { get { return ConnectionUrl == null ? null : ConnectionUrl.GetUsername(); } }

        public string Password { get { return ConnectionUrl == null ? null : ConnectionUrl.GetPassword(); } }

        public Exception LastException { get; protected set; }

        public abstract IDatabaseWrapper DatabaseWrapper { get; }

        public abstract DialogResult RunConnectionDialog(Control owner);

        public abstract List<ITranslationSuggestion> FindSuggestions(string sourceLanguage, ITokenizedString segment, string targetLanguage);

        public abstract void Delete(IEnumerable<ITranslationSuggestion> translations);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract void Dispose(bool disposing);
    }
}
