/*
 * Tests translation memory databases: installing one, ranking suggestions, moving units through
 * TMX files, updating the schema and deleting a database. Admin runs the admin controller's
 * command handlers, first as an update that sets Enabled and then for real. NewTm creates a
 * uniquely named database with DatabaseInstaller and opens a controller on it, and Upload pushes
 * en-de pairs through BatchUploadController. The constructor makes the folder for the machine's
 * SQLEXPRESS instance before every test.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoServerAdminKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.SqlKit;
using TELTATRO.TextUtilitiesKit;
using Xunit;

namespace Lingo.Tests
{
    /// <summary>
    /// The administration jobs, run through LingoServerAdminKit's handlers (the commands that start them carry
    /// WPF images and can't be made under Mono, so a user's command stands in for them).
    /// </summary>
    class Admin : LingoAdminController
    {
        /// <summary>
        /// The first call passes true, so the handler only sets Enabled, and if that stays off the
        /// command is never run and false is returned. Otherwise the second call runs it, and
        /// success means the handler did not abort.
        /// </summary>
        bool Invoke(Func<CommandContext, bool> handler, object value = null)
        {
            var update = new CommandContext(new UserCommand(), null, value, true);
            handler(update);
            if (!update.Enabled)
                return false;
            var cc = new CommandContext(new UserCommand(), null, value, false);
            handler(cc);
            return !cc.Aborted;
        }

        public bool Install() { return Invoke(OnToolsInstallDatabaseCommand); }
        public bool UpdateSchema(ITranslationMemoryController tm) { return Invoke(OnToolsUpdateDatabaseCommand, tm); }
        public bool ImportTmx() { return Invoke(OnToolsImportTMXCommand); }
        public bool ExportTmx() { return Invoke(OnToolsExportTMXCommand); }
    }

    public class TranslationMemoryTests
    {
        /// <summary>
        /// The instance name is the machine name followed by SQLEXPRESS.
        /// </summary>
        static readonly string smServer = Environment.MachineName + @"\SQLEXPRESS";

        public TranslationMemoryTests()
        {
            AssureServer();
        }

        /// <summary>The machine's SQL smServer Express instance, as the stand-in keeps it.</summary>
        internal static void AssureServer()
        {
            // The folder path follows the server and instance name: data, then the machine name,
            // then SQLEXPRESS, under the base directory.
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", Environment.MachineName, "SQLEXPRESS"));
        }

        internal static string UniqueName(string stem)
        {
            // Eight hex digits of a GUID keep database names apart between runs, e.g. Install
            // followed by 1a2b3c4d.
            return stem + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        internal static LingoTranslationMemoryController NewTm(string name, string user = null, string server = null)
        {
            // With no user, trusted authentication is used and no password is given. With a user,
            // SQL authentication is used with a fixed password.
            using (var installer = new DatabaseInstaller { ServerName = server ?? smServer, DatabaseName = name, TrustedAuthentication = user == null, Username = user, Password = user == null ? null : "secret&1" })
            {
                installer.SetupDatabase();
                // The controller is created from the installer's connection URL before the
                // installer is disposed.
                return (LingoTranslationMemoryController)TranslationMemoryController.Create(installer.ConnectionUrl);
            }
        }

        internal static void Upload(ITranslationMemoryController tm, params string[] pairs)
        {
            var upload = new BatchUploadController("en", "de", tm, OverwriteMode.Always)
            {
                TranslationsToUpload = Enumerable.Range(0, pairs.Length / 2).Select(i =>
                    (ITranslationSuggestion)new TranslationSuggestion(new TokenizedString(pairs[2 * i]), new TokenizedString(pairs[2 * i + 1]), 100)).ToList()
            };
            upload.Upload();
        }

        static IEnumerable<ITranslationSuggestion> Suggest(ITranslationMemoryController tm, string source)
        {
            return tm.FindSuggestions("en", new TokenizedString(source), "de");
        }

        [Fact]
        public void InstallingATmCreatesTheDatabaseAndRemembersIt()
        {
            string name = UniqueName("Install");
            var admin = new Admin();
            int confirmations = 0;
            // NewDatabaseDialog gets the database name and OK. Any other form with message text
            // counts as a confirmation and is closed with OK.
            Ui.Answering(form =>
            {
                if (form is NewDatabaseDialog)
                {
                    Ui.Find<TextBox>(form, "mDatabase").Text = name;
                    Ui.Later(() => Ui.Click(form, "mOK"));
                }
                else if (Ui.MessageText(form) != null)
                {
                    confirmations++;
                    Ui.Press(form, "OK");
                }
            }, () => Assert.True(admin.Install()));

            var tm = Assert.IsType<LingoTranslationMemoryController>(admin.TranslationMemory);
            Assert.Equal(1, confirmations);
            Assert.Equal(name, tm.DatabaseName);
            // Opens the new database directly to check that the install added de-DE and stamped
            // the current schema version.
            using (var db = new DatabaseWrapper(smServer, name))
            {
                db.ConnectIfNeeded();
                using (DbCommand count = db.CreateCommand("SELECT COUNT(*) FROM [Languages] WHERE [Code] = 'de-DE'"))
                    Assert.Equal(1L, Convert.ToInt64(count.ExecuteScalar()));
                using (DbCommand version = db.CreateCommand("SELECT MAX([SchemaVersion]) FROM [Admin]"))
                    Assert.Equal(GlobalVariables.TranslationMemoryVersion, Convert.ToInt32(version.ExecuteScalar()));
            }

            // The install stores the connection as the current one and adds it to the providers
            // list in the shared registry. A fresh Admin picks it up from there.
            string url = tm.ConnectionUrl.ToString();
            Assert.Equal(url, Registry.SharedMadCap.GetProtectedString(GlobalVariables.TranslationMemoryConnectionKey, null));
            Assert.Contains(url, Registry.SharedMadCap.GetProtectedStringList(GlobalVariables.TranslationMemoryProvidersKey));
            var next = new Admin();
            Assert.True(next.SelectTranslationMemoryProvider());
            Assert.True(next.TranslationMemory.ConnectionUrl.EqualsPlainNoCase(tm.ConnectionUrl));
        }

        [Fact]
        public void SuggestionsAreRankedAgainstTheThresholds()
        {
            ITranslationMemoryController tm = NewTm(UniqueName("Lookup"));
            // Suggestions ranked below 60 are dropped, so a fuzzy match must rank between 60 and
            // 99.
            tm.SuggestionThreshold = 60;
            Upload(tm, "The printer is out of paper.", "Der Drucker hat kein Papier mehr.",
                       "Close the window.", "Schließen Sie das Fenster.");

            Assert.Equal(100, Suggest(tm, "The printer is out of paper.").Single().Rank);
            ITranslationSuggestion fuzzy = Suggest(tm, "The printer is out of ink.").Single();
            Assert.InRange(fuzzy.Rank, 60, 99);
            Assert.Equal("Der Drucker hat kein Papier mehr.", fuzzy.TargetSegment.DisplayString);
            // An unrelated sentence gives nothing, and neither does a target language that was
            // never uploaded.
            Assert.Empty(Suggest(tm, "Open the door, please."));
            Assert.Empty(tm.FindSuggestions("en", new TokenizedString("Close the window."), "fr"));
        }

        static void AnswerTmxDialog(Form form, string file)
        {
            // Both TMX dialogs have the same mFile box and mOK button, so one answer serves both.
            if (form is TMXImportDialog || form is TMXExportDialog)
            {
                Ui.Find<TextBox>(form, "mFile").Text = file;
                Ui.Later(() => Ui.Click(form, "mOK"));
            }
        }

        [Fact]
        public void ATmExportedToTmxImportsIntoAnotherWithTheSameUnits()
        {
            string file = Path.Combine(Path.GetTempPath(), UniqueName("units") + ".tmx");
            var source = NewTm(UniqueName("Source"));
            // The inline markup in the second unit has to survive export and import to match again
            // at rank 100.
            Upload(source, "Save the file.", "Speichern Sie die Datei.", "Print <b>now</b>.", "Jetzt drucken.");
            var target = NewTm(UniqueName("Target"));

            var admin = new Admin { TranslationMemory = source };
            Ui.Answering(form => AnswerTmxDialog(form, file), () => Assert.True(admin.ExportTmx()));
            admin.TranslationMemory = target;
            Ui.Answering(form => AnswerTmxDialog(form, file), () => Assert.True(admin.ImportTmx()));

            Assert.Equal("Speichern Sie die Datei.", Suggest(target, "Save the file.").Single().TargetSegment.DisplayString);
            Assert.Equal(100, Suggest(target, "Print <b>now</b>.").Single().Rank);
            // Only the en>de language pair arrives in the target.
            Assert.Equal(new[] { "en>de" }, target.GetLanguagePairs().Select(p => p.SourceLanguage.Code + ">" + p.TargetLanguage.Code));
        }

        [Fact]
        public void UpdatingTheSchemaCopiesTheTmIntoANewDatabase()
        {
            string name = UniqueName("Legacy");
            var old = NewTm(name);
            Upload(old, "Good morning.", "Guten Morgen.");
            var admin = new Admin { TranslationMemory = old };

            // Any form that appears is left untouched.
            Ui.Answering(form => { }, () => Assert.True(admin.UpdateSchema(old)));

            ITranslationMemoryController updated = admin.TranslationMemory;
            // The update creates a new database named after the old one plus "_" and the program
            // version, and drops the old URL from the providers list.
            Assert.Equal(name + "_" + GlobalVariables.ProgramVersion, updated.DatabaseName);
            Assert.Equal("Guten Morgen.", Suggest(updated, "Good morning.").Single().TargetSegment.DisplayString);
            Assert.DoesNotContain(old.ConnectionUrl.ToString(), Registry.SharedMadCap.GetProtectedStringList(GlobalVariables.TranslationMemoryProvidersKey));
        }

        [Fact]
        public void AnUpdateOfTheSchemaThatCannotReachTheServerEndsTheCommand()
        {
            // A fresh instance folder lets NewTm create the database, and deleting the folder
            // afterwards leaves the server unreachable when the update runs.
            string instance = UniqueName("GONE");
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", Environment.MachineName, instance);
            Directory.CreateDirectory(folder);
            var old = NewTm(UniqueName("Legacy"), server: Environment.MachineName + "\\" + instance);
            Directory.Delete(folder, true);
            var admin = new Admin { TranslationMemory = old };

            bool updated = true;
            // The failed update shows two messages, ends with false, and the admin keeps the old
            // translation memory.
            List<string> messages = Ui.Messages(null, () => updated = admin.UpdateSchema(old));

            Assert.False(updated);
            Assert.Equal(2, messages.Count);
            Assert.Same(old, admin.TranslationMemory);
        }

        [Fact]
        public void TheDeleterDropsADatabaseWithASqlLogin()
        {
            string name = UniqueName("Doomed");
            // The database is created with the SQL login translator, which the connection URL
            // carries to the deleter.
            var tm = NewTm(name, "translator");
            Assert.Equal("translator", tm.ConnectionUrl.GetUsername());

            new DatabaseDeleter(tm.ConnectionUrl).DeleteDatabase();

            // Connects with the same SQL login to confirm that the database no longer exists.
            using (var server = new ServerRawSqlWrapper(smServer) { IntegratedSecurity = false, Username = "translator", Password = "secret&1" })
            {
                server.Connect();
                Assert.False(server.CheckDatabaseExists(name));
            }
        }
    }
}
