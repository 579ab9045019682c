using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A translation memory: suggests translations for source segments and stores segment pairs.
    /// Dispose closes its connections.
    /// </summary>
    public interface ITranslationMemoryController : IDisposable
    {
        /// <summary>The lowest rank (0-100) a suggestion needs to be offered.</summary>
        int SuggestionThreshold { get; set; }

        /// <summary>The lowest rank at which a suggestion fills an untranslated segment by itself.</summary>
        int AcceptFuzzyThreshold { get; set; }

        /// <summary>Whether suggestions reaching AcceptFuzzyThreshold fill segments at all.</summary>
        bool AcceptSegments { get; set; }

        /// <summary>"lingo:HOST/INSTANCE/DB[?user=..&amp;password=..]"; null before a connection is chosen.</summary>
        IUrl ConnectionUrl { get; }

        /// <summary>"HOST\INSTANCE".</summary>
        string ServerName { get; }

        string DatabaseName { get; }

        /// <summary>The SQL Server login; null or empty for Windows authentication.</summary>
        string Username { get; }

        string Password { get; }

        /// <summary>A wrapper of the database for an editor to search and save as TMX; null without a connection.</summary>
        IDatabaseWrapper DatabaseWrapper { get; }

        /// <summary>Why the last connection attempt of RunConnectionDialog failed.</summary>
        Exception LastException { get; }

        /// <summary>
        /// Asks the user where the memory is and connects to it: OK when connected, Cancel when the
        /// user gave up, Abort when the connection failed (see LastException).
        /// </summary>
        DialogResult RunConnectionDialog(Control owner);

        /// <summary>
        /// The stored translations into targetLanguage of sources like segment, best first, each
        /// ranked at least SuggestionThreshold.
        /// </summary>
        List<ITranslationSuggestion> FindSuggestions(string sourceLanguage, ITokenizedString segment, string targetLanguage);

        /// <summary>Removes the stored pairs with the source and target of each translation.</summary>
        void Delete(IEnumerable<ITranslationSuggestion> translations);
    }
}
