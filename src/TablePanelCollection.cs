/*
 * Holds an ERDesigner's Table controls and keeps the designer's Controls in step: Add and Remove
 * change both. Every removal through List runs OnRemoveComplete, which hands the table to the
 * designer's RemoveTableArrow. Persistence mirrors ArrowCollection, using the list position as the
 * reference id and null slots that setReference fills in; setReference also adds each loaded table
 * to Controls.
 */
using System;
using System.Collections;
using System.IO;

namespace Kingdee.BOS.SQLDesigner
{
    public class TablePanelCollection : CollectionBase, IPersists
	{
		private ERDesigner _parent;

		public TablePanelCollection(ERDesigner parent)
		{
			_parent = parent;
		}

		public void Add(Table a)
		{
			List.Add(a);
			_parent.Controls.Add(a);
		}

		public Table GetAt(int i)
		{
			if(i >= this.Count)
				return null;
			return (Table)List[i];
		}

		public void Remove(Table a)
		{
			List.Remove(a);
			_parent.Controls.Remove(a);
		}

		public bool MoveFirst(Table a)
		{
			int nIndex = this.List.IndexOf(a);
			// A table that is already first gives false; otherwise the table moves to the front,
			// so [A, B, C] with C becomes [C, A, B].
			if(nIndex == 0) return false;
			
			// InnerList moves the panel without OnRemoveComplete, which would take its arrows.
			this.InnerList.Remove(a);
			this.InnerList.Insert(0, a);
			return true;
		}

		public void Clear()
		{
			_parent.SuspendLayout();
			// Removing one at a time from the end keeps lower indices valid and runs each table's
			// arrow cleanup; the layout suspension batches the control removals.
			for(int i=this.Count-1; i>=0; i--)
			{	
				this.Remove( this[i] );			
			}
			_parent.ResumeLayout();
		}

		protected override void OnRemoveComplete (int index, object value) 
		{
			Table tbl = value as Table;
			if (tbl != null)
			{
				_parent.RemoveTableArrow(tbl);
			}
		}

		public bool Contains(Table obj)
		{
			return List.Contains(obj);
		}

		// Properties
		// ======================================================
		public int Capacity
		{
			get{ return this.InnerList.Capacity;}
			set{ this.InnerList.Capacity=value;}
		}

		// -------------
		public Table this[int index]
		{
			get{return (Table)List[index];}
			set{List[index]=value;}
		}

        #region  持久化处理
        //类ID
        public virtual int getClassId() { return 2; }
        // 实例数据写出。
        public virtual void saveTo(BinaryWriter writer, PersistContext ctx)
        {
            writer.Write(this.List.Count);
            for (int i = 0; i < this.List.Count; i++)
                ctx.saveReference(this, (Table)this.List[i], i);//引用操作
        }

        // 实例数据读出。
        public virtual void loadFrom(BinaryReader reader, PersistContext ctx)
        {
            int cSize = reader.ReadInt32();
            this.InnerList.Capacity = cSize;
            for (int i = 0; i < cSize; i++)
            {
                this.InnerList.Add(null);
                ctx.loadReference(this);
            }
        }
        // 引用（指针）的占座
        // 被 ctx 回调赋值。
        public virtual void setReference(int refId, IPersists obj)
        {
            this.InnerList[refId] = obj;
            // Loaded tables reach Controls here, since loadFrom fills InnerList without calling
            // Add.
            _parent.Controls.Add((Table )obj);
        } 
        //按TableId查找
        public virtual Table GetByTableID(string tableId)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Table p = this.List[i] as Table;
                // TableID matches ignoring case; the first match is returned, or null if there is
                // none.
                if (String.Compare(p.TableID, tableId, true) == 0)
                {
                    return this.List[i] as Table;
                }
            }
            return null;
        }
        #endregion
	}
}
