using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.LinqKit
{
    /// <summary>
    /// A SQL Server Compact database file opened through LINQ to SQL. Subclasses make the data
    /// context for their schema and turn it into XML documents (Search) and back (Upload).
    /// With ShareDataContexts on, wrappers of the same file use one data context and connection.
    /// </summary>
    public abstract class LinqSqlServerCompactDatabaseWrapper : IDatabaseWrapper, IDisposable
    {
        static readonly Dictionary<string, SharedDataContext> smSharedContexts =
            new Dictionary<string, SharedDataContext>(StringComparer.OrdinalIgnoreCase);

        string mName;

        protected LinqSqlServerCompactDatabaseWrapper(IUrl file)
        {
            SourceUrl = file;
        }

        /// <summary>
        /// The extensions of the files this wrapper opens, ';'-separated (SQL Server Compact's own).
        /// </summary>
        public static string ExtensionList
        {
            get { return "sdf"; }
        }

        public virtual string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public IUrl SourceUrl { get; private set; }

        public ExecContext ExecContext { get; set; }

        public bool ComputeFullCount { get; set; }

        public int LastFullCount { get; protected set; }

        /// <summary>
        /// Whether Connect joins the data context of another open wrapper of the same file (and
        /// offers its own to them). Turned off, Close also withdraws a shared context, so no
        /// wrapper connecting later picks it up.
        /// </summary>
        public bool ShareDataContexts { get; set; }

        /// <summary>The connection handed to CreateDataContext; null until connected.</summary>
        public DbConnection Connection { get; private set; }

        /// <summary>The data context; null until connected.</summary>
        public SharedDataContext DataContext { get; private set; }

        public bool IsOpen
        {
            get { return DataContext != null; }
        }

        /// <summary>The running transaction of the data context, or null.</summary>
        public DbTransaction Transaction
        {
            get { return DataContext == null ? null : DataContext.Transaction; }
        }

        /// <summary>
        /// Makes the data context over Connection.
        /// </summary>
        public abstract SharedDataContext CreateDataContext();

        public abstract XmlDocument Search(string filter);

        public abstract int Upload(XmlDocument doc);

        /// <summary>
        /// Opens the file ("Data Source=path"), or joins the shared context of the file; does
        /// nothing when already open.
        /// </summary>
        public void Connect()
        {
            if (IsOpen)
                return;
            string path = SourceUrl.ToFileSystemPath();
            lock (smSharedContexts)
            {
                SharedDataContext shared;
                if (ShareDataContexts && smSharedContexts.TryGetValue(path, out shared))
                {
                    shared.UserCount++;
                    Connection = (DbConnection)shared.Connection;
                    DataContext = shared;
                    return;
                }
                var connection = new SqlCeConnection("Data Source=" + path);
                try
                {
                    connection.Open();
                    Connection = connection;
                    DataContext = CreateDataContext();
                }
                catch
                {
                    Connection = null;
                    connection.Dispose();
                    throw;
                }
                DataContext.UserCount = 1;
                if (ShareDataContexts)
                {
                    DataContext.SharedKey = path;
                    smSharedContexts[path] = DataContext;
                }
            }
        }

        /// <summary>
        /// Lets go of the data context; the context and its connection are disposed once no
        /// wrapper uses them. A running transaction is rolled back.
        /// </summary>
        public virtual void Close()
        {
            SharedDataContext context = DataContext;
            if (context == null)
                return;
            DataContext = null;
            Connection = null;
            lock (smSharedContexts)
            {
                bool withdraw = context.SharedKey != null && (!ShareDataContexts || context.UserCount == 1);
                if (withdraw && smSharedContexts.ContainsKey(context.SharedKey) && smSharedContexts[context.SharedKey] == context)
                    smSharedContexts.Remove(context.SharedKey);
                if (--context.UserCount > 0)
                    return;
            }
            if (context.Transaction != null)
            {
                context.Transaction.Rollback();
                context.Transaction = null;
            }
            IDbConnection connection = context.Connection;
            context.Dispose();
            connection.Dispose();
        }

        /// <summary>
        /// Starts a transaction that the data context's queries and SubmitChanges run in.
        /// </summary>
        public virtual DbTransaction BeginTransaction()
        {
            Connect();
            if (Connection.State != ConnectionState.Open)
                Connection.Open();
            DataContext.Transaction = Connection.BeginTransaction();
            return DataContext.Transaction;
        }

        public void CommitTransaction()
        {
            DbTransaction transaction = Transaction;
            if (transaction == null)
                return;
            try
            {
                transaction.Commit();
            }
            finally
            {
                DataContext.Transaction = null;
                transaction.Dispose();
            }
        }

        /// <summary>
        /// Rolls the transaction back and starts over with a fresh data context, since the old one
        /// still holds the changes that were undone.
        /// </summary>
        public void RollBackTransaction()
        {
            DbTransaction transaction = Transaction;
            if (transaction == null)
                return;
            try
            {
                transaction.Rollback();
            }
            finally
            {
                DataContext.Transaction = null;
                transaction.Dispose();
                bool share = ShareDataContexts;
                ShareDataContexts = false;
                Close();
                ShareDataContexts = share;
                Connect();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
