/*
 * Shows an XLIFF file as two paired grids, source segments on one side and editable translations
 * on the other, and writes edits and statuses back into its translation units. HarvestSegmentPairs
 * zips each unit's source segments with its target segments, and the results feed paged grid
 * loading, the Translations suggestion list and both segment views. Grid cells keep the Segment
 * and rows keep the TranslationUnit in their Tag, so edits and status changes made through the
 * row-column overrides reach the unit. Saving first parses translations as XML to check their
 * tags, then saves the XLIFF and writes the spell-check ignored words into the skeleton file's
 * root attribute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Forms;
using TELTATRO.CoreKit;
using TELTATRO.XmlKit;
using TELTATRO.AppKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.XliffKit;
using TELTATRO.GridViewEditorKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.SpellCheckKit;
using TELTATRO.CatapultProjectKit;

namespace TELTATRO.LingoEditorKit
{
  public class LingoXliffEditor : LingoEditor
  {
    /// <summary>
    /// Cached answer for IsXml; stays null until the property is first read with an XLIFF file
    /// loaded.
    /// </summary>
    bool? mIsXml;

    public XliffFile XliffFile { get; protected set; }

    /// <summary>
    /// False with no XLIFF file; otherwise false for the five listed datatypes and true for any
    /// other value, including a null datatype, which falls to the default branch.
    /// </summary>
    protected bool IsXml
    {
      get
      {
        if (XliffFile == null)
        {
          return false;
        }
        else if (mIsXml != null)
        {
          return (bool)mIsXml;
        }

        switch (XliffFile.Datatype)
        {
          case "css":
          case "x-mif":
          case "x-rtf":
          case "rtf":
          case "plaintext":
            mIsXml = false;
            break;
          default:
            mIsXml = true;
            break;
        }

        return (bool)mIsXml;
      }
    }

    public override bool UseRowNodes
    {
      get { return true; }
    }

    public override string TypeLabel
    {
      get { return "Translation Editor"; }
    }

    /// <summary>
    /// Pairs each source grid row with the tokenized string of the Segment held in its "Source"
    /// cell Tag; the cast throws if that Tag holds anything else.
    /// </summary>
    public override IEnumerable<KeyValuePair<DataGridViewRow, ITokenizedString>> SourceSegments
    {
      get
      {
        return SourceSegmentTable.Rows
          .Cast<DataGridViewRow>()
          .Select((DataGridViewRow row) => 
                  new KeyValuePair<DataGridViewRow, ITokenizedString>(row,
                      ((Segment)row.Cells["Source"].Tag).TokenizedString));
      }
    }

    public override IEnumerable<KeyValuePair<DataGridViewRow, ITokenizedString>> TargetSegments
    {
      get
      {
        return TargetSegmentTable.Rows
          .Cast<DataGridViewRow>()
          .Select(row => 
                  new KeyValuePair<DataGridViewRow, ITokenizedString>(row,
                      ((Segment)row.Cells["Translation"].Tag).TokenizedString));
      }
    }

    /// <summary>
    /// Lazily walks every translation unit, not just the loaded page, numbering suggestions from 0
    /// in harvest order.
    /// </summary>
    public override IEnumerable<ITranslationSuggestion> Translations
    {
      get
      {
        if (XliffFile == null)
        {
          yield break;
        }

        int total = 0;
        foreach (var tuple in HarvestSegmentPairs(XliffFile.TranslationUnits))
        {
          yield return new TranslationSuggestion(tuple.Item2.TokenizedString,
            tuple.Item3.TokenizedString, total++);
        }
      }
    }

    public LingoXliffEditor(LingoProject proj)
      : base(proj)
    {
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (disposing)
      {
        XliffFile = null;
      }
    }

    public override void Init()
    {
      base.Init();
    }

    protected override void PostInitCapabilities()
    {
      base.PostInitCapabilities();
    }

    /// <summary>
    /// While the UI is updating, the command is enabled only when a skeleton file exists, because
    /// the ignored words are stored there; otherwise the base command runs.
    /// </summary>
    protected override bool OnToolsSpellCheckIgnoredWordsDialogCommand(CommandContext cc)
    {
      if (cc.InUpdate)
      {
        cc.Enabled = XliffFile != null
          && XliffFile.Skeleton != null
          && XliffFile.Skeleton.DoesFileExist();
        return true;
      }

      return base.OnToolsSpellCheckIgnoredWordsDialogCommand(cc);
    }

    /// <summary>
    /// Skips the check (returns true) only when the two grids' first selected rows differ and the
    /// source grid does not have exactly one row selected; otherwise checks the target grid's first
    /// selected row with a fresh warning flag.
    /// </summary>
    protected bool ValidateTranslationUnit()
    {
      if (SourceSegmentTable.FirstSelectedRowIndex != TargetSegmentTable.FirstSelectedRowIndex
          && SourceSegmentTable.SelectedRows.Count != 1)
      {
        return true;
      }

      bool haveNotWarned = true;
      return ValidateTranslationUnit(TargetSegmentTable.FirstSelectedRowIndex,
        ref haveNotWarned);
    }

    /// <summary>
    /// Returns false only for an XML datatype whose translation at index fails to parse, warning at
    /// most once while the caller shares the same haveNotWarned flag across rows.
    /// </summary>
    protected bool ValidateTranslationUnit(int index, ref bool haveNotWarned)
    {
      if (!IsXml)
      {
        return true;
      }

      // Only the row that is first selected in the source grid is checked; any other index passes.
      if (SourceSegmentTable.FirstSelectedRowIndex != index)
      {
        return true;
      }

      try
      {
        TranslationUnit tu = TargetSegmentTable.Rows[index].Tag as TranslationUnit;
        // Wrapping in a dummy element lets plain text or several sibling tags parse as one
        // document; crossed tags such as "<b>x<i>y</b></i>" throw XmlException.
        XElement.Parse(String.Format("<d>{0}</d>", tu.Translation));
      }
      catch (XmlException)
      {
        if (haveNotWarned)
        {
          UA.ReportWarning("The tags in the translation are out of order.");
          haveNotWarned = false;
        }

        return false;
      }

      return true;
    }

    protected override void TargetSegmentTable_Click(object sender, EventArgs e)
    {
      base.TargetSegmentTable_Click(sender, e);
    }
    protected override void SourceSegmentTable_Click(object sender, EventArgs e)
    {
      base.SourceSegmentTable_Click(sender, e);
    }

    /// <summary>
    /// True means a problem was reported, by the base check or by the tag parse.
    /// </summary>
    internal override bool ReportTagProblem()
    {
      if (base.ReportTagProblem())
      {
        return true;
      }

      if (!ValidateTranslationUnit())
      {
        return true;
      }

      return false;
    }

    internal override bool ReportTagProblem(int index, ref bool haveNotWarned)
    {
      if (base.ReportTagProblem(index, ref haveNotWarned))
      {
        return true;
      }

      // A negative index names no row, so only the base check counts.
      if (index < 0)
      {
        return false;
      }

      if (!ValidateTranslationUnit(index, ref haveNotWarned))
      {
        return true;
      }

      return false;
    }

    protected override void LoadData()
    {
      LoadNodes();
    }

    /// <summary>
    /// The counters are raised before the grids are refilled so their handlers ignore the changes,
    /// and the finally block lowers them even if loading throws.
    /// </summary>
    protected override void LoadNodes()
    {
      try
      {
        Loading++;

        SourceSegmentTable.DisableOperations++;
        TargetSegmentTable.DisableOperations++;
        SourceSegmentTable.InSetSelection++;
        TargetSegmentTable.InSetSelection++;

        Rows.Clear();
        SourceSegmentTable.Rows.Clear();
        TargetSegmentTable.Rows.Clear();

        if (XliffFile != null)
        {
          var pairs = HarvestSegmentPairs(XliffFile.TranslationUnits);
          // Loads one page: with Offset 50 and RowsPerPage 25, harvested pairs 50 through 74
          // become rows.
          foreach (var pair in pairs.Skip(Offset).Take(RowsPerPage))
          {
            TranslationUnit translationUnit = pair.Item1;
            Segment sourceSegment = pair.Item2;
            Segment destinationSegment = pair.Item3;

            DataGridViewRow sourceRow = SpawnNewRow(SourceSegmentTable);
            DataGridViewRow destinationRow = SpawnNewRow(TargetSegmentTable);

            // Both rows carry the same TranslationUnit, so status changes made through either grid
            // reach one unit.
            sourceRow.Tag = translationUnit;

            destinationRow.Tag = translationUnit;
            destinationRow.Cells["SourceNode"].Value = translationUnit.ToXml();

            // Rows gets one entry per loaded pair, in the same order as the grid rows.
            Rows.Add(destinationSegment.TokenizedString);

            // Both cells take their status from the unit's Target state, even the source cell.
            LoadSegment(sourceSegment, sourceRow,
                "Source", translationUnit.Target.State);
            LoadSegment(destinationSegment, destinationRow,
                "Translation", translationUnit.Target.State);
          }

          CacheSuggestions();
        }
      }
      finally
      {
        SourceSegmentTable.DisableOperations--;
        TargetSegmentTable.DisableOperations--;
        SourceSegmentTable.InSetSelection--;
        TargetSegmentTable.InSetSelection--;

        Loading--;
      }
    }

    /// <summary>
    /// An empty target falls back to seg-source, then to source, so an untranslated unit shows its
    /// source text as the translation. Zip stops at the shorter list: three source segments against
    /// two target segments yield two pairs.
    /// </summary>
    IEnumerable<Tuple<TranslationUnit, Segment, Segment>> HarvestSegmentPairs(
      IEnumerable<TranslationUnit> units)
    {
      foreach (TranslationUnit translationUnit in units)
      {
        TranslatableContent destinationContent = translationUnit.Target;
        if (destinationContent.IsEmpty)
        {
          destinationContent = translationUnit.SegSource ?? translationUnit.Source;
        }

        IEnumerable<Segment> sourceSegments = translationUnit.Source.AtSegmentElements();
        IEnumerable<Segment> destinationSegments = destinationContent.AtSegmentElements();

        var zipped = sourceSegments.Zip(destinationSegments,
            (seg1, seg2) => new Tuple<TranslationUnit, Segment, Segment>(
              translationUnit, seg1, seg2));

        foreach (var row in zipped)
        {
          yield return row;
        }
      }
    }

    /// <summary>
    /// Statuses not listed, such as Approved, become Final; Final is not handled in
    /// TargetState2SegmentStatus and comes back as Untranslated.
    /// </summary>
    static TargetState SegmentStatus2TargetState(SegmentStatus status)
    {
      switch (status)
      {
        case SegmentStatus.Untranslated:
          return TargetState.InitialTranslation;

        case SegmentStatus.TranslationOk:
          return TargetState.Translated;

        case SegmentStatus.InsufficientMatch:
          return TargetState.NeedsAdaptation;

        case SegmentStatus.MachineTranslated:
          return TargetState.NeedsTranslation;

        default:
          return TargetState.Final;
      }
    }

    /// <summary>
    /// Exact, Translated and NeedsReviewAdaptation all collapse to TranslationOk; any unlisted
    /// state reads as Untranslated.
    /// </summary>
    static SegmentStatus TargetState2SegmentStatus(TargetState state)
    {
      switch (state)
      {
        case TargetState.NeedsReviewAdaptation:
          return SegmentStatus.TranslationOk;

        case TargetState.SignedOff:
          return SegmentStatus.Approved;

        case TargetState.NeedsTranslation:
          return SegmentStatus.MachineTranslated;

        case TargetState.NeedsAdaptation:
          return SegmentStatus.InsufficientMatch;

        case TargetState.Translated:
          return SegmentStatus.TranslationOk;

        case TargetState.InitialTranslation:
          return SegmentStatus.Untranslated;

        case TargetState.Exact:
          return SegmentStatus.TranslationOk;

        default:
          return SegmentStatus.Untranslated;
      }
    }

    void LoadSegment(Segment seg, DataGridViewRow row, string columnName,
        TargetState state)
    {
      // Trailing whitespace is trimmed for display; the Segment in the Tag keeps the full
      // tokenized string for GetRowColumn and SetRowColumn.
      row.Cells[columnName].Value = seg.DisplayString.TrimEnd();
      row.Cells[columnName].Tag = seg;

      SegmentStatus status = TargetState2SegmentStatus(state);
      // With a translation memory attached, any status other than TranslationOk becomes
      // NeedsFuzzyTranslation; NeedsAdaptation maps to InsufficientMatch and then to
      // NeedsFuzzyTranslation.
      if (status != SegmentStatus.TranslationOk
          && TranslationMemory != null)
      {
        status = SegmentStatus.NeedsFuzzyTranslation;
      }
      SetProposedStatus(row.Index, SegmentStatus.Untranslated, status);
    }

    /// <summary>
    /// The source index is converted to the target grid's display index so the status is written
    /// into the unit of the row actually shown, before the base updates the grid.
    /// </summary>
    protected override void SetSourceRowStatus(int srcIndex, SegmentStatus status)
    {
      int index = TargetSegmentTable.SourceIndex2DisplayIndex(srcIndex);
      TranslationUnit tu = TargetSegmentTable.Rows[index].Tag
        as TranslationUnit;
      tu.Target.State = SegmentStatus2TargetState(status);

      base.SetSourceRowStatus(srcIndex, status);
    }

    public override void SetColumn(XmlNode root, string attribute, string value)
    {
      // For Translation the node's inner XML is replaced outright, so tags in value become child
      // nodes; null or empty clears the node.
      if (attribute == "Translation")
      {
        string encodedXml = String.IsNullOrEmpty(value) ? String.Empty : value.ToString();
        root.InnerXml = encodedXml;
        return;
      }

      base.SetColumn(root, attribute, value);
    }

    protected override object SetRowColumn(int index, string attribute,
      PropertyPath rootpath, object value)
    {
      // Writes the state into the unit, highlights the row, and stores the status in both the cell
      // Value and Tag; the status is returned to the caller.
      if (attribute == "SegmentStatus")
      {
        SegmentStatus status = (SegmentStatus)value;
        TranslationUnit tu = TargetSegmentTable.Rows[index].Tag as 
          TranslationUnit;
        tu.Target.State = SegmentStatus2TargetState(status);

        PaneView.HighlightRowStatus(index, status);

        TargetSegmentTable[attribute, index].Value = status;
        TargetSegmentTable[attribute, index].Tag = status;

        return status;
      }

      if (attribute == "Translation")
      {
        ITokenizedString tokenizedString;
        // Null becomes an empty string, an ITokenizedString is used as is, and anything else is
        // parsed as XLIFF markup from its text.
        if (value == null)
        {
          tokenizedString = TokenizedString.Empty;
        }
        else if (value is ITokenizedString)
        {
          tokenizedString = value as ITokenizedString;
        }
        else
        {
          tokenizedString = TokenizedString.CreateFromXliff(value.ToString());
        }
        
        Segment seg = TargetSegmentTable[attribute, index].Tag as Segment;
        seg.TokenizedString = tokenizedString;

        // Only a selected row updates NewTranslation.
        if (TargetSegmentTable.Rows[index].Selected)
        {
          NewTranslation = tokenizedString;
        }

        // The returned trimmed text matches what LoadSegment shows.
        return seg.DisplayString.TrimEnd();
      }

      return base.SetRowColumn(index, attribute, rootpath, value);
    }

    public override object GetColumn(XmlNode root, string attribute)
    {
      if (attribute == "Translation")
      {
        // Only elements have inner XML to return; any other node type gives null.
        if (root.NodeType != XmlNodeType.Element)
        {
          return null;
        }

        return root.InnerXml;
      }

      return base.GetColumn(root, attribute);
    }

    protected override object GetRowColumn(int index, string attribute,
      PropertyPath rootpath)
    {
      // Both columns return the tokenized string from the Segment in the cell Tag rather than the
      // displayed, trimmed text.
      if (attribute == "Source")
      {
        return ((Segment)SourceSegmentTable[attribute, index].Tag)
            .TokenizedString;
      }
      else if (attribute == "Translation")
      {
        return ((Segment)TargetSegmentTable[attribute, index].Tag)
            .TokenizedString;
      }

      return base.GetRowColumn(index, attribute, rootpath);
    }

    protected override void OpenDocument(IUrl url)
    {
      try
      {
        // A load failure is reported and nothing else is opened.
        XliffFile = XliffFile.GetXliff(Project.GetTargetUrl(url),
          SourceLanguage, TargetLanguage);
      }
      catch (Exception e)
      {
        UA.ReportException(String.Format(
          "Failed to load XLIFF for {0}\n\n{1}", url.Name, e.Message));
        return;
      }

      LoadIgnoredWords();

      // Order of preference: an existing file property file, then an XML rendition for PowerPoint
      // or Word files, then the URL itself if it is XML; any other file opens no base document.
      IUrl xlfSkeletonFile = FileSystem.Shared.GetFilePropertyFile(url);
      if (xlfSkeletonFile.DoesFileExist())
      {
        base.OpenDocument(xlfSkeletonFile);
        return;
      }

      if (url.HasExtensionIn("ppt;pptx;doc;docx"))
      {
        // Reached when GetXliff returned null without throwing; an extension starting with "pp"
        // names PowerPoint, any other listed one names Word.
        if (XliffFile == null)
        {
          string appname = url.Extension.StartsWith("pp")
            ? "PowerPoint" : "Word";
          UA.ReportException(String.Format(
            "Unable to open this file because {0} is not installed.", appname));
          return;
        }

        IUrl original = XliffFile.Original;
        // For an original named "deck.pptx" the XML rendition "deck.pptx.xml" is opened.
        if (!original.HasExtensionIn("xml"))
        {
          original = original.AddExtension("xml");
        }

        base.OpenDocument(original);
        return;
      }

      // Normal xml, non word or powerpoint
      if (XmlDocumentWrapper.IsXmlFile(url))
      {
        base.OpenDocument(url);
      }
    }

    protected virtual void LoadIgnoredWords()
    {
      // The ignored words start empty, so a file with no XLIFF or skeleton does not keep words
      // from the file opened before it.
      IgnoredWords = new IgnoredWordsDictionary();
      if (XliffFile == null || !XliffFile.Skeleton.DoesFileExist())
      {
        return;
      }

      XmlNode node = null;
      // XML originals read the skeleton as XML without its DOCTYPE and CSS originals read it
      // through CatapultCssFile; any other type leaves node null and the list empty.
      if (XmlDocumentWrapper.IsXmlFile(XliffFile.Original))
      {
        var xml = new XmlDocument();
        XmlDocumentWrapper.LoadWithoutDocType(xml,
            XliffFile.Skeleton);
        node = xml.DocumentElement;
      }
      else if (XliffFile.Original.HasExtensionIn(
        CatapultCssFile.ExtensionList))
      {
        var css = new CatapultCssFile(
          (CatapultProject)null);
        css.Load(XliffFile.Skeleton);
        node = css.XmlRoot;
      }

      if (node == null)
      {
        return;
      }

      // The words come from the TorbeTra ignoredWords attribute on the root; a missing attribute
      // gives an empty string.
      string words = XmlNodeWrapper.GetTorbeTraAttributeString(node,
          "ignoredWords", String.Empty);
      IgnoredWords.Load(words);
    }

    public override bool Save()
    {
      if (XliffFile != null)
      {
        // A tag problem stops the save before anything is written, and false is returned.
        if (ReportTagProblem())
        {
          return false;
        }

        // A modified file still marked Untranslated moves to InProgress; other statuses stay as
        // they are.
        if (Modified > 0
            && Project.GetTranslationStatus(CurrentUrl)
            .Equals(FileTranslationStatus.Untranslated))
        {
          Project.SetTranslationStatus(CurrentUrl,
            FileTranslationStatus.InProgress);
        }

        // The XLIFF is saved before the skeleton, then the base save runs last.
        XliffFile.Save();

        SaveIgnoredWords(XliffFile.Skeleton);
      }

      return base.Save();
    }

    protected virtual void SaveIgnoredWords(IUrl ignoredWordHolder)
    {
      if (!ignoredWordHolder.DoesFileExist())
      {
        return;
      }

      // The type is judged from the holder's path minus its last extension, so "style.css.ext" is
      // checked as "style.css".
      IUrl url = ignoredWordHolder.RemoveExtension();

      if (url.HasExtensionIn(CatapultCssFile.ExtensionList))
      {
        var css = new CatapultCssFile((CatapultProject)null);
        css.Load(ignoredWordHolder);
        if (css.XmlRoot != null)
        {
          XmlNodeWrapper.SetTorbeTraAttributeString(css.XmlRoot,
              "ignoredWords", IgnoredWords.ToString());
          css.Save();
        }

        return;
      }

      // Holders that are neither CSS nor XML keep no ignored words.
      if (!XmlDocumentWrapper.IsXmlFile(url))
      {
        return;
      }

      XNamespace ns = XNamespace.Get(XmlDocumentWrapper.TorbeTraURI);
      XName name = ns + "ignoredWords";

      // The skeleton is reread from disk here, so only the root attributes set below change.
      XDocument xml = new XDocument().Load(ignoredWordHolder);
      // Declaring the TorbeTra prefix on the root makes the attribute below use that prefix when
      // written.
      xml.Root.SetAttributeValue(XNamespace.Xmlns + "TorbeTra",
          XmlDocumentWrapper.TorbeTraURI);
      xml.Root.SetAttributeValue(name, IgnoredWords.ToString());
      xml.Save(ignoredWordHolder.ToFileSystemPath());
    }

    /// <summary>
    /// Only image extensions save, and they go to their file property file; any other URL reports
    /// success without writing.
    /// </summary>
    public override bool SaveTo(IUrl url)
    {
      if (url.HasExtensionIn(LingoProject.ImageExtensionList))
      {
        IUrl xlfSkeletonFile = FileSystem.Shared.GetFilePropertyFile(url);
        return base.SaveTo(xlfSkeletonFile);
      }

      return true;
    }

    /// <summary>
    /// With no document open, an empty stream is returned instead of calling the base.
    /// </summary>
    public override MemoryStream SaveToMemory(IUrl url)
    {
      if (Document != null)
      {
        return base.SaveToMemory(url);
      }

      return new MemoryStream();
    }
  }
}
