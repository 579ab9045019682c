// Stands in for the box renderer's edit history (TELTATRO.XmlTextApi): the stand-in's views show
// only, so no operation runs in them and these events are not raised.
using System;

namespace TELTATRO.XmlTextApi
{
    /// <summary>
    /// The edit history of a box view: an event follows each operation done, undone or redone.
    /// </summary>
    public class BoxOperationManager
    {
        public event EventHandler<OperationEventArgs> AfterDo;

        public event EventHandler<OperationEventArgs> AfterUndo;

        public event EventHandler<OperationEventArgs> AfterRedo;
    }
}
