/*
 * Keeps the ERDesigner's Arrow list, its currentArrow and its repaint in step: Add, Remove and
 * Clear update currentArrow and invalidate the designer, while the indexer setter changes only the
 * list. For persistence, saveTo writes the count and then one reference per arrow, using the
 * arrow's position as the id. loadFrom reads the count and adds a null slot before each
 * loadReference, so setReference can store the resolved arrow at that index.
 */
using System;
using System.Collections;
using System.IO;

namespace Kingdee.BOS.SQLDesigner
{
    public class ArrowCollection : CollectionBase, IPersists
	{
		private ERDesigner _parent;
		public ArrowCollection(ERDesigner parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// Every arrow already listed is deselected by writing the field directly, so no select
		/// event fires for them; currentArrow changes only when the new arrow comes in selected.
		/// </summary>
		public void Add(Arrow a)
		{
            if (a.Selected)
                _parent.currentArrow = a;

            for (int i = 0; i < List.Count; i++)
            {
                Arrow a2 = (Arrow)List[i];
                a2.selected = false;
            }

			List.Add(a);
			_parent.Invalidate();
		}

		public Arrow GetAt(int i)
		{
			// An index at or past Count gives null; a negative index reaches List and throws
			// ArgumentOutOfRangeException.
			if(i >= this.Count)
				return null;

			return (Arrow)List[i];
		}

		public void Remove(Arrow a)
		{
            if (a == _parent.currentArrow)
                _parent.currentArrow = null;
			List.Remove(a);
			_parent.Invalidate();
		}

		public void Clear()
		{
            // As in Remove, the designer keeps no current arrow that has left the list.
            _parent.currentArrow = null;
			List.Clear();
			_parent.Invalidate();
		}

		public bool Contains(Arrow obj)
		{
			return List.Contains(obj);
		}

        private bool EqualArrow(Arrow arrow, Arrow arrDst)
        {
            Table panelOrigin = arrDst.Origin;
            int originIndex = arrDst.OriginIndex;
            Table panelDst = arrDst.Destination;
            int destinationIndex = arrDst.DestinationIndex;

            // Matches in either direction: an arrow from A column 1 to B column 2 equals one from
            // B column 2 to A column 1.
            if ((arrow.Origin == panelOrigin && 
                arrow.OriginIndex == originIndex &&
                arrow.Destination == panelDst && 
                arrow.DestinationIndex == destinationIndex) 
                ||
                (arrow.Destination == panelOrigin && 
                arrow.DestinationIndex == originIndex &&
                arrow.Origin == panelDst && 
                arrow.OriginIndex == destinationIndex) )
            {
                return true;
            }

            return false;
        }

		// Properties
		// ======================================================
		public int Capacity
		{
			get{ return this.InnerList.Capacity;}
			set{ this.InnerList.Capacity=value;}
		}

		// -------------
		public Arrow this[int index]
		{
			get{return (Arrow)List[index];}
			set{List[index]=value;}
		}

        #region  持久化处理
        //类ID
        public virtual int getClassId() { return 1; }
        // 实例数据写出。
        public virtual void saveTo(BinaryWriter writer, PersistContext ctx)
        {
            writer.Write(this.List.Count);
            for (int i = 0; i < this.List.Count; i++)
                ctx.saveReference(this, (Arrow)this.List[i], i);//引用操作
        }

        // 实例数据读出。
        public virtual void loadFrom(BinaryReader reader, PersistContext ctx)
        {
            int cSize = reader.ReadInt32();                
            // Presizing to the stored count avoids regrowth while the slots are added.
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
        }       

        #endregion        
	}
}
