using System;

namespace TELTATRO.XmlTextApi
{
    /// <summary>
    /// Tells of an operation done, undone or redone in a box view.
    /// </summary>
    public class OperationEventArgs : EventArgs
    {
        public string OperationName { get; private set; }
    }
}
