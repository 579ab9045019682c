// A plain stand-in for Aspose.Words, a library that needs a paid licence, on a computer without
// it: no licence can be set, so nothing can be converted.
using System;

namespace Aspose.Words
{
    /// <summary>
    /// The licence of Aspose.Words, which is not installed here.
    /// </summary>
    public class License
    {
        /// <summary>Loads the licence file of that name.</summary>
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException("Aspose.Words is not installed; licence " + licenseName + " can't be set.");
        }
    }
}
