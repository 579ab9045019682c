using System;

namespace TELTATRO.SqlKit
{
    /// <summary>
    /// A database server refused or failed a request; InnerException is the provider's DbException.
    /// </summary>
    public class SqlKitException : Exception
    {
        public SqlKitException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
