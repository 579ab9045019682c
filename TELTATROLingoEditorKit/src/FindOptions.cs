/*
 * Flag bits for find options; combine MatchCase and MatchWholeWord with bitwise OR.
 */
using System;

namespace TELTATRO.LingoEditorKit
{
    [Flags]
    public enum FindOptions
    {
        None = 0x00,

        MatchCase = 0x01,

        MatchWholeWord = 0x02
    }
}
