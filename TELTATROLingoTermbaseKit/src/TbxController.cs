/*
 * Holds the state that TBX controllers share: the source file or URL, the target termbase, and
 * counters that only subclasses may set.
 */
using TELTATRO.SqlKit;
using TELTATRO.CoreKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoTermbaseKit
{
    public abstract class TbxController : Controller
    {
        public TBXFile TbxFile { get; set; }

        public Termbase Termbase { get; set; }

        public int NewConceptCount { get; protected set; }
        public int NewTermCount { get; protected set; }

        public IUrl Url { get; set; }

        public int ExceptionCount { get; protected set; }
        public int WarningCount { get; protected set; }
    }
}
