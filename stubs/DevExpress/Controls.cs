// Stand-in for the DevExpress checked list items and their events: only the members that
// Kingdee.BOS.SQLDesigner calls, on top of System.Windows.Forms.
using System;
using System.Collections;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default = 0,
        Style3D = 1,
    }

    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

    /// <summary>
    /// Raised after the check state of a row changed, by the user or by code.
    /// </summary>
    public class ItemCheckEventArgs : EventArgs
    {
        private readonly int index;
        private readonly CheckState state;

        public ItemCheckEventArgs(int index, CheckState state)
        {
            this.index = index;
            this.state = state;
        }

        public int Index
        {
            get { return index; }
        }

        public CheckState State
        {
            get { return state; }
        }
    }

    /// <summary>
    /// One row of a CheckedListBoxControl. Equality is by reference, so an item can be a dictionary
    /// key; a change of Value or CheckState repaints its row, and a change of CheckState raises
    /// the list's ItemCheck.
    /// </summary>
    public class CheckedListBoxItem
    {
        private object value;
        private CheckState checkState;
        internal CheckedListBoxControl owner;

        public CheckedListBoxItem(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; Repaint(); }
        }

        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                if (checkState == value)
                    return;
                checkState = value;
                Repaint();
                if (owner != null)
                    owner.OnItemCheck(this);
            }
        }

        private void Repaint()
        {
            if (owner != null)
                owner.InvalidateItem(this);
        }

        public override string ToString()
        {
            return value == null ? string.Empty : value.ToString();
        }
    }

    /// <summary>
    /// The rows of a CheckedListBoxControl, kept in the list box's own items.
    /// </summary>
    public class CheckedListBoxItemCollection : IEnumerable
    {
        private readonly CheckedListBoxControl owner;

        internal CheckedListBoxItemCollection(CheckedListBoxControl owner)
        {
            this.owner = owner;
        }

        private ListBox.ObjectCollection List
        {
            get { return owner.ListItems; }
        }

        public int Count
        {
            get { return List.Count; }
        }

        public CheckedListBoxItem this[int index]
        {
            get { return (CheckedListBoxItem)List[index]; }
        }

        public int Add(CheckedListBoxItem item)
        {
            item.owner = owner;
            return List.Add(item);
        }

        /// <summary>
        /// Removes the given item, or else the first item whose Value equals the given object.
        /// </summary>
        public void Remove(object item)
        {
            CheckedListBoxItem found = item as CheckedListBoxItem;
            if (found == null || !List.Contains(found))
            {
                found = null;
                foreach (CheckedListBoxItem each in List)
                {
                    if (Equals(each.Value, item))
                    {
                        found = each;
                        break;
                    }
                }
            }
            if (found == null)
                return;
            List.Remove(found);
            found.owner = null;
        }

        public void Clear()
        {
            foreach (CheckedListBoxItem item in List)
                item.owner = null;
            List.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return List.GetEnumerator();
        }
    }
}
