/*
 * Holds a Table's Column objects and mirrors them in the table's checked list control. Add builds
 * a CheckedListBoxItem from the column text and binds it to the column; when a parent exists, it
 * adds the item to the control and records the column's tag through SetTag with the table's
 * ItemTags. Remove and Clear update both; the indexer setter changes only the list.
 */
using System;
using System.Collections;
using DevExpress.XtraEditors.Controls;

namespace Kingdee.BOS.SQLDesigner
{
	/// <summary>
	/// Date: 2003/11/14
	/// Note:数据库表中列的相关操作
	/// </summary>
    public class ColumnCollection : CollectionBase
	{
		private Table parent;
        //绑定到控件
		public ColumnCollection(Table list)
		{
			parent = list;
		}

		public void Add(Column col)
		{
			CheckedListBoxItem item = new CheckedListBoxItem(col.Text);
            col.BindListItem(item);
			List.Add(col);
			
            //add to parent
            if (parent != null)
            {
                parent._tableList.Items.Add(item);                

                item.SetTag(col.Tag, parent.ItemTags);
            }            
		}

		public Column GetAt(int i)
		{
			// An index at or past Count yields null.
			if(i >= this.Count)
				return null;
			return (Column)List[i];
		}

		public void Remove(Column col)
		{
			List.Remove(col);
            //remove from parent
            if (parent != null)
            {
                parent._tableList.Items.Remove(col.Text);
            }
		}

		public void Clear()
		{
			List.Clear();
            if (parent != null)
            {
                parent._tableList.Items.Clear();
                parent.ItemTags.Clear();
            }
		}

		public bool Contains(Column obj)
		{
			return List.Contains(obj);
		}

		// -------------
		public Column this[int index]
		{
			get{return (Column)List[index];}
			set{List[index]=value;}
		}

        //获取指定列的索引,用名字查找
        public virtual int GetIndex(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Column p = List[i] as Column;
                // Names match ignoring case, so "Orders" finds "orders"; the first match wins and
                // -1 means none.
                if (String.Compare(p.Name, name, true) == 0)
                    return i;                
            }
            return -1;
        }
    }
}
