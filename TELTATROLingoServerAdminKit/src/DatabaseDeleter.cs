/*
 * Drops a database named by a connection URL, reading the server, database and login details from
 * that URL. DoThreadedJob wraps DeleteDatabase for background use: any failure is stored on the
 * execution context as an abort. DeleteDatabase can also be called directly.
 */
using System;
using TELTATRO.CoreKit;
using TELTATRO.SqlKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;

namespace TELTATRO.LingoServerAdminKit
{
  public class DatabaseDeleter : Controller
  {
    /// <summary>
    /// Gets the connection URL of the new database
    /// </summary>
    public IUrl ConnectionUrl { get; protected set; }

    public string ServerName
    {
      get { return ConnectionUrl.GetServerName(); }
    }

    public bool UserInstance { get; set; }

    public string DatabaseName
    {
      get { return ConnectionUrl.GetDatabaseName(); }
    }

    public string Username
    {
      get { return ConnectionUrl.GetUsername(); }
    }

    public string Password
    {
      get { return ConnectionUrl.GetPassword(); }
    }

    public bool TrustedAuthentication
    {
      // An empty or null username in the URL selects integrated security, and then no username or
      // password is passed to the server wrapper.
      get { return String.IsNullOrEmpty(Username); }
    }

    public DatabaseDeleter(IUrl connUrl)
    {
      ConnectionUrl = connUrl;
    }

    public override object DoThreadedJob(object arg)
    {
      try
      {
        this.DeleteDatabase();
      }
      catch (Exception exception)
      {
        ExecContext.Abort = true;
        ExecContext.LastException = exception;
        // The real error is kept in ExecContext.LastException; the exception thrown here only
        // signals that the job was aborted.
        throw new ThreadUserAbortedException();
      }
      return true;
    }

    public void DeleteDatabase()
    {
      // Server name and credentials must be read before ConnectionUrl is replaced below, because
      // the rebuilt URL no longer holds them.
      using (ServerRawSqlWrapper serverWrapper = new ServerRawSqlWrapper(ServerName))
      {
        serverWrapper.IntegratedSecurity = TrustedAuthentication;
        if (!TrustedAuthentication)
        {
          serverWrapper.Username = Username;
          serverWrapper.Password = Password;
        }
        // The URL is rebuilt with the server and database only, once the credentials are read from
        // it, so after deletion it no longer carries them.
        ConnectionUrl = new Url(String.Format("lingo:{0}/{1}",
          ServerName.Replace(@"\", "/"), DatabaseName));
        serverWrapper.Connect();
        serverWrapper.DropDatabaseIfExists(DatabaseName);
      }
    }
  }
}
