using System.Data.Common;
using TELTATRO.CoreKit;
using TELTATRO.SqlKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoServerAdminKit
{
  /// <summary>
  /// Performs the work of installing a Lingo translation memory database
  /// </summary>
  public class DatabaseInstaller : Controller, System.IDisposable
  {
    /// <summary>
    /// Handles reading or writing from or to database
    /// </summary>
    ServerRawSqlWrapper mServerWrapper;

    /// <summary>
    /// Get the connection URL for the database that was installed
    /// </summary>
    public IUrl ConnectionUrl { get; protected set; }

    /// <summary>
    /// Gets or sets the name of the server to the installed database
    /// </summary>
    public string ServerName
    {
      get { return mServerName; }
      set { mServerName = value; }
    }
    string mServerName;

    /// <summary>
    /// Gets or sets whether the database specified should be a user instance 
    /// of SQL Server
    /// </summary>
    public bool UserInstance
    {
      get { return mUserInstance; }
      set { mUserInstance = value; }
    }
    bool mUserInstance;

    /// <summary>
    /// Gets or sets the name of the database to be installed
    /// </summary>
    public string DatabaseName
    {
      get { return mDatabaseName; }
      set { mDatabaseName = value; }
    }
    string mDatabaseName;

    /// <summary>
    /// Gets or sets the location of the database to be installed
    /// </summary>
    public IUrl DatabaseLocation
    {
      get { return mDatabaseLocation; }
      set { mDatabaseLocation = value; }
    }
    IUrl mDatabaseLocation;

    /// <summary>
    /// Gets or sets the username to be used to connect to the database
    /// </summary>
    public string Username
    {
      get { return mUsername; }
      set { mUsername = value; }
    }
    string mUsername;

    /// <summary>
    /// Gets or sets the password to be used to connect to the database
    /// </summary>
    public string Password
    {
      get { return mPassword; }
      set { mPassword = value; }
    }
    string mPassword;

    /// <summary>
    /// Gets or sets whether trusted authentication should be used
    /// </summary>
    public bool TrustedAuthentication
    {
      get { return mTrustedAuthentication; }
      set { mTrustedAuthentication = value; }
    }
    private bool mTrustedAuthentication;

    public DatabaseInstaller()
    {

    }

    /// <summary>
    /// Dispose resources allocated for installer
    /// </summary>
    /// <param name="disposing">Whether to dispose managed resources</param>
    private void Dispose(bool disposing)
    {
      if (mDisposed)
        return;

      mDisposed = true;
      if (disposing)
        Clear();
    }

    #region IDisposable Members

    /// <summary>
    /// Dispose resources allocated for installer
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Deallocate resources allocated for the installer
    /// </summary>
    protected virtual void Clear()
    {
      if (mServerWrapper != null)
      {
        mServerWrapper.Dispose();
        mServerWrapper = null;
      }
    }

    #endregion

    private bool mDisposed;

    #region Database Installation

    /// <summary>
    /// Installs the database
    /// </summary>
    public override object DoThreadedJob(object arg)
    {
      try
      {
        SetupDatabase();
      }
      catch (System.Exception exception)
      {
        ExecContext.Abort = true;
        ExecContext.LastException = exception;
        throw new ThreadUserAbortedException();
      }
      return true;
    }

    /// <summary>
    /// Sets up the database to be used for translation memory by 
    /// establishing connections and running SQL queries
    /// </summary>
    public void SetupDatabase()
    {
      // The wrapper is kept in a field so Clear can dispose it; calling SetupDatabase twice
      // replaces it without disposing the earlier one.
      mServerWrapper = new ServerRawSqlWrapper(ServerName);
      mServerWrapper.IntegratedSecurity = TrustedAuthentication;
      // Backslashes in an instance name become slashes, so "HOST\SQLEXPRESS" with database "TM"
      // gives "lingo:HOST/SQLEXPRESS/TM".
      ConnectionUrl = new Url(string.Format("lingo:{0}/{1}",
        ServerName.Replace(@"\", "/"), DatabaseName));
      if (!TrustedAuthentication)
      {
        mServerWrapper.Username = Username;
        mServerWrapper.Password = Password;
        // With SQL authentication the credentials travel in the URL, so anything that stores this
        // URL stores the password too.
        ConnectionUrl.SetArgument("user", Username);
        ConnectionUrl.SetArgument("password", Password);
      }
      mServerWrapper.Connect();
      // An existing database is reused rather than recreated, so the steps below must tolerate
      // tables and rows that are already present.
      bool reused = mServerWrapper.CheckDatabaseExists(DatabaseName);
      if (!reused)
        CreateDatabase();

      CreateTranslationMemoryTables(reused);

      // A second connection bound to the new database is opened here; the server wrapper above is
      // not tied to one database.
      DatabaseWrapper dw;
      if (TrustedAuthentication)
        dw = new DatabaseWrapper(ServerName, DatabaseName);
      else
        dw = new DatabaseWrapper(ServerName, DatabaseName, Username, Password);
      using (dw)
      {
        dw.ConnectIfNeeded();
        AddDefaultData(dw);
        AddFunctions(dw);
      }

      // Detaching comes last, after every write through the database connection has finished.
      if (UserInstance)
        mServerWrapper.DetachDatabase(DatabaseName);
    }
    
    private void CreateDatabase()
    {
      mServerWrapper.CreateDatabase(DatabaseName, null);
    }

    /// <summary>
    /// executes the CreateLingoTables.sql script on the server
    /// </summary>
    private void CreateTranslationMemoryTables(bool reused)
    {
      IUrl TMTablesUrl = new Url("resources:SqlScripts/CreateLingoTables.sql");
      // A failure of the table script is swallowed only in a reused database, whose tables may
      // already exist; in a new one it ends the setup.
      try
      {
        mServerWrapper.ExecuteSqlNonQuery(TMTablesUrl, DatabaseName);
      }
      catch (System.Exception) when (reused) { }
    }

    /// <summary>
    /// Adds some default data including languages and the database schema
    /// version to the translation memory database
    /// </summary>
    /// <param name="dw">Database to which default data will be written</param>
    private void AddDefaultData(DatabaseWrapper dw)
    {
      // Languages go in before the schema version; if a language insert fails with a DbException,
      // the schema version step is skipped as well.
      try
      {
        AddLanguages(dw);
        AddSchemaVersion(dw, GlobalVariables.TranslationMemoryVersion);
      }
      catch (System.Data.Common.DbException)
      {
        // ignore; because the tables have been previously setup, but 
        // the information being set is already there
      }
    }

    void AddSchemaVersion(DatabaseWrapper dw, int versionNumber)
    {
      string q = "INSERT INTO [Admin] ([SchemaVersion]) VALUES (@version)";

      dw.ConnectIfNeeded();
      // The schema version row is inserted in a transaction of its own, separate from the
      // languages.
      dw.BeginTransaction();
      using (DbCommand ic = dw.CreateCommand(q))
      {
        dw.AddWithValue(ic, "version", versionNumber);
        ic.ExecuteNonQuery();
      }
      dw.CommitTransaction();
    }

    void AddLanguages(DatabaseWrapper dw)
    {
      string q = "INSERT INTO [Languages] ([Code], [EnglishName], [NativeName])" +
        " VALUES (@code, @english, @native)";

      dw.ConnectIfNeeded();
      dw.BeginTransaction();
      // All languages are inserted in one transaction, and the "none" entry is excluded. A
      // duplicate code ends the whole insert via a SqlException caught in AddDefaultData.
      foreach (XmlLanguage lang in XmlLanguageManager.Shared)
        if (lang.Code != "none")
        {
          using(var ic = dw.CreateCommand(q))
          {
            dw.AddWithValue(ic, "code", lang.Code);
            dw.AddWithValue(ic, "english", lang.Language);
            // The native name gets the same value as the English name.
            dw.AddWithValue(ic, "native", lang.Language);
            ic.ExecuteNonQuery();
          }
        }
      dw.CommitTransaction();
    }

    void AddFunctions(IDatabaseWrapper dw)
    {    
    }
    #endregion //Database Installation
  }
}
