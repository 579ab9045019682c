/*
 * Handles the translation memory administration commands: choosing a provider, installing a new
 * database, upgrading a database to a copy with a version suffix, and TMX import and export.
 * OnCommand sends each command type to its handler, and each handler answers the enable/update
 * pass itself before running any dialog. The TranslationMemory setter is the shared point of
 * state: it pushes the three threshold settings into the assigned controller and writes its
 * connection string to the registry and the provider history. Installs run DatabaseInstaller under
 * a progress dialog, and an upgrade then copies data through a temporary TMX file.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.SqlKit;

namespace TELTATRO.LingoServerAdminKit
{
  public class LingoAdminController : ResponderController, ILingoAdminController
  {
    /// <summary>
    /// Backing field; assign through the TranslationMemory property so that the thresholds and the
    /// registry stay in step with it.
    /// </summary>
    ITranslationMemoryController mTranslationMemory;

    public ITranslationMemoryController TranslationMemory
    {
      get
      {
        return mTranslationMemory;
      }
      // Assigning the same instance returns at once, so the registry is not rewritten. A new
      // controller first receives the current thresholds, and then its URL is stored. Assigning
      // null stores "none".
      set
      {
        // don't update controller unless it has changed
        if (this.mTranslationMemory == value)
          return;

        mTranslationMemory = value;
        // update to new TM
        if (mTranslationMemory != null)
        {
          // Values set while no TM was attached are kept in the fields and reach the TM here.
          mTranslationMemory.SuggestionThreshold = this.SuggestionThreshold;
          mTranslationMemory.AcceptFuzzyThreshold = mAcceptFuzzyThreshold;
          mTranslationMemory.AcceptSegments = this.AcceptSegments;
          SetTranslationMemoryConnection(mTranslationMemory.ConnectionUrl);
        }
        // remove reference to old TM
        else
        {
          SetTranslationMemoryConnection(null);
        }
      }
    }

    public static string FolderExtension
    {
      get { return "lidbf"; }
    }

    public static string Extension
    {
      get { return "lidb"; }
    }

    public int SuggestionThreshold
    {
      get { return mSuggestionThreshold; }
      set
      {
        // The value is kept even when no TM is attached, and the setter above applies it later.
        mSuggestionThreshold = value;
        if (TranslationMemory != null)
          TranslationMemory.SuggestionThreshold = mSuggestionThreshold;
      }
    }
    int mSuggestionThreshold;

    public int AcceptFuzzyThreshold
    {
      get { return mAcceptFuzzyThreshold; }
      set
      {
        mAcceptFuzzyThreshold = value;
        if (TranslationMemory != null)
          TranslationMemory.AcceptFuzzyThreshold = mAcceptFuzzyThreshold;
      }
    }
    int mAcceptFuzzyThreshold;

    public bool AcceptSegments
    {
      get { return mAcceptSegments; }
      set
      {
        mAcceptSegments = value;
        if (TranslationMemory != null)
          TranslationMemory.AcceptSegments = mAcceptSegments;
      }
    }
    bool mAcceptSegments;

    #region constructors, VCR

    /// <summary>
    /// Defaults: suggestion threshold 55, fuzzy acceptance 100, segments accepted. Each TM assigned
    /// afterwards receives these values unless a caller changes them first.
    /// </summary>
    public LingoAdminController(IResponder control)
      :base(control)
    {
      this.mSuggestionThreshold = 55;
      this.mAcceptFuzzyThreshold = 100;
      this.mAcceptSegments = true;
    }

    public LingoAdminController() : this(null) { }

    #endregion

    /// <summary>
    /// Opens the provider dialog only when no TM is set yet. It returns false when the TM is still
    /// null afterwards.
    /// </summary>
    public bool SelectTranslationMemoryProvider()
    {
      if (TranslationMemory == null)
        TranslationMemory = CurrentProviderDialog.CreateController((Control)Responder, UA);
      return TranslationMemory != null;
    }

    #region Translation Memory Connection Management

    /// <summary>
    /// The stored provider list is read, extended with this connection string and written back
    /// whole.
    /// </summary>
    private void UpdateTranslationMemoryHistory(string connString)
    {
      var reg = Registry.SharedMadCap;
      var tmList = reg.GetProtectedStringList(GlobalVariables.TranslationMemoryProvidersKey);
      tmList.AddUnique(connString);
      reg.SetProtectedList(GlobalVariables.TranslationMemoryProvidersKey, tmList);
    }

    /// <summary>
    /// A null connection becomes the literal "none". That same string skips the history update, so
    /// clearing the TM never adds an entry to the provider history.
    /// </summary>
    private void SetTranslationMemoryConnection(IUrl connection)
    {
      object url = connection;
      if (connection == null)
        url = "none";
      var connStr = url.ToString();
      var reg = Registry.SharedMadCap;
      reg.SetProtected(GlobalVariables.TranslationMemoryConnectionKey, connStr);
      if (connStr != "none")
        UpdateTranslationMemoryHistory(connStr);
    }

    #endregion //Translation Memory Connection Management

    #region Installing Databases and such

    /// <summary>
    /// Calls SetupDatabase directly on a background thread under a progress dialog.
    /// RethrowExceptions is on and the dialog's own reporting is off, so setup errors arrive in the
    /// catch blocks here and are shown through UA. The result is false on any error or abort, and
    /// true only when setup finished.
    /// </summary>
    private bool RunInstaller(Control ctrl, DatabaseInstaller di)
    {
      try
      {
        using (var dialog = new ThreadProgressDialog())
        {
          dialog.AssureLocalizedStrings();
          dialog.EnableWhileBackgroundThreadRunningTimer = false;
          dialog.ReportBackgroundThreadExceptions = false;
          dialog.RethrowExceptions = true;
          dialog.BackgroundJob += (object sender, EventArgs args) =>
            {
              di.SetupDatabase();
            };
          dialog.Run(ctrl);
          if (dialog.Aborted || dialog.UserAborted)
            return false;
        }
      }
      catch (System.IO.IOException e)
      {
        // Both callers here leave DatabaseLocation null, so that is the value placed into this
        // message.
        UA.Format("Lingo was unable to create database files at the location you specified, {0}." +
          Environment.NewLine + Environment.NewLine + e.Message, di.DatabaseLocation);
        UA.ReportException();
        return false;
      }
      catch (Exception exception)
      {
        // An inner SqlKitException counts as a server-side refusal: the message then adds the
        // permission hint and uses the inner message. Any other error shows the outer message.
        var sqlException = exception.InnerException;
        if (exception.InnerException != null && sqlException is SqlKitException)
        {
          UA.Format("Lingo was unable to create a translation memory database " +
              "on the server you specified, {0}. Please check that the user has " +
              "permission to create a new database." +
              Environment.NewLine + Environment.NewLine + exception.InnerException.Message,
              di.ServerName);
        }
        else
        {
          UA.Format("Lingo was unable to create a translation memory database " +
              "on the server you specified, {0}." +
              Environment.NewLine + Environment.NewLine + exception.Message,
              di.ServerName);
        }
        UA.ReportException();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Unlike RunInstaller, this dialog reports background errors itself and does not rethrow them.
    /// The result is false only when the dialog reports Aborted. The one caller ignores the result.
    /// </summary>
    private bool TryDeleteDatabase(Control ctrl, IUrl connectionUrl)
    {
      DatabaseDeleter deleter = new DatabaseDeleter(connectionUrl);

      using (var dialog = new ThreadProgressDialog())
      {
        dialog.AssureLocalizedStrings();
        dialog.EnableWhileBackgroundThreadRunningTimer = false;
        dialog.ReportBackgroundThreadExceptions = true;
        dialog.RethrowExceptions = false;
        dialog.BackgroundJob += (object sender, EventArgs args) =>
        {
          deleter.DeleteDatabase();
        };
        dialog.Run(ctrl);
        if (dialog.Aborted)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Copies oldTM's data into newTM by exporting to a TMX file and importing that file. Each
    /// stage fails when its dialog does not return OK or reports an abort, and a failed export
    /// means the import never runs.
    /// </summary>
    private bool TransferData(Control ctrl, ITranslationMemoryController oldTM, ITranslationMemoryController newTM)
    {
      // The exchange file is a temporary file that sits between export and import; it is deleted
      // once the transfer has ended, however it ended.
      IUrl tmxFilename = Url.GenerateTemporary(TMXFile.Extension);
      try
      {
        var exportTMX = new TMXExportController(oldTM, tmxFilename);
        using (var dialog = new TMXThreadProgressDialog())
        {
          dialog.Controller = exportTMX;
          var result = dialog.Run(ctrl);
          if (result != DialogResult.OK)
            return false;
          if (dialog.Aborted || dialog.UserAborted)
            return false;
        }

        var importTMX = new TMXImportController(tmxFilename, newTM);
        using (var dialog = new TMXThreadProgressDialog())
        {
          dialog.Controller = importTMX;
          var result = dialog.Run(ctrl);
          if (result != DialogResult.OK)
            return false;
          if (dialog.Aborted || dialog.UserAborted)
            return false;
        }
        return true;
      }
      finally
      {
        File.Delete(tmxFilename.ToFileSystemPath());
      }
    }

    #endregion

    #region Launching Dialogs and Executing Commands

    /// <summary>
    /// In the update pass the command is always enabled. Otherwise the dialog starts from the
    /// current TM. Cancel marks the command aborted and keeps the current TM. Any other result
    /// hands the dialog's TM to the setter, which does nothing if it is the same instance.
    /// </summary>
    protected bool OnToolsPickProviderCommand(CommandContext cc)
    {
      if (cc.InUpdate)
      {
        cc.Enabled = true;
        return true;
      }
      using (var dialog = new CurrentProviderDialog())
      {
        dialog.TranslationMemory = TranslationMemory;
        var result = dialog.Run((Control)Responder);
        if (result == DialogResult.Cancel)
        {
          cc.Aborted = true;
          return true;
        }
        this.TranslationMemory = dialog.TranslationMemory;
      }
      return true;
    }

    /// <summary>
    /// Enabled only when the command carries a value, and that value is taken as the TM to upgrade.
    /// </summary>
    protected bool OnToolsUpdateDatabaseCommand(CommandContext cc)
    {
      if (cc.InUpdate)
      {
        cc.Enabled = cc.Value != null;
        return true;
      }
      var currentTM = cc.Value as ITranslationMemoryController;

      // determine new database name
      Regex nameChecker = new Regex(@"(?<base>.*?)_(?<oldVersion>V[\d]+)$");
      string newName = currentTM.DatabaseName;
      var match = nameChecker.Match(newName);
      if (match.Success && !String.IsNullOrEmpty(match.Groups["base"].Value))
      {
        newName = match.Groups["base"].Value;
        if (match.Groups["oldVersion"].Value.Equals(GlobalVariables.ProgramVersion))
          // This tm has already been updated. Something odd has happened
          throw new ApplicationException();
      }
      newName = String.Format("{0}_{1}", newName, GlobalVariables.ProgramVersion);

      // The new database goes on the same server as the current TM. An empty username switches to
      // trusted authentication and leaves Username and Password unset.
      using (var di = new DatabaseInstaller())
      {
        di.ExecContext = this.ExecContext;
        di.ServerName = currentTM.ServerName;
        di.DatabaseName = newName;
        di.DatabaseLocation = null;

        // setup authentication
        string username = currentTM.Username;
        string password = currentTM.Password;
        if (String.IsNullOrEmpty(username))
        {
          di.TrustedAuthentication = true;
        }
        else
        {
          di.Username = username;
          di.Password = password;
        }

        // Dialogs are parented to the command's sender when it is a Control, and otherwise to the
        // responder.
        Control ctrl;
        var sender = cc.Sender as Control;
        if (sender != null)
          ctrl = sender;
        else
          ctrl = Responder as Control;

        // After a failed install, whatever exists under the new name is dropped through
        // ConnectionUrl, which SetupDatabase builds right after creating its server wrapper.
        // Without trusted authentication that URL carries the user and password arguments, which
        // DatabaseDeleter reads.
        if (!this.RunInstaller(ctrl, di))
        {
          TryDeleteDatabase(ctrl, di.ConnectionUrl);
          cc.Aborted = true;
          return true; // doesn't matter
        }

        // If the transfer fails, the new database is left in place and only the command is marked
        // aborted.
        var newTM = TELTATRO.LingoTranslationMemoryInterfaceKit.TranslationMemoryController.Create(di.ConnectionUrl);
        if (!TransferData(ctrl, currentTM, newTM))
        {
          cc.Aborted = true;
          return true;
        }

        // Change to new TM; the replaced memory is disposed first, as the install does
        if (TranslationMemory != null)
          TranslationMemory.Dispose();
        // The setter stores the new URL as current and adds it to the history. The old URL is then
        // removed from the history list, so the upgraded database takes its place there.
        TranslationMemory = newTM;
        var tmlist = Registry.SharedMadCap.GetProtectedStringList(GlobalVariables.TranslationMemoryProvidersKey);
        tmlist.RemoveAll(currentTM.ConnectionUrl.ToString());
        Registry.SharedMadCap.SetProtectedList(GlobalVariables.TranslationMemoryProvidersKey, tmlist);
      }
      return true;
    }

    /// <summary>
    /// Probes for a local database server on a background thread, asks for the server, database and
    /// login, installs the database, and then makes it the current TM.
    /// </summary>
    protected bool OnToolsInstallDatabaseCommand(CommandContext cc)
    {
      if (cc.InUpdate)
      {
        cc.Enabled = true;
        return true;
      }

      // attempt to find local sql server instance
      bool isSqlAvailable = true;
      string localServerName = null;
      using (var findSqlDialog = new ThreadProgressDialog())
      {
        findSqlDialog.AssureLocalizedStrings();
        findSqlDialog.AbortBackgroundThreadOnCancel = true;
        findSqlDialog.EnableWhileBackgroundThreadRunningTimer = false;
        // The lambda captures isSqlAvailable and localServerName, which are read after Run
        // returns. When neither server kind is found, the name stays null.
        findSqlDialog.BackgroundJob += (object sender, EventArgs args) =>
          {
            // wait for us to find a database server
            if (!SqlHelpers.IsSqlServerExpressAvailable() && !SqlHelpers.IsSqlServerAvailable())
            {
              isSqlAvailable = false;
              return;
            }
            // determine the sql instance name to prepopulate
            localServerName = SqlHelpers.DetermineLocalServerName();
          };
        var result = findSqlDialog.Run(null);
        // A non-OK probe dialog ends the command without marking it aborted.
        if (result != DialogResult.OK)
          return true; // doesn't matter
      }
      // check connection not available
      if (!isSqlAvailable)
      {
        // No server was detected, so the user is prompted instead of being shown the new-database
        // dialog.
        UA.PromptForSQLServerExpressDownload();
        return true;
      }

      IUrl connectionUrl;
      using (var newDbDialog = new NewDatabaseDialog())
      {
        newDbDialog.Text = "New Lingo Translation Memory Database";
        // The dialog starts with the name "LingoServer" and the server name found by the probe,
        // which may be null.
        newDbDialog.DatabaseName = "LingoServer";
        newDbDialog.ServerName = localServerName;

        Control ctrl;
        var sender = cc.Sender as Control;
        if (sender != null)
          ctrl = sender;
        else
          ctrl = Responder as Control;

        var result = newDbDialog.Run(ctrl);
        if (result == DialogResult.Cancel)
        {
          cc.Aborted = true;
          return true;
        }

        string serverName = newDbDialog.ServerName;
        string dbName = newDbDialog.DatabaseName;

        using (var di = new DatabaseInstaller())
        {
          di.ExecContext = this.ExecContext;
          di.ServerName = serverName;
          di.DatabaseName = dbName;
          di.DatabaseLocation = null;
          di.TrustedAuthentication = newDbDialog.TrustedAuthentication;
          di.Username = newDbDialog.Username;
          di.Password = newDbDialog.Password;
          // RunInstaller has already shown the error. Unlike the upgrade path, no drop is
          // attempted here.
          if (!this.RunInstaller(ctrl, di))
          {
            cc.Aborted = true;
            return true;
          }
          connectionUrl = di.ConnectionUrl;
        }
      }

      // The key is written straight from the installer URL. The setter below writes the new TM's
      // URL again and also adds it to the history.
      Registry.SharedMadCap.SetProtected(
        GlobalVariables.TranslationMemoryConnectionKey, connectionUrl.ToString());

      // The old TM is disposed before the new one is assigned. The setter then sees a different
      // instance and does not return early.
      if (TranslationMemory != null)
        TranslationMemory.Dispose();
      if (connectionUrl != null)
      {
        TranslationMemory = TranslationMemoryController.Create(connectionUrl);
        UA.ConfirmOK(String.Format("Successfully created translation memory database: {0}",
            TranslationMemoryController.DisplayString(connectionUrl)));
      }
      else
      {
        TranslationMemory = null; // cancelled or other unexpected error
      }
      return true;
    }

    /// <summary>
    /// Enabled only for a LingoTranslationMemoryController. The dialog may import into a different
    /// TM, so the URLs are compared without regard to case, and the user is offered a switch.
    /// </summary>
    protected bool OnToolsImportTMXCommand(CommandContext cc)
    {
      if (cc.InUpdate)
      {
        cc.Enabled = TranslationMemory is LingoTranslationMemoryController;
        return true;
      }

      using (var dialog = new TMXImportDialog(TranslationMemory))
      {
        var result = dialog.Run(Editor);
        if (result == DialogResult.Cancel)
        {
          cc.Aborted = true;
          return true;
        }

        // Switch TM if importing into a different database
        if (!dialog.TranslationMemory.ConnectionUrl.EqualsPlainNoCase(this.TranslationMemory.ConnectionUrl))
        {
          UA.Format("You imported the TMX file into a different TM" + Environment.NewLine +
            TranslationMemoryController.DisplayString(dialog.TranslationMemory.ConnectionUrl) + Environment.NewLine +
            "than the one you are currently using, {0}." + Environment.NewLine +
            "Do you want to switch to the other one in order to use the imported data?",
            TranslationMemoryController.DisplayString(TranslationMemory.ConnectionUrl));
            if (UA.ConfirmYesNo())
            {
              TranslationMemory = dialog.TranslationMemory;
              // The setter has already stored this URL; the same string is written to the key
              // again here.
              Registry.SharedMadCap.SetProtected(
                GlobalVariables.TranslationMemoryConnectionKey,
                TranslationMemory.ConnectionUrl.ToString());
            }
          }
      }
      // reload any opened translation documents
      CommandRouter.TryInvoke(Responder, this, new FileReloadCommand(), TranslationMemory.ConnectionUrl);
      return true;
    }

    /// <summary>
    /// Enabled only for a LingoTranslationMemoryController. Cancel marks the command aborted;
    /// otherwise the export dialog has done the whole job.
    /// </summary>
    protected bool OnToolsExportTMXCommand(CommandContext cc)
    {
      if (cc.InUpdate)
      {
        cc.Enabled = TranslationMemory is LingoTranslationMemoryController;
        return true;
      }

      using (var dialog = new TMXExportDialog(TranslationMemory))
      {
        var result = dialog.Run(Editor);
        if (result == DialogResult.Cancel)
        {
          cc.Aborted = true;
          return true;
        }
        var tmxFile = dialog.TMXFile;
      }
      return true;
    }

    /// <summary>
    /// Sends the command to its handler by its runtime type. Every handler returns true, so false
    /// here only means that this controller does not handle the command.
    /// </summary>
    public bool OnCommand(CommandContext cc)
    {
      if (cc.Command is ToolsInstallDatabaseCommand)
        return OnToolsInstallDatabaseCommand(cc);
      if (cc.Command is ToolsUpdateDatabaseCommand)
        return OnToolsUpdateDatabaseCommand(cc);
      if (cc.Command is ToolsPickProviderCommand)
        return OnToolsPickProviderCommand(cc);
      if (cc.Command is ToolsExportTMXCommand)
        return OnToolsExportTMXCommand(cc);
      if (cc.Command is ToolsImportTMXCommand)
        return OnToolsImportTMXCommand(cc);
      return false;
    }

    #endregion //Launching Dialogs and Executing Commands
  }
}
