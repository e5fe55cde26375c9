using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace Kingdee.BOS.SQLDesigner
{
	/// <summary>
	/// Carries the checked list item, its new check state, and whether the change applies to all
	/// items.
	/// </summary>
	public class TableItemCheckEventArgs
	{
        private CheckedListBoxItem item;
        private CheckState state;
        private bool isAll;

        public TableItemCheckEventArgs(CheckedListBoxItem item, CheckState state, bool isAll)
		{
			this.item = item;
            this.state = state;
            this.isAll = isAll;
		}

        public CheckedListBoxItem Item
		{
			set{ item = value; }
			get{ return item; }
		}

        public CheckState State
        {
            set { state = value; }
            get { return state; }
        }

        public bool IsAll
        {
            set { isAll = value; }
            get { return isAll; }
        }
	}
}
