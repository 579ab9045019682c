using System;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// Writes every segment pair of a Lingo translation memory to a TMX file, one unit per pair.
    /// DoThreadedJob returns the number of units written.
    /// </summary>
    public class TMXExportController : Controller
    {
        readonly ITranslationMemoryController mSource;
        readonly IUrl mTmxFile;

        public TMXExportController(ITranslationMemoryController source, IUrl tmxFile)
        {
            mSource = source;
            mTmxFile = tmxFile;
        }

        public override object DoThreadedJob(object arg)
        {
            var memory = mSource as LingoTranslationMemoryController;
            if (memory == null)
                throw new InvalidOperationException("Only a Lingo translation memory can be exported to TMX.");
            var tmx = new TMXFile();
            int count = 0;
            SetProgress(0, memory.CountUnits());
            memory.ForEachUnit(unit =>
            {
                ThrowOnAborted();
                unit.Id = 0;
                tmx.Add(unit);
                count++;
                IncProgress(1);
            });
            tmx.Save(mTmxFile);
            ExecContext.LogStandard("Exported {0} translation units to {1}.", count, mTmxFile.ToUIString());
            return count;
        }
    }
}
