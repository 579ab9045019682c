/*
 * An undoable Change that writes every path in a PropertyBag onto an IPropertyHolder. Do records
 * each old value just before setting the new one, and Undo writes those old values back; Undo
 * therefore relies on Do having run first.
 */
using System.Collections.Generic;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Sets the values of a property bag on a property holder; Undo sets the values they had.
    /// </summary>
    public class PropertyChange : Change
    {
        readonly IPropertyHolder mHolder;
        readonly PropertyBag mBag;
        readonly List<KeyValuePair<PropertyPath, object>> mOldValues = new List<KeyValuePair<PropertyPath, object>>();

        public PropertyChange(IPropertyHolder holder, PropertyBag bag)
        {
            mHolder = holder;
            mBag = bag;
        }

        public override void Do()
        {
            // Cleared so that a repeated Do after an Undo records the values as they are at that
            // moment.
            mOldValues.Clear();
            foreach (PropertyPath path in mBag)
            {
                // A property with no value is recorded as null, the default given here, and Undo
                // sets null back.
                mOldValues.Add(new KeyValuePair<PropertyPath, object>(path, mHolder.TryGetProperty(path, null)));
                mHolder.SetProperty(path, mBag[path]);
            }
        }

        public override void Undo()
        {
            // Restores in the reverse of the order Do set them.
            for (int i = mOldValues.Count - 1; i >= 0; i--)
                mHolder.SetProperty(mOldValues[i].Key, mOldValues[i].Value);
        }
    }
}
