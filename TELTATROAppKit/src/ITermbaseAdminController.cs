using System.Collections.Generic;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Keeps the termbases of the program and the language pair that lookups use.
    /// </summary>
    public interface ITermbaseAdminController
    {
        string LeftLanguage { get; set; }

        string RightLanguage { get; set; }

        /// <summary>
        /// The number of termbases.
        /// </summary>
        int Count { get; }

        IEnumerable<ITermbase> Termbases { get; }
    }
}
