using System.Collections.Generic;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Entries for a list control.
    /// </summary>
    public class DialogItemList : List<DialogItem>
    {
    }
}
