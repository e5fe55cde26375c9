using System;
using System.IO;
using System.Windows.Forms;

using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// MSQueryBuilder specific Column class.  Used to hold column
    /// name and text data, and whether or not it has been selected.  Also
    /// has a reference to it's corresponding ListBox.Items entry for syncing
    /// the status within both objects.
    /// </summary>
    public class Column : IPersists
    {
        string name;
        string text;
        bool selected;
        Object tag;
        string aliasName;
        internal DevExpress.XtraEditors.Controls.CheckedListBoxItem lstItem;
        string tableid;

        public Column()
        {
            name = string.Empty;
            text = string.Empty;
            selected = false;
            tag = null;
            aliasName = "";
        }

        public string Text
        {
            get { return text; }
            // Assigning the same text does nothing. A real change is pushed to the bound list
            // item, after the stored flag takes the item's check state, so the user's check stays.
            set { if ( text == value ) return; text = value; selected = Selected; Onchanged(); }
        } 

        public string Name
        {
            get { return name; }
            // Null is stored as string.Empty.
            set { if ( name == value ) return; name = ( value == null ) ? string.Empty : value; }
        }
        public string TableID
        {
            get { return tableid; }
            set { tableid = value; }
        }
        public bool Selected
        {
            get
            {
                // Once bound, the list item's check state decides. Indeterminate counts as
                // unselected, and the stored flag only applies before binding.
                if ( lstItem != null )
                    return lstItem.CheckState == CheckState.Checked;
                else
                    return selected;
            }
            // The early return compares with the effective state, so after the user toggles the
            // item, assigning the other state still reaches the item.
            set { if ( Selected.Equals( value ) ) return; selected = value; Onchanged(); }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public string AliasName
        {
            get { return this.aliasName; }
            set { this.aliasName = value; }
        }

        /// <summary>
        /// Internal procedure for binding an item within the items collection to the class data.
        /// </summary>
        /// <param name="item">ListBoxItem placed in Items collection, associated to these properties</param>
        internal void BindListItem( DevExpress.XtraEditors.Controls.CheckedListBoxItem item )
        {
            // The item's state is set before lstItem is stored, so Selected still reads the stored
            // flag here. From then on the item decides.
            if ( Selected == true )
                item.CheckState = CheckState.Checked;
            else
                item.CheckState = CheckState.Unchecked;
            lstItem = item;
        }

        /// <summary>
        /// Internal procedure used to synchronize data changes with the binded ListBox
        /// control.
        /// </summary>
        private void Onchanged()
        {
            if ( lstItem != null )
            {
                // The item's Value must be non-null here. It is rewritten only when it differs
                // from text.
                if ( lstItem.Value.ToString() != text )
                    lstItem.Value = text;
                // Reapplies the stored flag, which the Text setter first takes from the item.
                if ( selected == true )
                    lstItem.CheckState = CheckState.Checked;
                else
                    lstItem.CheckState = CheckState.Unchecked; 
            }
        }

        /// <summary>
        /// Returns internal column text value
        /// </summary>
        /// <returns>Column text value</returns>
        public override string ToString()
        {
            return text;
        }

        public virtual int getClassId()
        {
            return (int) ClassId.Column;
        }

        /// <summary>
        /// Write order is the format, and loadFrom must read in the same order. Selected writes the
        /// effective state, and TableID must be set because BinaryWriter rejects a null string.
        /// </summary>
        public virtual void saveTo(BinaryWriter writer, PersistContext ctx) 
        {
            writer.Write(name);
            writer.Write(text);
            writer.Write(Selected);
            writer.Write(TableID);
        }

        public virtual void loadFrom(BinaryReader reader, PersistContext ctx) 
        {
            // name and text go straight into fields without syncing. Selected goes through its
            // setter, which syncs a bound item only when its state changes.
            name = reader.ReadString();
            text = reader.ReadString();
            this.Selected = reader.ReadBoolean();
            this.TableID = reader.ReadString();
        }

        /// <summary>
        /// saveTo writes no object references, so there is nothing to resolve.
        /// </summary>
        public virtual void setReference(int refId, IPersists obj) 
        {
        }
    }
}
