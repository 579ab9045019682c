/*
 * Exercises the editor shell through two small subclasses; ShellEditor's own registry root keeps
 * its window size and recent lists apart from other settings. Run shows a dialog and answers each
 * top-level form once it is up. SetThreshold drives the Suggestions page of the options and
 * reports the value it found. NewProject generates a one-topic en→de project through
 * GenerateDialog for the tests on packing, language change and statistics. Other tests cover the
 * getting-started wizard, recent files and projects, the kept window size and log entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CodeEditorKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.LingoMdiEditorKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoServerAdminKit;
using TELTATRO.LogFileViewerKit;
using TELTATRO.XliffKit;
using Xunit;

namespace Lingo.Tests
{
    /// <summary>
    /// The program's shell: the MDI editor's documents, recent lists and options, and the change
    /// of a project's languages.
    /// </summary>
    public class ShellTests
    {
        readonly string mFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ShellTests-" + Guid.NewGuid())).FullName;

        /// <summary>
        /// The Lingo editor, its protected steps in reach. Commands are not routed to it here: its
        /// command handler names commands with WPF ribbon images, which do not load under Mono.
        /// </summary>
        class Lingo : LingoMdiEditor
        {
            public Lingo()
            {
                // The admin controller is set up front, and LoadSettings later copies the stored
                // suggestion threshold into it.
                LingoAdminController = new LingoAdminController();
            }

            public LingoProject OpenProject
            {
                // Write-only: it assigns the protected Project so the command steps act on a
                // project that was never opened through the editor.
                set { Project = value; }
            }

            public void Options(PropertiesDialog dialog)
            {
                LoadOptionsDialog(dialog);
            }

            public void Load()
            {
                LoadSettings();
            }

            public bool ChangeLanguages(CommandContext cc)
            {
                return OnProjectChangeLanguagesCommand(cc);
            }

            public bool ComputeStatistics(CommandContext cc)
            {
                return OnToolsComputeStatisticsCommand(cc);
            }

            public FilePackageController Package()
            {
                var package = new FilePackageController();
                // Both init steps configure the same controller, so one object can Pack and then
                // Unpack.
                InitFilePackageController(package);
                InitFileUnpackerController(package);
                return package;
            }
        }

        /// <summary>
        /// A plain MDI editor with a settings root of its own.
        /// </summary>
        class ShellEditor : MdiEditor
        {
            public override string RegistryRoot
            {
                get { return "ShellTests"; }
            }
        }

        static T Run<T>(Func<T> job, Action<Form> answer)
        {
            T result = default(T);
            // Only top-level forms are answered, and only after they are showing. Other forms
            // reaching the callback are ignored.
            Ui.Answering(form =>
            {
                if (form.TopLevel)
                    Ui.Later(() => answer(form));
            }, () => result = job());
            return result;
        }

        /// <summary>The Suggestions page of Lingo's options: the threshold shown, then set to value.</summary>
        static decimal SetThreshold(Lingo lingo, decimal value, string button)
        {
            decimal shown = 0;
            using (var dialog = new PropertiesDialog { Caller = lingo })
            {
                // The PropertiesDialog is built bare. OK and Cancel buttons carrying their
                // DialogResults are added so Ui.Click can find them by name and close the dialog
                // with that result.
                dialog.Controls.Add(new Button { Name = "mOK", DialogResult = DialogResult.OK });
                dialog.Controls.Add(new Button { Name = "mCancel", DialogResult = DialogResult.Cancel });
                // LoadOptionsDialog fills this dialog with the option pages, including
                // Suggestions.
                lingo.Options(dialog);
                Run(() => dialog.Run(null), form =>
                {
                    dialog.ShowPage("Suggestions");
                    NumericUpDown threshold = Ui.Find<NumericUpDown>(form, "sync_registry_TM_SuggestionThreshold");
                    // The value on show is what the method returns.
                    shown = threshold.Value;
                    threshold.Value = value;
                    Ui.Click(form, button);
                });
            }
            return shown;
        }

        [Fact]
        public void TheSuggestionThresholdOfTheOptionsIsStoredAndLoaded()
        {
            var lingo = new Lingo();
            // With the stored value deleted, the page shows 55.
            lingo.Registry.Delete("TM/SuggestionThreshold");
            Assert.Equal(55, SetThreshold(lingo, 70, "mOK"));
            Assert.Equal(70, lingo.Registry.GetInt("TM/SuggestionThreshold", 0));
            // LoadSettings copies the stored 70 into the admin controller.
            lingo.Load();
            Assert.Equal(70, lingo.LingoAdminController.SuggestionThreshold);

            // Cancel discards the 20. The page had shown 70, and the registry still holds 70.
            Assert.Equal(70, SetThreshold(lingo, 20, "mCancel"));
            Assert.Equal(70, lingo.Registry.GetInt("TM/SuggestionThreshold", 0));
        }

        [Fact]
        public void TheGettingStartedWizardListsTheSixNewestAndOpensOneKeepingItsShowOnLaunchSetting()
        {
            const string key = "UI/ShowOnce/StartUp/DisplayWizard";
            // With the show-on-launch key cleared, the wizard opens with its check box ticked.
            Registry.SharedMadCap.Delete(key);
            var recent = new UrlList();
            // Eight recent files, p0 to p7, each get their own text. The wizard lists six, newest
            // first: p7 down to p2.
            for (int i = 0; i < 8; i++)
            {
                File.WriteAllText(Path.Combine(mFolder, "p" + i + ".txt"), "text " + i);
                recent.Add(new Url(Path.Combine(mFolder, "p" + i + ".txt")));
            }
            string[] cells = null;
            bool shownChecked = false;
            using (var form = new Form())
            using (var wizard = new GettingStartedWizardDialog(recent))
            {
                // The editor is hosted in a form and initialized so the wizard can open the chosen
                // file into it.
                var editor = new ShellEditor { Dock = DockStyle.Fill };
                form.Controls.Add(editor);
                editor.Init();
                Run(() => wizard.Run(editor), dialog =>
                {
                    // The recent list is found by type anywhere below the dialog.
                    var list = FindControl<TELTATRO.StartPageKit.RoundCornerCellControl>(dialog);
                    cells = list.Cells.Select(c => c.Text).ToArray();
                    shownChecked = wizard.ShowCheckBox.Checked;
                    // The box is unticked before the first cell is clicked. The key read false
                    // afterwards shows the choice is saved even when the wizard closes by opening
                    // a file.
                    wizard.ShowCheckBox.Checked = false;
                    list.Cells[0].PerformCellClick();
                });
                // The first cell is p7, so its text ends up in the single contained editor.
                Assert.Equal("text 7", ((CodeEditor)editor.ContainedEditors.Single()).Controls.OfType<TextBox>().Single().Text);
                editor.Close();
            }
            Assert.Equal(new[] { "p7", "p6", "p5", "p4", "p3", "p2" }, cells.Select(Path.GetFileNameWithoutExtension));
            Assert.True(shownChecked);
            Assert.False(Registry.SharedMadCap.GetBool(key, true));
            // After the run, SampleProject is stored as Name under the wizard's dialog settings.
            Assert.Equal("SampleProject", new Registry(Registry.Shared, "Dialogs/GettingStartedWizardDialog").GetString("Name", null));
        }

        static T FindControl<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                // The search is depth-first: a child that is a T wins, otherwise its subtree is
                // searched before the next sibling. Null means no match anywhere.
                T found = c as T ?? FindControl<T>(c);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void AnOpenedFileIsRecentAndOpensAgainFromTheRecentList()
        {
            string file = Path.Combine(mFolder, "notes.txt");
            File.WriteAllText(file, "first line");
            using (var form = new Form())
            {
                var editor = new ShellEditor { Dock = DockStyle.Fill };
                form.Controls.Add(editor);
                editor.Init();
                Assert.True(editor.OpenContainedEditor(new Url(file)));
                var text = (CodeEditor)editor.ContainedEditors.Single();
                Assert.Equal("first line", text.Controls.OfType<TextBox>().Single().Text);

                text.Controls.OfType<TextBox>().Single().Text = "changed";
                Assert.True(text.HasChangesToSave());
                // Saving runs with a callback that answers nothing, and no message may appear.
                List<string> messages = Ui.Messages(box => { }, () => Assert.True(CommandRouter.TryInvoke(editor, null, new FileSaveCommand())));
                Assert.Empty(messages);
                Assert.Equal("changed", File.ReadAllText(file));
                Assert.True(CommandRouter.TryInvoke(editor, null, new FileCloseCommand()));
                Assert.Empty(editor.ContainedEditors);

                // An update pass with LoadNewItems asks the recent-file command for its menu
                // items. The first item's Value is the saved file's URL.
                var update = new CommandContext(new FileOpenRecentFileCommand(), null, null, true) { LoadNewItems = true };
                Assert.True(CommandRouter.Route(editor, update));
                DialogItem recent = update.Items.First();
                Assert.Equal(file, ((IUrl)recent.Value).ToFileSystemPath());
                // Invoking the command with that Value reopens the file and shows the saved text.
                Assert.True(CommandRouter.TryInvoke(editor, null, new FileOpenRecentFileCommand(), recent.Value));
                Assert.Equal("changed", ((CodeEditor)editor.ContainedEditors.Single()).Controls.OfType<TextBox>().Single().Text);
                editor.Close();
            }
        }

        [Fact]
        public void TheEditorsSizeIsKeptWhenItCloses()
        {
            var editor = new ShellEditor();
            editor.Init();
            // The size set after Init is written by Close under the ShellEditor root and read back
            // by the next editor's Init.
            editor.Size = new System.Drawing.Size(640, 480);
            editor.Close();
            var again = new ShellEditor();
            again.Init();
            Assert.Equal(new System.Drawing.Size(640, 480), again.Size);
        }

        [Fact]
        public void RecentProjectsKeepTheTenLastOpenedTheNewestLast()
        {
            var editor = new ShellEditor();
            editor.Registry.Delete("RecentProjects");
            // Twelve adds keep the last ten, p2 to p11. Re-adding p5 moves it from the middle to
            // the end without dropping anything, since it was already counted among the ten.
            for (int i = 0; i < 12; i++)
                editor.AddRecentProject(new Url(Path.Combine(mFolder, "p" + i + ".liprj")));
            editor.AddRecentProject(new Url(Path.Combine(mFolder, "p5.liprj")));
            Assert.Equal(new[] { "p2", "p3", "p4", "p6", "p7", "p8", "p9", "p10", "p11", "p5" },
                editor.GetRecentProjects().Select(u => u.NameWithoutExtension));
        }

        LingoProject NewProject()
        {
            var files = new UrlList();
            // One topic with one sentence, generated as a project named Languages in the test
            // folder.
            files.Add(new Url(ProjectTests.Topic(mFolder, "topic.htm", "Title", "<p>One sentence.</p>")));
            using (var generate = new GenerateDialog("en", "de", files, mFolder, "Languages", null))
            {
                Assert.Equal(DialogResult.OK, generate.Run(null));
                return LingoProject.Create(generate.NewProjectUrl);
            }
        }

        [Fact]
        public void AProjectPackedAsLingoSetsItUpUnpacksToItsProjectFile()
        {
            LingoProject project = NewProject();
            // A .fluser file put in Source is left out of the package, as the check after
            // unpacking shows.
            File.WriteAllText(Path.Combine(project.BaseUrl.ToFileSystemPath(), "Source", "me.fluser"), "user");
            FilePackageController package = new Lingo { OpenProject = project }.Package();
            // The package file takes the controller's own PackageExtension.
            IUrl file = new Url(Path.Combine(mFolder, "Languages." + package.PackageExtension));
            package.Pack(file);

            // Unpack returns the URL of the project file inside the unpack folder.
            IUrl unpacked = package.Unpack(file, new Url(Path.Combine(mFolder, "Unpacked")));
            Assert.Equal("Languages.liprj", unpacked.Name);
            string folder = unpacked.ToFolder().ToFileSystemPath();
            Assert.True(File.Exists(Path.Combine(folder, "Target", "topic.htm.xlf")));
            Assert.False(File.Exists(Path.Combine(folder, "Source", "me.fluser")));
            using (LingoProject copy = LingoProject.Create(unpacked))
                Assert.Equal(new[] { "topic.htm" }, copy.TargetProjectFiles.Select(u => u.Name));
        }

        static void Choose(Form dialog, string name, string language)
        {
            ((Dialog)dialog).SetControl(Ui.Find<ComboBox>(dialog, name), language);
        }

        [Fact]
        public void ChangingTheLanguagesUpdatesTheProjectAndItsXliffFiles()
        {
            LingoProject project = NewProject();
            IUrl target = project.TargetProjectFiles.Single();
            var lingo = new Lingo { OpenProject = project };
            string[] shown = null;
            var cc = new CommandContext(null, null, null, false);
            bool handled = false;
            List<string> messages = Ui.Messages(form => Ui.Later(() =>
            {
                // The dialog first shows the project's current languages, en and de.
                shown = new[] { "mSourceLanguage", "mTargetLanguage" }.Select(n => (string)((Dialog)form).GetControl(Ui.Find<ComboBox>(form, n))).ToArray();
                // A target of en equals the source, so OK raises the must-differ message and the
                // dialog stays open. The deferred step then picks fr and confirms.
                Choose(form, "mTargetLanguage", "en");
                Ui.Click(form, "mOK");
                Ui.Later(() =>
                {
                    Choose(form, "mTargetLanguage", "fr");
                    Ui.Click(form, "mOK");
                });
            }), () => handled = lingo.ChangeLanguages(cc));

            Assert.Equal(new[] { "en", "de" }, shown);
            Assert.Equal(new[] { "The source and target languages must differ." }, messages);
            Assert.True(handled);
            Assert.False(cc.Aborted);
            // Reopening from SourceUrl proves the change was saved. The XLIFF now opens as en/fr,
            // while asking for en/de throws InvalidDataException.
            using (LingoProject reopened = LingoProject.Create(project.SourceUrl))
            {
                Assert.Equal("en", reopened.SourceLanguage);
                Assert.Equal("fr", reopened.Language);
            }
            Assert.NotNull(XliffFile.GetXliff(target, "en", "fr"));
            Assert.Throws<InvalidDataException>(() => XliffFile.GetXliff(target, "en", "de"));
        }

        [Fact]
        public void StatisticsAskForTheTmWhenRunNotInTheirUpdatePass()
        {
            // With no translation-memory connection stored, the run pass has to ask for one.
            Registry.SharedMadCap.Delete(GlobalVariables.TranslationMemoryConnectionKey);
            var lingo = new Lingo { OpenProject = NewProject() };
            // The fourth argument marks the update pass (true) apart from the run pass (false).
            // Only the run pass opens a dialog.
            var update = new CommandContext(new UserCommand(), null, null, true);
            var run = new CommandContext(new UserCommand(), null, null, false);
            var asked = new List<string>();
            Ui.Answering(form => Ui.Later(() =>
            {
                asked.Add(form.Text);
                Ui.Click(form, "mCancel");
            }), () =>
            {
                Assert.True(lingo.ComputeStatistics(update));
                Assert.Empty(asked);
                // Cancelling the Select Translation Memory dialog aborts the run, yet the handler
                // still returns true.
                Assert.True(lingo.ComputeStatistics(run));
            });
            Assert.True(update.Enabled);
            Assert.True(run.Aborted);
            Assert.Equal(new[] { "Select Translation Memory" }, asked);
        }

        [Fact]
        public void ALogEntryNamingNoFileIsSaidNotToExist()
        {
            // The entry's second tab-separated field is empty, so the message shows a blank name
            // between two spaces.
            List<string> messages = Ui.Messages(null, () => new Lingo().OpenLogEntry(LogEntry.Parse("Project Copier\t\tCopied the project.")));
            Assert.Equal(new[] { "The file  of this entry does not exist." }, messages);
        }
    }
}
