using System.Collections.Generic;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// One concept of a termbase with its terms in every language.
    /// </summary>
    public interface ITermbaseEntry
    {
        IEnumerable<ITermbaseTerm> Terms { get; }
    }
}
