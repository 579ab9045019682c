/*
 * Drives the new-project wizard end to end with scripted UI answers. Two topic files are written
 * to a temp folder owned by the test instance and picked through the wizard's open-file dialogs.
 * GenerateDialog then builds the project from the wizard's answers, and one segment is translated
 * and restored into HTML. Two other tests cover the wizard's refusals on its start page and the
 * LackingOffice check. Ui.Messages hands each opened form to its callback and returns the message
 * texts the assertions count. Ui.Later defers scripted clicks until the form is showing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoServerAdminKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.XliffKit;
using Xunit;

namespace Lingo.Tests
{
    public class ProjectTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh, uniquely
        /// named folder and never sees another test's files.
        /// </summary>
        readonly string mFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ProjectTests-" + Guid.NewGuid())).FullName;

        /// <summary>
        /// Splices the title and body into a minimal XHTML page marked xml:lang="en" and returns
        /// its full path. The body goes in as raw markup, so callers pass tags such as &lt;p&gt;
        /// directly. ShellTests reuses this helper.
        /// </summary>
        internal static string Topic(string folder, string name, string title, string body)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en\">" +
                "<head><title>" + title + "</title></head><body>" + body + "</body></html>");
            return path;
        }

        static NewProjectWizardDialog Wizard()
        {
            // Each call builds a new wizard whose Caller is a new Editor holding a new
            // LingoAdminController, so no wizard state carries between tests.
            return new NewProjectWizardDialog { Caller = new Editor { LingoAdminController = new LingoAdminController() } };
        }

        /// <summary>
        /// Answers an open-file dialog with the file, as a user types its name and presses Open.
        /// </summary>
        static void ChooseFile(Form fileDialog, string file)
        {
            // The file-name box is found as the only combo box in drop-down style. Single throws
            // if the dialog has none or several.
            fileDialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            fileDialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
        }

        static void AddFile(Form wizard, string file)
        {
            // Writes the row straight into the source-file grid, bypassing the open-file dialog,
            // so paths the dialog would never offer can be listed.
            DataGridView grid = Ui.Find<DataGridView>(wizard, "sync_attribute_SourceFiles");
            // Rows.Add returns the new row's index, which is used to give that row a Tag holding
            // the same path as a Url.
            grid.Rows[grid.Rows.Add(file)].Tag = new Url(file);
        }

        [Fact]
        public void ANewProjectIsMadeFromTwoTopicsAndTranslated()
        {
            string first = Topic(mFolder, "first.htm", "First", "<h1>Welcome</h1><p>This is the first topic. It has two sentences.</p>");
            string second = Topic(mFolder, "second.htm", "Second", "<p>One <b>bold</b> word.</p>");
            string projects = Directory.CreateDirectory(Path.Combine(mFolder, "Projects")).FullName;
            NewProjectWizardDialog wizard = Wizard();
            DialogResult result = DialogResult.None;
            // The two mAdd clicks each raise one open-file dialog, and those dialogs take these
            // paths in order: first, then second.
            var chosen = new Queue<string>(new[] { first, second });
            List<string> messages = Ui.Messages(form =>
            {
                // Any form other than the wizard here is an open-file dialog raised by mAdd. It is
                // answered at once and the callback returns without running the script.
                if (form != wizard)
                {
                    ChooseFile(form, chosen.Dequeue());
                    return;
                }
                // The script waits until the wizard is showing. Page one adds both files, the next
                // page sets the target language through the owning Dialog's SetControl, and the
                // last page takes the name and folder before mFinish.
                Ui.Later(() =>
                {
                    Ui.Click(wizard, "mAdd");
                    Ui.Click(wizard, "mAdd");
                    Ui.Click(wizard, "mNext");
                    ComboBox target = Ui.Find<ComboBox>(wizard, "sync_attribute_TargetLanguage");
                    ((Dialog)target.FindForm()).SetControl(target, "de");
                    Ui.Click(wizard, "mNext");
                    Ui.Find<TextBox>(wizard, "sync_attribute_Name").Text = "Demo";
                    Ui.Find<TextBox>(wizard, "sync_attribute_Folder").Text = projects;
                    Ui.Click(wizard, "mFinish");
                });
            }, () => result = wizard.Run(null));

            // No message box appeared at any step.
            Assert.Empty(messages);
            Assert.Equal(DialogResult.OK, result);
            // SourceLanguage comes out as en although the script only set the target.
            Assert.Equal(new[] { "en", "de", "Demo", projects }, new[] { wizard.SourceLanguage, wizard.TargetLanguage, wizard.Name, wizard.Folder });
            Assert.Equal(new[] { first, second }, wizard.SourceFiles.Select(u => u.ToFileSystemPath()));
            Assert.False(wizard.UseTranslationMemory);

            IUrl url;
            // The output path asserted below is Folder/Name/Name.liprj, here
            // projects/Demo/Demo.liprj.
            using (var generate = new GenerateDialog(wizard.SourceLanguage, wizard.TargetLanguage, wizard.SourceFiles, wizard.Folder, wizard.Name, wizard.OfficeMLFile))
            {
                Assert.Equal(DialogResult.OK, generate.Run(null));
                url = generate.NewProjectUrl;
            }
            Assert.Equal(Path.Combine(projects, "Demo", "Demo.liprj"), url.ToFileSystemPath());

            using (LingoProject project = LingoProject.Create(url))
            {
                Assert.Equal("en", project.SourceLanguage);
                Assert.Equal("de", project.Language);
                IUrl[] targets = project.TargetProjectFiles.ToArray();
                Assert.Equal(new[] { "first.htm", "second.htm" }, targets.Select(u => u.Name));
                // Segment counts are traced as follows. first.htm has the title, the heading and
                // the paragraph's two sentences, giving 4. second.htm has the title and one
                // paragraph, giving 2, so the inline <b> does not split its segment.
                Assert.Equal(new[] { 4, 2 }, targets.Select(project.LookupSegmentCount));
                Assert.All(targets, t => Assert.Equal(FileTranslationStatus.Untranslated, project.GetTranslationStatus(t)));
                Assert.True(project.GetSourceUrl(targets[0]).DoesFileExist());

                XliffFile xliff = XliffFile.GetXliff(targets[0], "en", "de");
                Assert.Equal(new[] { "First", "Welcome", "This is the first topic.", "It has two sentences." },
                    xliff.TranslationUnits.SelectMany(u => u.Source.AtSegmentElements()).Select(s => s.DisplayString));
                // Only the paragraph's first target segment is given text. Save writes the XLIFF
                // and Restore rebuilds the target HTML. The untranslated second sentence therefore
                // keeps its English, and the page's xml:lang becomes de.
                xliff.TranslationUnits.Single(u => u.Restype == "x-html-p").Target.AtSegmentElements().First().TokenizedString = new TokenizedString("Dies ist das erste Thema.");
                xliff.Save();
                xliff.Restore();
                string restored = File.ReadAllText(targets[0].ToFileSystemPath());
                Assert.Contains("<p>Dies ist das erste Thema. It has two sentences.</p>", restored);
                Assert.Contains("xml:lang=\"de\"", restored);
            }
        }

        [Fact]
        public void TheStartPageRefusesNoFilesAMissingFileAndAProject()
        {
            // The missing path is never written. The project path holds a bare LingoProject
            // element under the project extension.
            string missing = Path.Combine(mFolder, "missing.htm");
            string project = Path.Combine(mFolder, "other.liprj");
            File.WriteAllText(project, "<LingoProject/>");
            NewProjectWizardDialog wizard = Wizard();
            var subheadings = new List<string>();
            // The callback fires for the wizard itself, and the script runs three refused mNext
            // clicks before cancelling.
            List<string> messages = Ui.Messages(form => Ui.Later(() =>
            {
                // An empty list gives the first message. Each refusal keeps the wizard on its
                // start page, which is why the single subheading read later is the start page's
                // own.
                Ui.Click(wizard, "mNext");
                AddFile(wizard, missing);
                Ui.Click(wizard, "mNext");
                // Clearing the rows removes the missing file, so the third refusal concerns only
                // the project file.
                Ui.Find<DataGridView>(wizard, "sync_attribute_SourceFiles").Rows.Clear();
                AddFile(wizard, project);
                Ui.Click(wizard, "mNext");
                subheadings.Add(wizard.WizardSubheading);
                Ui.Click(wizard, "mCancel");
            }), () => wizard.Run(null));

            Assert.Equal(new[] {
                "There are no source files or projects to translate.",
                "Missing source file: " + missing,
                "Lingo project files can not be added to another Lingo project. Remove this project from the list:\n\n" + project
            }, messages);
            Assert.Equal(new[] { "Select files or project to translate..." }, subheadings);
        }

        [Fact]
        public void LackingOfficeReportsTheMissingWordForADocx()
        {
            // The .docx is empty: only the file's name and the DontUseWord setting vary between
            // calls.
            string docx = Path.Combine(mFolder, "letter.docx");
            File.WriteAllText(docx, string.Empty);
            var lacking = new List<bool>();
            List<string> messages = Ui.Messages(null, () =>
            {
                using (var dialog = new Dialog())
                {
                    // With either value of DontUseWord, the .docx is reported as lacking and one
                    // message is shown. An .htm checked after the key is deleted is not lacking
                    // and shows nothing. The results are true, true, false with two messages.
                    foreach (bool dontUseWord in new[] { true, false })
                    {
                        Registry.Shared.Set("Office/DontUseWord", dontUseWord);
                        lacking.Add(dialog.LackingOffice(new Url(docx)));
                    }
                    // Deleting the key leaves the shared registry unset for later tests.
                    Registry.Shared.Delete("Office/DontUseWord");
                    lacking.Add(dialog.LackingOffice(new Url(Path.Combine(mFolder, "topic.htm"))));
                }
            });

            Assert.Equal(new[] { true, true, false }, lacking);
            Assert.Equal(2, messages.Count);
            Assert.All(messages, m => Assert.StartsWith("File letter.docx cannot be opened because Microsoft Word 2007 or newer is not installed.", m));
        }
    }
}
