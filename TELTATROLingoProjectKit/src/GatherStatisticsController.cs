/*
 * Builds an XHTML statistics table for a project's files. Process maps the chosen files to their
 * target URLs and writes the heading row. For each file it calls Count, which reads the file's
 * XLIFF and returns one counter array; Process adds that array to the running total and appends
 * the file's row, and a Total row closes the table. Columns sets the length of every counter array
 * and must agree with the headings: segments and words, one column per target state, and, only
 * with a translation memory, one per match band plus "No match". The document is saved to
 * ReportUrl and kept as Report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Counts, per file of a project and in total, the segments and words of the sources, the
    /// segments in each target state and, with a translation memory, the segments in each band
    /// of best match; Process builds Report (XHTML) and writes it to the project's ReportUrl.
    /// </summary>
    public class GatherStatisticsController : Controller
    {
        const string XhtmlNamespace = "http://www.w3.org/1999/xhtml";
        /// <summary>Lowest rank of each match band; a segment below the last has no match.</summary>
        static readonly int[] smBands = { 100, 95, 85, 75, 50 };
        /// <summary>
        /// Count adds to column 2 + (int)state, so the state columns line up with this list only
        /// while TargetState's values run from 0 without gaps.
        /// </summary>
        static readonly TargetState[] smStates = (TargetState[])Enum.GetValues(typeof(TargetState));

        readonly LingoProject mProject;
        readonly ITranslationMemoryController mTranslationMemory;

        public GatherStatisticsController(LingoProject project, ITranslationMemoryController translationMemory)
        {
            mProject = project;
            mTranslationMemory = translationMemory;
        }

        /// <summary>The files to count (source or target); null counts all the project's files.</summary>
        public IEnumerable<IUrl> GatheredFiles { get; set; }

        /// <summary>The report of the last Process; null before.</summary>
        public XmlDocument Report { get; private set; }

        public void Process()
        {
            // Every file is mapped to its target URL, so source files given in GatheredFiles are
            // counted through their targets.
            List<IUrl> files = (GatheredFiles ?? mProject.TargetProjectFiles).Select(mProject.GetTargetUrl).ToList();
            int[] total = new int[Columns];
            XmlDocument report = new XmlDocument();
            XmlElement html = Append(report, "html");
            XmlElement head = Append(html, "head");
            string title = "Statistics of " + mProject.SourceUrl.Name;
            Append(head, "title").InnerText = title;
            XmlElement body = Append(html, "body");
            Append(body, "h1").InnerText = title;
            XmlElement table = Append(body, "table");
            table.SetAttribute("border", "1");
            List<string> headings = new List<string> { "File", "Status", "Segments", "Words" };
            headings.AddRange(smStates.Select(s => s.ToString()));
            if (mTranslationMemory != null)
            {
                // The band headings come out as "100%", "95-99%", "85-94%", "75-84%" and "50-74%":
                // each band runs up to one below the lower limit of the band before it.
                headings.AddRange(smBands.Select((b, i) => i == 0 ? "100%" : b + "-" + (smBands[i - 1] - 1) + "%"));
                headings.Add("No match");
            }
            XmlElement row = Append(table, "tr");
            foreach (string heading in headings)
                Append(row, "th").InnerText = heading;

            for (int i = 0; i < files.Count; i++)
            {
                ThrowOnAborted();
                SetProgress(i, files.Count);
                ExecContext.SetStatus("Counting " + mProject.GetDisplayName(files[i]));
                int[] counts = Count(files[i]);
                for (int c = 0; c < Columns; c++)
                    total[c] += counts[c];
                AddRow(table, mProject.GetDisplayName(files[i]), mProject.GetTranslationStatus(files[i]).Code, counts);
            }
            AddRow(table, "Total", string.Empty, total);
            // The report is saved before Report is set, so a failed save leaves Report as the
            // previous run left it.
            report.Save(mProject.ReportUrl.ToFileSystemPath());
            Report = report;
        }

        int Columns
        {
            // For example, with S states and a memory there are 2 + S + 6 columns. The headings
            // add "File" and "Status" in front, matching the name and status cells that AddRow
            // writes.
            get { return 2 + smStates.Length + (mTranslationMemory == null ? 0 : smBands.Length + 1); }
        }

        /// <summary>Segments, words, segments per state and per match band of one target file.</summary>
        int[] Count(IUrl target)
        {
            int[] counts = new int[Columns];
            XliffFile xliff = XliffFile.GetXliff(target, mProject.SourceLanguage, mProject.Language);
            // A file without an XLIFF still gets a row, made of zeros.
            if (xliff == null)
                return counts;
            foreach (TranslationUnit unit in xliff.TranslationUnits)
            {
                TargetState state = unit.Target.State;
                foreach (Segment segment in unit.Source.AtSegmentElements())
                {
                    counts[0]++;
                    // A word is any run of letters, digits, underscores, either apostrophe form
                    // and hyphens that holds at least one word character. So "don't-stop" counts
                    // once and a lone "-" doesn't count at all.
                    counts[1] += Regex.Matches(segment.DisplayString, @"[\w'’-]*\w[\w'’-]*").Count;
                    // Every source segment of a unit is counted under the unit's single target
                    // state.
                    counts[2 + (int)state]++;
                    if (mTranslationMemory == null)
                        continue;
                    // Only the first suggestion is used, and it is treated as the best.
                    ITranslationSuggestion best = mTranslationMemory.FindSuggestions(mProject.SourceLanguage, segment.TokenizedString, mProject.Language).FirstOrDefault();
                    // The first band whose lower limit the rank reaches wins. For example, rank 90
                    // fails 100 and 95 and lands in the 85 band (index 2); rank 40, or no
                    // suggestion at all, gives -1 and is counted in the No match column after the
                    // bands.
                    int band = Array.FindIndex(smBands, b => best != null && best.Rank >= b);
                    counts[2 + smStates.Length + (band < 0 ? smBands.Length : band)]++;
                }
            }
            return counts;
        }

        static void AddRow(XmlElement table, string name, string status, int[] counts)
        {
            XmlElement row = Append(table, "tr");
            Append(row, "td").InnerText = name;
            Append(row, "td").InnerText = status;
            foreach (int count in counts)
                Append(row, "td").InnerText = count.ToString();
        }

        static XmlElement Append(XmlNode parent, string name)
        {
            // Works both for the document root and for nested elements, and every element is
            // created in the XHTML namespace.
            XmlDocument document = parent as XmlDocument ?? parent.OwnerDocument;
            return (XmlElement)parent.AppendChild(document.CreateElement(name, XhtmlNamespace));
        }
    }
}
