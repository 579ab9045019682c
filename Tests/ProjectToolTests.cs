/*
 * Checks the statistics and bundle tools on a project built by hand. Project() creates an empty
 * en→de project in a per-test temp folder and writes two XHTML topics into its source folder. It
 * then creates each topic's XLIFF at the project's target URL, registers the topic and saves.
 * Finally it marks the first topic's paragraph unit as translated. Each test runs a progress
 * dialog under Ui.Messages, then inspects the output: an XHTML report or a zip bundle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.XliffKit;
using Xunit;

namespace Lingo.Tests
{
    public class ProjectToolTests
    {
        readonly string mFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ProjectToolTests-" + Guid.NewGuid())).FullName;

        /// <summary>A project of two topics whose first paragraph (two segments) is translated.</summary>
        LingoProject Project()
        {
            // The project starts with no files. Its source folder must exist before topics are
            // written into it.
            LingoProject project = LingoProject.CreateNew(new Url(Path.Combine(mFolder, "Demo.liprj")), "en", "de", new IUrl[0]);
            Directory.CreateDirectory(project.SourceFolder.ToFileSystemPath());
            foreach (var topic in new[] { new[] { "first.htm", "First", "<h1>Welcome</h1><p>This is the first topic. It has two sentences.</p>" }, new[] { "second.htm", "Second", "<p>One <b>bold</b> word.</p>" } })
            {
                // AddFolder is used here to form the URL of a file inside the source folder.
                IUrl source = project.SourceFolder.AddFolder(topic[0]);
                File.WriteAllText(source.ToFileSystemPath(), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en\">" +
                    "<head><title>" + topic[1] + "</title></head><body>" + topic[2] + "</body></html>");
                // The XLIFF is created before AddFile and Save, so the target file exists once the
                // project lists it.
                XliffFile.Create(source, project.GetTargetUrl(source), "en", "de");
                project.AddFile(source);
            }
            project.Save();
            XliffFile xliff = XliffFile.GetXliff(project.TargetProjectFiles.First(), "en", "de");
            // Only the paragraph unit, holding two segments, is marked. The title and heading stay
            // as they were, which gives first.htm 2 Translated in the report.
            xliff.TranslationUnits.Single(u => u.Restype == "x-html-p").Target.State = TargetState.Translated;
            xliff.Save();
            return project;
        }

        [Fact]
        public void StatisticsCountSegmentsWordsAndStatesPerFileAndInTotal()
        {
            using (LingoProject project = Project())
            {
                XmlDocument report = null;
                DialogResult result = DialogResult.None;
                int progressMaximum = 0;
                List<string> messages = Ui.Messages(null, () =>
                {
                    using (var dlg = new GatherStatisticsProgressDialog(project, null))
                    {
                        result = dlg.Run(null);
                        report = dlg.Report;
                        progressMaximum = dlg.ExecContext.ProgressMaximum;
                    }
                });

                Assert.Equal(DialogResult.OK, result);
                // The progress the dialog shows is the one the statistics controller reports.
                Assert.Equal(2, progressMaximum);
                Assert.Equal(new[] { "Finished calculating statistics." }, messages);
                var ns = new XmlNamespaceManager(report.NameTable);
                ns.AddNamespace("h", "http://www.w3.org/1999/xhtml");
                // Every tr is read, header row included, keeping the text of its first six cells.
                string[][] rows = report.SelectNodes("//h:tr", ns).Cast<XmlElement>()
                    .Select(r => r.ChildNodes.Cast<XmlElement>().Take(6).Select(c => c.InnerText).ToArray()).ToArray();
                // Words per file: first.htm has First 1 + Welcome 1 + 5 + 4 = 11, and second.htm
                // has Second 1 + 3 = 4. The Total row sums the columns: 4+2=6 segments, 11+4=15
                // words, 2+2=4 InitialTranslation and 2+0=2 Translated. Both files still read
                // untranslated.
                Assert.Equal(new[] {
                    new[] { "File", "Status", "Segments", "Words", "InitialTranslation", "Translated" },
                    new[] { "first.htm", "untranslated", "4", "11", "2", "2" },
                    new[] { "second.htm", "untranslated", "2", "4", "2", "0" },
                    new[] { "Total", "", "6", "15", "4", "2" }
                }, rows);
                Assert.True(project.HasReport);
            }
        }

        [Fact]
        public void ABundleHoldsTheProjectFileAndWhatATranslatorNeeds()
        {
            using (LingoProject project = Project())
            {
                DialogResult result = DialogResult.None;
                List<string> messages = Ui.Messages(null, () =>
                {
                    using (var dlg = new BundleCreatorProgressDialog(project, null))
                        result = dlg.Run(null);
                });

                Assert.Equal(DialogResult.OK, result);
                Assert.Empty(messages);
                // The bundle is read from NewBundleUrl as set by the run. It holds the project
                // file, the source topics and each target's .xlf and .skl. That makes nine
                // entries, of which five are named here.
                using (var zip = new ZipArchive(File.OpenRead(project.NewBundleUrl.ToFileSystemPath())))
                {
                    string[] entries = zip.Entries.Select(e => e.FullName).ToArray();
                    Assert.Contains("Demo.liprj", entries);
                    Assert.Contains("Source/first.htm", entries);
                    Assert.Contains("Target/first.htm.xlf", entries);
                    Assert.Contains("Target/first.htm.skl", entries);
                    Assert.Contains("Target/second.htm.xlf", entries);
                    Assert.Equal(9, entries.Length);
                }
            }
        }
    }
}
