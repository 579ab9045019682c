using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CodeEditorKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.LingoProjectKit;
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
        /// An MDI editor whose options show a TM threshold page; it reads the threshold back as
        /// the Lingo editor does (LoadSettings).
        /// </summary>
        class ShellEditor : MdiEditor
        {
            public int SuggestionThreshold = -1;

            public override string RegistryRoot
            {
                get { return "ShellTests"; }
            }

            protected override void LoadOptionsDialog(PropertiesDialog dialog)
            {
                base.LoadOptionsDialog(dialog);
                dialog.AddPage(new ThresholdPage(), "Suggestions");
            }

            protected override void LoadSettings()
            {
                base.LoadSettings();
                SuggestionThreshold = Registry.GetInt("TM/SuggestionThreshold", SuggestionThreshold);
            }
        }

        class ThresholdPage : Dialog
        {
            readonly NumericUpDown sync_registry_TM_SuggestionThreshold = new NumericUpDown { Name = "sync_registry_TM_SuggestionThreshold", Maximum = 100 };

            public ThresholdPage()
            {
                Controls.Add(sync_registry_TM_SuggestionThreshold);
            }

            public override object GetDefaultValue(Control c)
            {
                return c == sync_registry_TM_SuggestionThreshold ? (object)55 : base.GetDefaultValue(c);
            }
        }

        static T Run<T>(Func<T> job, Action<Form> answer)
        {
            T result = default(T);
            Ui.Answering(form =>
            {
                if (form.TopLevel)
                    Ui.Later(() => answer(form));
            }, () => result = job());
            return result;
        }

        [Fact]
        public void TheOptionsDialogShowsAndStoresTheSettingsOfItsPages()
        {
            using (var form = new Form())
            {
                var editor = new ShellEditor { Dock = DockStyle.Fill };
                form.Controls.Add(editor);
                editor.Registry.Delete("TM/SuggestionThreshold");
                editor.Init();
                decimal shown = 0;
                bool ok = Run(() => CommandRouter.TryInvoke(editor, null, new ToolsOptionsCommand()), dialog =>
                {
                    ((PropertiesDialog)dialog).ShowPage("Suggestions");
                    NumericUpDown threshold = Ui.Find<NumericUpDown>(dialog, "sync_registry_TM_SuggestionThreshold");
                    shown = threshold.Value;
                    threshold.Value = 70;
                    Ui.Click(dialog, "mOK");
                });
                Assert.True(ok);
                Assert.Equal(55, shown);
                Assert.Equal(70, editor.Registry.GetInt("TM/SuggestionThreshold", 0));
                Assert.Equal(70, editor.SuggestionThreshold);

                ok = Run(() => CommandRouter.TryInvoke(editor, null, new ToolsOptionsCommand()), dialog =>
                {
                    ((PropertiesDialog)dialog).ShowPage("Suggestions");
                    NumericUpDown threshold = Ui.Find<NumericUpDown>(dialog, "sync_registry_TM_SuggestionThreshold");
                    shown = threshold.Value;
                    threshold.Value = 20;
                    Ui.Click(dialog, "mCancel");
                });
                Assert.False(ok);
                Assert.Equal(70, shown);
                Assert.Equal(70, editor.Registry.GetInt("TM/SuggestionThreshold", 0));
                editor.Close();
            }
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
                Assert.Equal("first line", text.TextContent);

                text.TextContent = "changed";
                Assert.True(text.HasChangesToSave());
                List<string> messages = Ui.Messages(box => { }, () => Assert.True(CommandRouter.TryInvoke(editor, null, new FileSaveCommand())));
                Assert.Empty(messages);
                Assert.Equal("changed", File.ReadAllText(file));
                Assert.True(CommandRouter.TryInvoke(editor, null, new FileCloseCommand()));
                Assert.Empty(editor.ContainedEditors);

                var update = new CommandContext(new FileOpenRecentFileCommand(), null, null, true) { LoadNewItems = true };
                Assert.True(CommandRouter.Route(editor, update));
                DialogItem recent = update.Items.First();
                Assert.Equal(file, ((IUrl)recent.Value).ToFileSystemPath());
                Assert.True(CommandRouter.TryInvoke(editor, null, new FileOpenRecentFileCommand(), recent.Value));
                Assert.Equal("changed", ((CodeEditor)editor.ContainedEditors.Single()).TextContent);
                editor.Close();
            }
        }

        [Fact]
        public void RecentProjectsKeepTheTenLastOpenedTheNewestLast()
        {
            var editor = new ShellEditor();
            editor.Registry.Delete("RecentProjects");
            for (int i = 0; i < 12; i++)
                editor.AddRecentProject(new Url(Path.Combine(mFolder, "p" + i + ".liprj")));
            editor.AddRecentProject(new Url(Path.Combine(mFolder, "p5.liprj")));
            Assert.Equal(new[] { "p2", "p3", "p4", "p6", "p7", "p8", "p9", "p10", "p11", "p5" },
                editor.GetRecentProjects().Select(u => u.NameWithoutExtension));
        }

        [Fact]
        public void TheGettingStartedShowOnLaunchSettingIsReadFromTheStoreItIsWrittenTo()
        {
            const string key = "UI/ShowOnce/StartUp/DisplayWizard";
            Registry.SharedTorbeTra.SetAttribute(key, false.ToString());
            Assert.False(Registry.SharedMadCap.GetBool(key, true));
            Registry.SharedTorbeTra.SetAttribute(key, true.ToString());
            Assert.True(Registry.SharedMadCap.GetBool(key, false));
        }

        LingoProject NewProject()
        {
            var files = new UrlList();
            files.Add(new Url(ProjectTests.Topic(mFolder, "topic.htm", "Title", "<p>One sentence.</p>")));
            using (var generate = new GenerateDialog("en", "de", files, mFolder, "Languages", null))
            {
                Assert.Equal(DialogResult.OK, generate.Run(null));
                return LingoProject.Create(generate.NewProjectUrl);
            }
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
            var dialog = new ChangeProjectLanguagesDialog(project);
            string[] shown = null;
            DialogResult result = DialogResult.None;
            List<string> messages = Ui.Messages(form => Ui.Later(() =>
            {
                shown = new[] { "mSourceLanguage", "mTargetLanguage" }.Select(n => (string)((Dialog)form).GetControl(Ui.Find<ComboBox>(form, n))).ToArray();
                Choose(form, "mTargetLanguage", "en");
                Ui.Click(form, "mOK");
                Ui.Later(() =>
                {
                    Choose(form, "mTargetLanguage", "fr");
                    Ui.Click(form, "mOK");
                });
            }), () => result = dialog.Run(null));

            Assert.Equal(new[] { "en", "de" }, shown);
            Assert.Equal(new[] { "The source and target languages must differ." }, messages);
            Assert.Equal(DialogResult.OK, result);
            using (LingoProject reopened = LingoProject.Create(project.SourceUrl))
            {
                Assert.Equal("en", reopened.SourceLanguage);
                Assert.Equal("fr", reopened.Language);
            }
            Assert.NotNull(XliffFile.GetXliff(target, "en", "fr"));
            Assert.Throws<InvalidDataException>(() => XliffFile.GetXliff(target, "en", "de"));
        }
    }
}
