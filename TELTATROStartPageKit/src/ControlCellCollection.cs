/*
 * Keeps a cell list and its owner's child controls in step: each inserted cell is added to the
 * owner's Controls, clearing removes them all, and either change lays the owner out again.
 */
using System.Collections.ObjectModel;
using TELTATRO.AppKit;

namespace TELTATRO.StartPageKit
{
    /// <summary>
    /// The cells of a RoundCornerCellControl; adding one shows it there, clearing takes them all out.
    /// </summary>
    public class ControlCellCollection : Collection<ControlCell>
    {
        readonly RoundCornerCellControl mOwner;

        internal ControlCellCollection(RoundCornerCellControl owner)
        {
            mOwner = owner;
        }

        protected override void InsertItem(int index, ControlCell item)
        {
            base.InsertItem(index, item);
            mOwner.Controls.Add(item);
            mOwner.PerformLayout();
        }

        protected override void ClearItems()
        {
            // The cells are taken out of Controls while the list still holds them, because after
            // base.ClearItems there is nothing left to walk.
            foreach (ControlCell cell in this)
            {
                mOwner.Controls.Remove(cell);
            }
            base.ClearItems();
            mOwner.PerformLayout();
        }
    }
}
