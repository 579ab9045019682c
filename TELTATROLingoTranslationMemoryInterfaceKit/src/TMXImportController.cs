using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// Adds the segment pairs of a TMX file to a Lingo translation memory in one transaction: each
    /// unit gives its source variant paired with each other variant, stored beside any other
    /// translation of the same source (OverwriteMode.None). DoThreadedJob returns the number of
    /// pairs added.
    /// </summary>
    public class TMXImportController : Controller
    {
        readonly IUrl mTmxFile;
        readonly ITranslationMemoryController mTarget;

        public TMXImportController(IUrl tmxFile, ITranslationMemoryController target)
        {
            mTmxFile = tmxFile;
            mTarget = target;
        }

        public override object DoThreadedJob(object arg)
        {
            var memory = mTarget as LingoTranslationMemoryController;
            if (memory == null)
                throw new InvalidOperationException("TMX files can be imported into a Lingo translation memory only.");
            List<XmlElement> units = TMXFile.Load(mTmxFile).TranslationUnits.ToList();
            int added = 0, pairs = 0;
            SetProgress(0, units.Count);
            memory.InTransaction(() =>
            {
                foreach (XmlElement tu in units)
                {
                    ThrowOnAborted();
                    foreach (StoredUnit unit in TMXFile.ReadPairs(tu))
                    {
                        if (unit.SourceText.Length == 0 || unit.TargetText.Length == 0)
                            continue;
                        unit.Id = 0;
                        pairs++;
                        if (memory.Upload(unit, OverwriteMode.None).Status == UploadStatus.Added)
                            added++;
                    }
                    IncProgress(1);
                }
            });
            ExecContext.LogStandard("Imported {0} of {1} segment pairs from {2}.", added, pairs, mTmxFile.ToUIString());
            return added;
        }
    }
}
