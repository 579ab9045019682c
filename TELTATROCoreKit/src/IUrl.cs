using System;
namespace TELTATRO.CoreKit
{
    /// <summary>
    /// A location: a file path, "resources:X" (Resources/X beside TELTATRO.Kits.dll), "app:X"
    /// (X beside it) or "lingo:HOST/INSTANCE/DB?user=..&amp;password=.." (a translation memory).
    /// ToString gives the full text, arguments included.
    /// </summary>
    public interface IUrl
    {
        /// <summary>Editor kind to open this location with; null lets the extension decide.</summary>
        string OpenAs { get; set; }

        /// <summary>The location with ".extension" added to its name.</summary>
        IUrl AddExtension(string extension);

        /// <summary>The location with the last extension taken off its name.</summary>
        IUrl RemoveExtension();

        /// <summary>The part after '#', unescaped; empty without one.</summary>
        string PlainFragment { get; }

        /// <summary>When the file was last written; null when it doesn't exist.</summary>
        DateTime? TryGetLastWriteTime();

        /// <summary>Any object a caller attaches to the location.</summary>
        object Tag { get; set; }

        /// <summary>Last part of the path, extension included.</summary>
        string Name { get; }

        string NameWithoutExtension { get; }

        /// <summary>Extension without the dot; empty when there is none.</summary>
        string Extension { get; }

        /// <summary>Sets a query argument; a null value removes it.</summary>
        void SetArgument(string name, string value);

        /// <summary>A query argument, or null when absent.</summary>
        string GetArgument(string name);

        /// <summary>True when both locations are equal ignoring case and query arguments.</summary>
        bool EqualsPlainNoCase(IUrl other);

        bool DoesFileExist();

        /// <summary>True for a zip archive.</summary>
        bool IsFileArchive { get; }

        /// <summary>A copy as a Url, arguments, OpenAs and Tag included.</summary>
        Url ToUrl();

        IUrl AddFolder(string name);

        /// <summary>True when the name matches one of the ';'-separated wildcard patterns.</summary>
        bool DoesFileNameMatchWildCardPatterns(string patterns);

        /// <summary>Adds a file name; characters not allowed in file names become '_'.</summary>
        IUrl AddFileEscaped(string name);

        /// <summary>Replaces the extension (given with or without the dot).</summary>
        IUrl ToExtension(string extension);

        /// <summary>The folder holding this location.</summary>
        IUrl ToFolder();

        /// <summary>True when other is this location or lies below it.</summary>
        bool IsPrefixOf(IUrl other);

        /// <summary>Text to show to users (never carries query arguments).</summary>
        string ToUIString();

        /// <summary>True when the extension is in a ';'-separated list ("litdb;xml" or "*.litdb;*.xml").</summary>
        bool HasExtensionIn(string extensionList);

        /// <summary>The file this location names; throws for locations that name no file.</summary>
        string ToFileSystemPath();
    }
}
