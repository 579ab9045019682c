/*
 * Runs whole project jobs from start to end. Each test builds a real project from XHTML topics in
 * its own temporary folder and edits target XLIFF files directly to stand for a translator's work.
 * It then runs a dialog or controller and checks the files left on disk. Ui.Messages drives the
 * dialogs: its first callback sees each form as it opens and queues input with Ui.Later, and its
 * second runs the code that shows them. The list it returns holds the texts of the messages that
 * popped up, so an empty list means nothing was reported. Tests that use a memory call
 * TranslationMemoryTests.AssureServer first and dispose a uniquely named memory at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.LingoMdiEditorKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoServerAdminKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.XliffKit;
using Xunit;

namespace Lingo.Tests
{
    /// <summary>
    /// The jobs of an open project, through the dialogs as the MDI editor runs them: export,
    /// save for review, update from a newer source, apply the TM, merge a bundle.
    /// </summary>
    public class ProjectJobsTests
    {
        /// <summary>
        /// One folder per test instance; topics, projects, exports, review files and bundles all go
        /// under it.
        /// </summary>
        readonly string mFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ProjectJobsTests-" + Guid.NewGuid())).FullName;

        /// <summary>A project generated from topics (name, body) as the New Project wizard has it made.</summary>
        LingoProject NewProject(params string[] topics)
        {
            var files = new UrlList();
            // The array must hold name and body pairs, since i steps by two and reads i + 1; each
            // pair is written as a topic file in the test folder.
            for (int i = 0; i < topics.Length; i += 2)
                files.Add(new Url(ProjectTests.Topic(mFolder, topics[i], "Title", topics[i + 1])));
            // The dialog runs without an owner and must return OK; the project is then opened from
            // the URL it made, and the caller disposes of it.
            using (var generate = new GenerateDialog("en", "de", files, mFolder, "Jobs", null))
            {
                Assert.Equal(DialogResult.OK, generate.Run(null));
                return LingoProject.Create(generate.NewProjectUrl);
            }
        }

        static IUrl Target(LingoProject project, string name)
        {
            // Single throws unless exactly one target file has that name.
            return project.TargetProjectFiles.Single(u => u.Name == name);
        }

        /// <summary>Translates the paragraph's segments, as the segment editor marks them, and writes the topic.</summary>
        static void Translate(LingoProject project, string name, params string[] translations)
        {
            // Fills the target's en-to-de XLIFF and saves it; Restore then writes the translation
            // into the target topic, which is the file Paragraph reads later.
            XliffFile xliff = XliffFile.GetXliff(Target(project, name), "en", "de");
            Translate(xliff, translations);
            xliff.Restore();
        }

        static void Translate(XliffFile xliff, params string[] translations)
        {
            // Only the first paragraph unit is changed. Translations go to its segments by
            // position, so fewer translations leave the remaining segments as they were.
            TranslationUnit unit = xliff.TranslationUnits.First(u => u.Restype == "x-html-p");
            Segment[] segments = unit.Target.AtSegmentElements().ToArray();
            for (int i = 0; i < translations.Length; i++)
                segments[i].TokenizedString = new TokenizedString(translations[i]);
            // The unit is marked translated even when only some of its segments got text;
            // ApplyTmFillsTheUntranslatedSegment expects a unit in this state to keep its text.
            unit.Target.State = TargetState.Translated;
            xliff.Save();
        }

        /// <summary>The text of the file's paragraph, its white space runs as single spaces.</summary>
        static string Paragraph(string file)
        {
            // Reads the first <p> only. Without the Singleline option, . does not match line
            // breaks, so a paragraph that spans lines gives no match and an empty string. White
            // space runs collapse, so "Schachtel.  Take" becomes "Schachtel. Take".
            return Regex.Replace(Regex.Match(File.ReadAllText(file), "<p>(.*?)</p>").Groups[1].Value, @"\s+", " ");
        }

        string Export(LingoProject project, string folder)
        {
            // Fills in the export folder and presses OK once the dialog shows, asserts that no
            // message appeared, and returns the path where first.htm is expected, without checking
            // that it exists.
            string output = Path.Combine(mFolder, folder);
            DialogResult result = DialogResult.None;
            List<string> messages = Ui.Messages(form =>
            {
                if (form is ExportProjectDialog)
                    Ui.Later(() =>
                    {
                        Ui.Find<TextBox>(form, "mFolder").Text = output;
                        Ui.Click(form, "mOK");
                    });
            }, () =>
            {
                using (var dialog = new ExportProjectDialog())
                {
                    dialog.Project = project;
                    result = dialog.Run(null);
                }
            });
            Assert.Empty(messages);
            Assert.Equal(DialogResult.OK, result);
            return Path.Combine(output, "first.htm");
        }

        [Fact]
        public void ExportWritesTheTranslatedTopicScrambledInTrialAndKeepsTheProjectsPlain()
        {
            using (LingoProject project = NewProject("first.htm", "<p>Good morning, dear friends.</p>"))
            {
                Translate(project, "first.htm", "Guten Morgen, liebe Freunde.");

                string exported = Export(project, "Out");
                Assert.Equal("Guten Morgen, liebe Freunde.", Paragraph(exported));
                // The export writes the topic without an XLIFF file beside it.
                Assert.False(File.Exists(exported + ".xlf"));

                // InTrial is global state, so it is reset in finally even when the export throws,
                // which keeps later tests out of trial mode.
                GlobalVariables.InTrial = true;
                try
                {
                    exported = Export(project, "Trial");
                }
                finally
                {
                    GlobalVariables.InTrial = false;
                }
                string scrambled = Paragraph(exported);
                Assert.NotEqual("Guten Morgen, liebe Freunde.", scrambled);
                // Scrambling keeps every character that is not a letter: with each letter mapped
                // to x, both sides read "xxxxx xxxxxx, xxxxx xxxxxxx.".
                Assert.Equal(Regex.Replace("Guten Morgen, liebe Freunde.", @"\p{L}", "x"), Regex.Replace(scrambled, @"\p{L}", "x"));
                // Only the paragraph text is scrambled: the title still reads as it did, and the
                // project's own target topic keeps the plain translation.
                Assert.Contains("<title>Title</title>", File.ReadAllText(exported));
                Assert.Equal("Guten Morgen, liebe Freunde.", Paragraph(Target(project, "first.htm").ToFileSystemPath()));
            }
        }

        [Fact]
        public void TheTagOfTheExportGoesToTheCompletedFiles()
        {
            IUrl url;
            using (LingoProject project = NewProject("first.htm", "<p>Good morning.</p>", "second.htm", "<p>Good night.</p>"))
            {
                // Only first.htm's units are marked translated, so it is the only completed file;
                // the project is closed before its file is edited as text.
                XliffFile xliff = XliffFile.GetXliff(Target(project, "first.htm"), "en", "de");
                foreach (TranslationUnit unit in xliff.TranslationUnits)
                    unit.Target.State = TargetState.Translated;
                xliff.Save();
                url = project.SourceUrl;
            }
            string text = File.ReadAllText(url.ToFileSystemPath());
            // Adds a tag set by editing the project file's text before the closing root element;
            // the project is then reopened so that it reads the tag set.
            File.WriteAllText(url.ToFileSystemPath(), text.Replace("</LingoProject>", "<TagSet name=\"Status\"><Tag name=\"Draft\"/><Tag name=\"Final\"/></TagSet></LingoProject>"));

            using (LingoProject project = LingoProject.Create(url))
            {
                DialogResult result = DialogResult.None;
                Ui.Messages(form =>
                {
                    if (form is PostExportFileTagDialog)
                        Ui.Later(() =>
                        {
                            var dialog = (Dialog)form;
                            // Sets the values through the dialog's own SetControl: the tag Final,
                            // given to completed files only.
                            dialog.SetControl(Ui.Find<ComboBox>(form, "mTag_Status"), "Final");
                            dialog.SetControl(Ui.Find<ComboBox>(form, "mFiles"), FilesToTag.AllCompleted);
                            Ui.Click(form, "mOK");
                        });
                }, () =>
                {
                    using (var dialog = new PostExportFileTagDialog(project))
                    {
                        Assert.Equal(DialogResult.OK, dialog.Run(null));
                        using (var progress = new ThreadProgressDialog())
                        {
                            // A tag-updater controller applies the dialog's settings, run inside a
                            // progress dialog whose result the test checks.
                            progress.Controller = new FileTagUpdaterController(project as IFileTagProvider, dialog.NewTagSettings);
                            result = progress.Run(null);
                        }
                    }
                });

                Assert.Equal(DialogResult.OK, result);
                // Files come in project order: first.htm gets Final, and second.htm, which is not
                // completed, gets no tag.
                Assert.Equal(new object[] { "Final", null }, project.TargetProjectFiles.Select(f => project.LookupInheritedFileProperty(f, "tag:Status")));
            }
        }

        [Fact]
        public void TheExportWarningIsNotShownAgainOnceDeclined()
        {
            // The show-once flag is kept in a shared registry location that outlives the test, so
            // it is deleted before and after the test to keep runs independent.
            Registry.SharedMadCap.Delete(ExportProjectWarningDialog.ShowOnceKey);
            DialogResult result = DialogResult.None;
            // The only form shown here is the warning, so no type check is made before its box is
            // ticked.
            Ui.Messages(form => Ui.Later(() =>
            {
                Ui.Find<CheckBox>(form, "mDontShowAgain").Checked = true;
                Ui.Click(form, "mOK");
            }), () =>
            {
                using (var warning = new ExportProjectWarningDialog())
                    result = warning.Run(null);
            });
            Assert.Equal(DialogResult.OK, result);
            // True is the default when the flag is missing, so reading false proves that the
            // ticked box was stored.
            Assert.False(Registry.SharedMadCap.GetBool(ExportProjectWarningDialog.ShowOnceKey, true));
            Registry.SharedMadCap.Delete(ExportProjectWarningDialog.ShowOnceKey);
        }

        [Fact]
        public void SaveForReviewWritesAWordTableOfSourceAndTranslation()
        {
            using (LingoProject project = NewProject("first.htm", "<p>Good morning.</p>", "second.htm", "<p>Good night.</p>"))
            {
                Translate(project, "first.htm", "Guten Morgen.");
                string folder = Path.Combine(mFolder, "Review");
                DialogResult result = DialogResult.None;
                List<string> messages = Ui.Messages(form => Ui.Later(() =>
                {
                    var files = Ui.Find<CheckedListBox>(form, "mFiles");
                    // Unticking second.htm in the file list leaves only first.htm to export, so
                    // exactly one .docx file is expected.
                    files.SetItemChecked(files.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "second.htm"), false);
                    Ui.Click(form, "mNext");
                    Ui.Find<TextBox>(form, "mFolder").Text = folder;
                    Ui.Click(form, "mFinish");
                }), () =>
                {
                    using (var wizard = new SaveFilesForReviewWizardDialog(project))
                    {
                        // ProjectFiles must be set before Run: it is every .htm file under the
                        // target folder.
                        wizard.ProjectFiles = FileSystem.Shared.CollectFiles(project.TargetFolder, "*.htm", FileTreeOperation.AllChildrenOnly);
                        result = wizard.Run(null);
                    }
                });

                Assert.Empty(messages);
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(new[] { "first.htm.docx" }, Directory.GetFiles(folder).Select(Path.GetFileName));
                using (ZipArchive docx = ZipFile.OpenRead(Path.Combine(folder, "first.htm.docx")))
                using (var reader = new StreamReader(docx.GetEntry("word/document.xml").Open()))
                {
                    string document = reader.ReadToEnd();
                    // The table row holds the source in one cell and the translation in the next,
                    // with spaces preserved.
                    Assert.Contains("<w:tc><w:p><w:r><w:t xml:space=\"preserve\">Good morning.</w:t></w:r></w:p></w:tc><w:tc><w:p><w:r><w:t xml:space=\"preserve\">Guten Morgen.</w:t></w:r></w:p></w:tc>", document);
                }
            }
        }

        [Fact]
        public void UpdateFromANewerSourceAddsTheNewTopicKeepsTranslationsAndCounts()
        {
            IUrl url;
            using (LingoProject project = NewProject("first.htm", "<p>Open the box. Take out the cable.</p>", "second.htm", "<p>Good night.</p>"))
            {
                // Both segments are translated, so the update can keep the sentence that stays
                // unchanged and drop the one that changes.
                Translate(project, "first.htm", "Öffnen Sie die Schachtel. ", "Nehmen Sie das Kabel heraus.");
                url = project.SourceUrl;
            }
            string newer = Directory.CreateDirectory(Path.Combine(mFolder, "Newer")).FullName;
            // The newer source changes only the second sentence (cable to cord), copies second.htm
            // unchanged and adds third.htm, with two keywords and one concept in its head.
            ProjectTests.Topic(newer, "first.htm", "Title", "<p>Open the box. Take out the cord.</p>");
            File.Copy(Path.Combine(mFolder, "second.htm"), Path.Combine(newer, "second.htm"));
            File.WriteAllText(Path.Combine(newer, "third.htm"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<html xmlns=\"http://www.w3.org/1999/xhtml\" xmlns:k=\"urn:keywords\">" +
                "<head><title>Third</title><k:keyword term=\"box;cable\"/><k:concept term=\"Setup\"/></head><body><p>Plug in the cord.</p></body></html>");

            using (LingoProject project = LingoProject.Create(url))
            {
                // ResetDiffs clears any earlier comparison; the diff is then run against the newer
                // folder, given through its first.htm.
                project.ResetDiffs();
                using (var dlg = new ProjectDiffProgressDialog(project, new Url(Path.Combine(newer, "first.htm")), null))
                {
                    Assert.Equal(DialogResult.OK, dlg.Run(null));
                    // Expected counts: one new file (third.htm), one changed file (first.htm), two
                    // index entries from "box;cable" split at the semicolon, and one concept.
                    Assert.Equal(new[] { 1, 1, 2, 1 }, new[] { dlg.NewFiles, dlg.DiffFiles, dlg.NewIndexEntries, dlg.NewConceptEntries });
                }
            }

            using (LingoProject project = LingoProject.Create(url))
            {
                Assert.Equal(new[] { "first.htm", "second.htm", "third.htm" }, project.TargetProjectFiles.Select(u => u.Name));
                // The unchanged sentence keeps its translation, while the changed one falls back
                // to the new English text.
                Assert.Equal("Öffnen Sie die Schachtel. Take out the cord.", Paragraph(Target(project, "first.htm").ToFileSystemPath()));
                // The new topic has no translation yet, so its target holds the English text.
                Assert.Equal("Plug in the cord.", Paragraph(Target(project, "third.htm").ToFileSystemPath()));
                Assert.True(project.SupportsKeywords);
            }
        }

        [Fact]
        public void UpdateTopicsPutsTheTranslatedKeywordsIntoTheTopics()
        {
            using (LingoProject project = NewProject("first.htm", "<p>Open the box.</p>"))
            {
                IUrl source = project.GetSourceUrl(Target(project, "first.htm"));
                // Puts a keyword element into the source body, then makes the XLIFF again from the
                // changed source so that the target follows it.
                File.WriteAllText(source.ToFileSystemPath(), File.ReadAllText(source.ToFileSystemPath()).Replace("<body>", "<body><k:keyword xmlns:k=\"urn:keywords\" term=\"box;cable\"/>"));
                XliffFile.Create(source, Target(project, "first.htm"), "en", "de");
                Directory.CreateDirectory(Path.GetDirectoryName(project.IndexMapUrl.ToFileSystemPath()));
                // The index map translates box and gives cable an empty translation; the topic is
                // expected to read "Schachtel;cable", so a term with an empty entry keeps its
                // source text.
                File.WriteAllText(project.IndexMapUrl.ToFileSystemPath(), "<TermMap><Term source=\"box\" translation=\"Schachtel\"/><Term source=\"cable\" translation=\"\"/></TermMap>");

                DialogResult result = DialogResult.None;
                // No form handler: the only popup expected is the confirmation that
                // ShowConfirmation turns on, whose text the assert reads.
                List<string> messages = Ui.Messages(null, () =>
                {
                    using (var dlg = new UpdateLinksProgressDialog())
                    {
                        dlg.ShowConfirmation = true;
                        dlg.Project = project;
                        result = dlg.Run(null);
                    }
                });

                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(new[] { "Updated keywords and concepts in 1 of 1 topics." }, messages);
                Assert.Contains("term=\"Schachtel;cable\"", File.ReadAllText(Target(project, "first.htm").ToFileSystemPath()));
            }
        }

        [Fact]
        public void AProjectOfAnOlderFormatIsUpgraded()
        {
            IUrl url;
            using (LingoProject project = NewProject("first.htm", "<p>Open the box. Take out the cable.</p>"))
                url = project.SourceUrl;
            string text = File.ReadAllText(url.ToFileSystemPath());
            // Removing the version and segments attributes from the project file makes it read as
            // an older format, so NeedsFormatUpdate is true on the next open.
            File.WriteAllText(url.ToFileSystemPath(), Regex.Replace(text, " (version|segments)=\"\\d+\"", string.Empty));

            using (LingoProject project = LingoProject.Create(url))
            {
                Assert.True(project.NeedsFormatUpdate);
                using (var dlg = new UpgradeProjectFormatDialog(null))
                {
                    dlg.Project = project;
                    Assert.Equal(DialogResult.OK, dlg.Run(null));
                }
            }
            using (LingoProject project = LingoProject.Create(url))
            {
                Assert.False(project.NeedsFormatUpdate);
                Assert.Equal(3, project.LookupSegmentCount(Target(project, "first.htm")));
            }
        }

        [Fact]
        public void ApplyTmFillsTheUntranslatedSegment()
        {
            TranslationMemoryTests.AssureServer();
            using (ITranslationMemoryController tm = TranslationMemoryTests.NewTm(TranslationMemoryTests.UniqueName("ApplyTm")))
            using (LingoProject project = NewProject("first.htm", "<p>Stir well.</p>", "second.htm", "<p>Serve hot.</p>"))
            {
                TranslationMemoryTests.Upload(tm, "Stir well.", "Gut umrühren.", "Serve hot.", "Heiß servieren.");
                // second.htm is translated by hand with wording that differs from the memory's, so
                // the test can check that the memory leaves it as it is.
                Translate(project, "second.htm", "Warm servieren.");

                using (var dlg = new SuggestProjectProgressDialog(project))
                {
                    dlg.TranslationMemory = tm;
                    Assert.Equal(DialogResult.OK, dlg.Run(null));
                }

                // first.htm had no translation; it gets the memory's exact match, and its unit is
                // marked Exact.
                Assert.Equal("Gut umrühren.", Paragraph(Target(project, "first.htm").ToFileSystemPath()));
                Assert.Equal("Warm servieren.", Paragraph(Target(project, "second.htm").ToFileSystemPath()));
                XliffFile xliff = XliffFile.GetXliff(Target(project, "first.htm"), "en", "de");
                Assert.Equal(TargetState.Exact, xliff.TranslationUnits.Single(u => u.Restype == "x-html-p").Target.State);
            }
        }

        [Fact]
        public void ApplyTmLeavesAParagraphFilledInPartUntranslated()
        {
            TranslationMemoryTests.AssureServer();
            using (ITranslationMemoryController tm = TranslationMemoryTests.NewTm(TranslationMemoryTests.UniqueName("ApplyTmPart")))
            using (LingoProject project = NewProject("first.htm", "<p>Water the beds in the early morning. Keep the soil moist but not wet.</p>"))
            {
                // The memory holds only the first sentence, so the second stays in English and the
                // unit is marked InitialTranslation, not Translated.
                TranslationMemoryTests.Upload(tm, "Water the beds in the early morning.", "Gießen Sie die Beete am frühen Morgen.");
                using (var dlg = new SuggestProjectProgressDialog(project))
                {
                    dlg.TranslationMemory = tm;
                    Assert.Equal(DialogResult.OK, dlg.Run(null));
                }

                Assert.Equal("Gießen Sie die Beete am frühen Morgen. Keep the soil moist but not wet.", Paragraph(Target(project, "first.htm").ToFileSystemPath()));
                Assert.Equal(TargetState.InitialTranslation, XliffFile.GetXliff(Target(project, "first.htm"), "en", "de").TranslationUnits.Single(u => u.Restype == "x-html-p").Target.State);
            }
        }

        /// <summary>
        /// The Lingo editor over a project and a TM, its upload handler in reach (commands are not
        /// routed to it under Mono: its command handler names commands with WPF ribbon images).
        /// </summary>
        class Shell : LingoMdiEditor
        {
            /// <summary>
            /// Sets the admin controller, the project and the memory that the upload handler uses.
            /// </summary>
            public Shell(LingoProject project, ITranslationMemoryController tm)
            {
                LingoAdminController = new LingoAdminController();
                Project = project;
                TranslationMemory = tm;
            }

            public bool UploadProject()
            {
                // Calls the upload handler directly with a plain context outside an update pass;
                // true means the handler took the command.
                return OnToolsUploadProjectStringsCommand(new CommandContext(new UserCommand(), null, null, false));
            }
        }

        [Fact]
        public void UploadingTheProjectAddsItsTranslationsAndKeepsTheTmsOnesWhenAskedTo()
        {
            TranslationMemoryTests.AssureServer();
            using (ITranslationMemoryController tm = TranslationMemoryTests.NewTm(TranslationMemoryTests.UniqueName("UploadProject")))
            using (LingoProject project = NewProject("first.htm", "<p>Good morning.</p>", "second.htm", "<p>Good night.</p>"))
            {
                // The memory already holds "Gute Nacht." and the project translates the same
                // sentence differently, which makes the one conflict.
                TranslationMemoryTests.Upload(tm, "Good night.", "Gute Nacht.");
                Translate(project, "first.htm", "Guten Morgen.");
                Translate(project, "second.htm", "Schlaf gut.");

                List<string> messages = Ui.Messages(form => Ui.Later(() =>
                {
                    // The mNewOnly choice adds new pairs and leaves conflicting ones out: "Good
                    // morning." counts as new and "Good night." as in conflict, so the memory
                    // keeps its own translation.
                    Ui.Find<RadioButton>(form, "mNewOnly").Checked = true;
                    Ui.Click(form, "mOK");
                }), () => Assert.True(new Shell(project, tm).UploadProject()));

                Assert.Equal(new[] { "Uploaded the project's translations: 1 new, 0 updated, 0 unchanged, 1 in conflict with the TM's and not uploaded." }, messages);
                Func<string, string> best = source => tm.FindSuggestions("en", new TokenizedString(source), "de").First().TargetSegment.DisplayString;
                Assert.Equal("Guten Morgen.", best("Good morning."));
                Assert.Equal("Gute Nacht.", best("Good night."));
            }
        }

        [Fact]
        public void ABundleTranslatedOutsideIsMergedBack()
        {
            using (LingoProject project = NewProject("first.htm", "<p>Good morning.</p>"))
            {
                // Writes the project's bundle, a zip file, at NewBundleUrl.
                new BundleCreatorController(project, null).Process();
                string bundle = project.NewBundleUrl.ToFileSystemPath();

                // The translator's side: the bundled XLIFF translated and put back.
                string translator = Directory.CreateDirectory(Path.Combine(mFolder, "Translator")).FullName;
                // Opened for update: the target XLIFF entry is extracted, translated outside the
                // project, then replaced by deleting the entry and adding the file again under the
                // same name.
                using (ZipArchive zip = ZipFile.Open(bundle, ZipArchiveMode.Update))
                {
                    ZipArchiveEntry entry = zip.GetEntry("Target/first.htm.xlf");
                    string copy = Path.Combine(translator, "first.htm");
                    entry.ExtractToFile(copy + ".xlf");
                    // The XLIFF is reached through the topic path plus .xlf, which is why the
                    // entry is extracted under that name.
                    Translate(XliffFile.GetXliff(new Url(copy), "en", "de"), "Guten Morgen.");
                    entry.Delete();
                    zip.CreateEntryFromFile(copy + ".xlf", "Target/first.htm.xlf");
                }
                // Before the merge, the project's topic still holds the English text.
                Assert.Equal("Good morning.", Paragraph(Target(project, "first.htm").ToFileSystemPath()));

                using (var dlg = new BundleMergeProgressDialog(project, new Url(bundle)))
                {
                    Assert.Equal(DialogResult.OK, dlg.Run(null));
                    // MergedFiles lists only the one target topic whose XLIFF changed.
                    Assert.Equal(new[] { Target(project, "first.htm") }, dlg.MergedFiles.Cast<IUrl>());
                }
                Assert.Equal("Guten Morgen.", Paragraph(Target(project, "first.htm").ToFileSystemPath()));
            }
        }
    }
}
