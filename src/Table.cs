/*
 * Shows one database table as a bordered panel with a title label, a header check box and a
 * checked list of its columns, and turns mouse, drag and key input on those parts into calls on
 * the owning designer. A press on the border or title starts a move or resize: HitTest picks a
 * handle, and _bDraging stays set until mouse up so that moves are forwarded as screen points to
 * BeginDragTable, DragTableing and EndDragTable. Dragging a selected row onto another panel's list
 * carries this Table as drag data, and the drop calls AddArrow with the source and target row
 * indexes. Check changes and scrolling notify the designer so it can rebuild SQL and redraw
 * arrows. saveTo and loadFrom write and read the fields in one fixed order, and columns come back
 * through setReference.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.IO;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// Summary description for Table.
    /// </summary>
    [ToolboxItem(false)]
    public class Table : DevExpress.XtraEditors.PanelControl, IPersists
    {
        /// <summary>
        /// Width in pixels of the border band that HitTest treats as resize edges, also used as the
        /// inner margin when laying out the children.
        /// </summary>
        private const int sideLeft = 3;
        /// <summary>
        /// Height of the title strip; HitTest reports a move for presses in the top 22 pixels
        /// inside the border.
        /// </summary>
        private const int titleHeight = 22;
        #region Private members
        /// <summary>
        /// Owning designer that supplies cursors, drag handling, arrows and events. Most handlers
        /// use it without a null check, so it must be set through the designer constructor or
        /// SetParent before the panel gets mouse, resize or paint events.
        /// </summary>
        private ERDesigner _parent;

        /// <summary>
        /// Last cursor picked by setModfCursor; it is kept when an unknown handle is passed.
        /// </summary>
        protected Cursor currentCursor;
        internal Label _title;
        private string aliasName;
        private ColumnCollection columns;

        /// <summary>
        /// True from a mouse down that starts a move or resize until the matching mouse up; mouse
        /// moves reach the designer only while it is set.
        /// </summary>
        protected bool _bDraging;
        /// <summary>
        /// Handle from the last panel mouse down: 0 for none, 1 to 8 for border positions clockwise
        /// from the top-left corner, 9 for move.
        /// </summary>
        protected int _handle;
        private string _tableid;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBox1;
        public DevExpress.XtraEditors.CheckedListBoxControl _tableList;
        #endregion

        /// <summary>
        /// The column collection is created with this panel as its owner. The 120 by 80 minimum
        /// keeps the title and list usable when the panel is resized.
        /// </summary>
        public Table()
        {
            _bDraging = false;
            InitializeComponent();
            this.MinimumSize = new Size(120, 80);
            columns = new ColumnCollection(this);
        }

        public Table(ERDesigner designer)
            : this()
        {
            _parent = designer;
        }

        #region Public members
        public ColumnCollection Columns
        {
            get
            {
                return columns;
            }
        }

        public string TableID
        {
            get
            {
                return _tableid;
            }
            set
            {
                _tableid = value;
            }
        }

        public string Title
        {
            get
            {
                return _title.Text;
            }
            set
            {
                _title.Text = value;
            }
        }

        /// <summary>
        /// The event handlers are subscribed only on the list built in InitializeComponent, so a
        /// list assigned here gets none of them.
        /// </summary>
        public CheckedListBoxControl TableList
        {
            get
            {
                return _tableList;
            }
            set
            {
                _tableList = value;
            }
        }

        /// <summary>
        /// Returns null for an index outside the rows instead of letting the item indexer throw.
        /// </summary>
        public DevExpress.XtraEditors.Controls.CheckedListBoxItem GetRow(int index)
        {
            if (index < 0 || index >= _tableList.Items.Count)
                return null;
            return _tableList.Items[index];
        }

        public String AliasName
        {
            get
            {
                return aliasName;
            }
        }

       

        /// <summary>
        /// For example, Name "Orders" with alias "Orders_1" gives "Orders AS Orders_1"; when the
        /// two match, the plain name is returned.
        /// </summary>
        public string GetFullName()
        {
            if (Name == aliasName)
                return Name;
            return Name + " AS " + aliasName;
        }

        /// <summary>
        /// Counts the other panels in the designer that already carry newName. For example, two
        /// others named "Orders" give "Orders_2", and none gives the name itself. The count is
        /// taken over the current panels and does not look for the highest suffix in use.
        /// </summary>
        private void UpdateAliasName(string newName)
        {
            Table table;
            int index = 0;
            for (int i = 0; i <= _parent.TablePanels.Count - 1; i++)
            {
                table = _parent.TablePanels[i];
                if (table != null && table != this && table.Name == newName)
                    index++;
            }
            if (index > 0)
            {
                aliasName = newName + "_" + index.ToString();
                return;
            }
            aliasName = newName;
        }

        /// <summary>
        /// Hides Control.Name so that every assignment through a Table reference recomputes the
        /// alias first. Assigning the current value returns early and keeps the alias unchanged. An
        /// assignment through a plain Control reference bypasses this setter.
        /// </summary>
        public new string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                if (base.Name == value)
                    return;
                UpdateAliasName(value);
                base.Name = value;
            }
        }

        /// <summary>
        /// Gives the arrow anchor for a row in the designer's coordinates: the right edge for a
        /// link source and the left edge for a target, at the row's vertical middle.
        /// </summary>
        internal Point GetItemPoint(int index, bool isSource)
        {
            int x, y;
            Rectangle rect = _tableList.GetItemRectangle(index);
            if (isSource)
                x = this.Right;
            else
                x = this.Left;

            // An empty rectangle means the row is scrolled out of view, so only the Y of the
            // substitute rectangle is used.
            if (rect.IsEmpty)
            {
                rect = GetNearestRect(index);
                return new Point(x, rect.Y);
            }
            // Converts from list to panel to designer coordinates. For example, with a row Y of
            // 32, a height of 16, a list Top of 25 and a panel Top of 100, the result is
            // 32+25+100+8=165.
            y = rect.Y + _tableList.Top + this.Top + rect.Height / 2;
            // Clamps a row that is partly cut off at the bottom so the anchor stays on the panel.
            if (y >= this.Bottom)
                y = this.Bottom - 1;
            return new Point(x, y);
        }

        #endregion 

        public void SetParent(ERDesigner parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// The point is in panel coordinates, so rc starts at 0,0. A press inside the inner
        /// rectangle but below the title returns None and leaves handle unchanged. For example,
        /// with a width of 200, the point (199,50) is in the border band at the right, between the
        /// corners, so handle 4 is returned.
        /// </summary>
        internal Action HitTest(PointF pt, ref int handle)
        {
            Rectangle rc = new Rectangle(0, 0, this.Width, this.Height);
            if (Tools.pointInRect(pt, rc))
            {
                // Inner rectangle inset by sideLeft on every side; anything outside it but inside
                // rc lies in the border band.
                Rectangle rcClient = new Rectangle(rc.Top + sideLeft, rc.Left + sideLeft, rc.Width - 2 * sideLeft, rc.Height - 2 * sideLeft);
                if (Tools.pointInRect(pt, rcClient))
                {
                    if (pt.Y < rc.Top + titleHeight)
                    {
                        handle = 9;
                        return Action.Move;
                    }
                }
                else
                {
                    if (pt.X <= rc.Left + sideLeft)
                    {
                        if (pt.Y <= rc.Top + sideLeft)
                            handle = 1;
                        else if (pt.Y >= rc.Top + rc.Height - sideLeft)
                            handle = 7;
                        else
                            handle = 8;
                    }
                    else if (pt.X >= rc.Left + rc.Width - sideLeft)
                    {
                        if (pt.Y <= rc.Top + sideLeft)
                            handle = 3;
                        else if (pt.Y >= rc.Top + rc.Height - sideLeft)
                            handle = 5;
                        else
                            handle = 4;
                    }
                    else
                    {
                        // The point is in the band but not at the left or right, so it lies on the
                        // top or bottom edge.
                        if (pt.Y <= rc.Top + sideLeft)
                            handle = 2;
                        else
                            handle = 6;
                    }
                    return Action.ReSize;
                }
            }
            return Action.None;
        }

        /// <summary>
        /// Opposite handles share a cursor: 1 and 5 the main diagonal, 3 and 7 the other diagonal,
        /// 2 and 6 vertical, 4 and 8 horizontal, and 9 move. Cursor is assigned only when it
        /// changes.
        /// </summary>
        public void setModfCursor(int handle)
        {
            switch (handle)
            {
                case 1:
                case 5:
                    currentCursor = _parent.CurMainDgnlResize;
                    break;
                case 2:
                case 6:
                    currentCursor = _parent.CurVertResize;
                    break;
                case 3:
                case 7:
                    currentCursor = _parent.CurSecDgnlResize;
                    break;
                case 4:
                case 8:
                    currentCursor = _parent.CurHorzResize;
                    break;
                case 9:
                    currentCursor = _parent.CurMove;
                    break;
            }
            if (currentCursor != Cursor)
                Cursor = currentCursor;
        }

        /// <summary>
        /// Looks back from index down to row 1 for a visible row. If one is found, the anchor is
        /// pinned at the panel bottom. If none is found, it sits at the middle of the title, for
        /// example Top 100 giving 111. Only Y is meaningful.
        /// </summary>
        private Rectangle GetNearestRect(int index)
        {
            bool find = false;
            int i = index;
            Rectangle rect = Rectangle.Empty;
            for (; i > 0; i--)
            {
                rect = _tableList.GetItemRectangle(i);
                if (!rect.IsEmpty)
                {
                    find = true;
                    break;
                }
            }
            if (find)
                return new Rectangle(1, this.Bottom - 1, 1, 0);
            else
                return new Rectangle(1, this.Top + titleHeight - 11, 1, 0);
        }

        /// <summary>
        /// Without a drag, this only sets the cursor from the hit test. During a drag, it forwards
        /// the pointer in screen coordinates.
        /// </summary>
        private void KDTablePanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PointF pt = new PointF(e.X, e.Y);
            int handle = 0;
            if (!_bDraging)
            {
                if (HitTest(pt, ref handle) != Action.None)
                {
                    setModfCursor(handle);
                    return;
                }
                Cursor = _parent.CurArrow;
                return;
            }
            Point point = new Point((int)pt.X, (int)pt.Y);
            _parent.DragTableing(this, PointToScreen(point));
        }

        /// <summary>
        /// Lays out the children whenever the size changes. With the check box shown and a width of
        /// 200 and a check box width of 15, the title starts at x 21 and is 176 wide. The list
        /// fills the rest below the title, and arrows are refreshed because the row positions
        /// moved.
        /// </summary>
        private void KDTablePanel_Resize(object sender, System.EventArgs e)
        {
            if (_parent.ShowCheckBox)
            {
                checkBox1.Visible = true;
                checkBox1.Location = new Point(6, 6);
                _title.Location = new Point(checkBox1.Width + 6, sideLeft);
                _title.Size = new Size(Size.Width - (9) - checkBox1.Width, titleHeight);
            }
            else
            {
                checkBox1.Visible = false;
                checkBox1.Location = new Point(3, 6);
                _title.Location = new Point(sideLeft, sideLeft);
                _title.Size = new Size(Size.Width - (2 * sideLeft), titleHeight);
            }
            _tableList.Location = new Point(sideLeft, titleHeight + sideLeft);
            _tableList.Size = new Size(Size.Width - (2 * sideLeft), Size.Height - titleHeight - 2 * sideLeft);
            _parent.UpdatePanelArrow(this);
        }

        /// <summary>
        /// Ends the drag that the panel's mouse down began and reports the final screen point.
        /// </summary>
        private void KDTablePanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_bDraging)
            {
                _bDraging = false;
                Point point = new Point();
                point.X = e.X;
                point.Y = e.Y;
                _parent.EndDragTable(this, PointToScreen(point));
            }
        }

        /// <summary>
        /// Only a border or title hit sets _handle to a non-zero value and starts a drag; the
        /// handle tells the designer whether to move or which edge to resize. Focus always returns
        /// to the designer.
        /// </summary>
        private void KDTablePanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _handle = 0;
            PointF pt = new PointF(e.X, e.Y);
            HitTest(pt, ref _handle);
            if (_handle != 0)
            {
                _bDraging = true;
                Point point = new Point((int)pt.X, (int)pt.Y);
                _parent.BeginDragTable(this, _handle, PointToScreen(point));
            }
            _parent.Focus();
        }

        /// <summary>
        /// Mouse coordinates here are relative to the label, so they are converted through the
        /// label's PointToScreen, not the panel's.
        /// </summary>
        private void _title_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.Cursor = _parent.CurMove;
            if (_bDraging)
            {
                Point point = new Point(e.X, e.Y);
                _parent.DragTableing(this, _title.PointToScreen(point));
            }
        }

        /// <summary>
        /// A press on the title always means a move, handle 9; the guard keeps a drag already in
        /// progress from being restarted.
        /// </summary>
        private void _title_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _parent.Focus();
            if (!_bDraging)
            {
                _bDraging = true;
                Point point = new Point(e.X, e.Y);
                _parent.BeginDragTable(this, 9, _title.PointToScreen(point));
            }
        }

        private void _title_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_bDraging)
            {
                _bDraging = false;
                Point point = new Point(e.X, e.Y);
                _parent.EndDragTable(this, _title.PointToScreen(point));
            }
        }

        /// <summary>
        /// A left-button move over the list with a row selected starts drag and drop carrying this
        /// Table, which the other panel's DragOver and DragDrop recognise.
        /// </summary>
        private void _tableList_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                if (_tableList.SelectedIndex >= 0)
                    _tableList.DoDragDrop(this, DragDropEffects.Copy | DragDropEffects.Move |
                        DragDropEffects.Scroll | DragDropEffects.Link);
            }
            else
                Cursor = _parent.CurArrow;
        }

        private void _tableList_DragLeave(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Tells the designer the panel was selected. When check boxes are shown and the press is
        /// on a row other than the selected one, a press inside the check glyph column toggles that
        /// row's check state here and then reports an SQL change.
        /// </summary>
        private void _tableList_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _parent.fireTablePanelSelect(this);

            Point point = new Point(e.X, e.Y);

            int imgIndex = _tableList.IndexFromPoint(point);
          
            if (_parent.ShowCheckBox && _tableList.SelectedIndex != imgIndex && imgIndex >= 0)
            {
                // Used only to measure the minimum glyph width for the current look and feel. The
                // hit rectangle spans the full list height, so only the x position of the press
                // decides the toggle.
                CheckObjectInfoArgs e1 = new CheckObjectInfoArgs((AppearanceObject)null);
                e1.GlyphAlignment = HorzAlignment.Center;
                CheckObjectPainter painter = CheckPainterHelper.GetPainter(_tableList.LookAndFeel);
                int width = painter.CalcObjectMinBounds(e1).Size.Width;
                Rectangle itemRectangle;
                if (_tableList.RightToLeft == RightToLeft.Yes)
                    itemRectangle = new Rectangle(0, 0, width, _tableList.Height);
                else
                    itemRectangle = new Rectangle(2, 0, width, _tableList.Height);
                // check if image contains within the item and item is checkable
                if (itemRectangle.Contains(point))
                {
                    if (_tableList.Items[imgIndex].CheckState == CheckState.Checked)
                        _tableList.Items[imgIndex].CheckState = CheckState.Unchecked;
                    else
                        _tableList.Items[imgIndex].CheckState = CheckState.Checked;
                    //fire sql changed 
                    _parent.fireSQLChanged();
                }
            }
        }

        private void _tableList_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// Accepts only a Table dragged from another panel: Link over a row, None when the pointer
        /// is not on a row. A drag from this same panel leaves Effect as it was.
        /// </summary>
        private void _tableList_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Table)) &&
                e.Data.GetData(typeof(Table)) != this)
            {
                Point point = new Point(e.X, e.Y);
                point = _tableList.PointToClient(point);
                int index = _tableList.IndexFromPoint(point);
                if (index >= 0)
                {
                    e.Effect = DragDropEffects.Link;
                    return;
                }
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// The source row is the dragged panel's selected index. The target row is the row under
        /// the drop point, converted from screen coordinates, and it is passed to AddArrow as it
        /// is, even when it is -1.
        /// </summary>
        private void _tableList_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Table)))
            {
                Table table = (Table)e.Data.GetData(typeof(Table));
                if (table != this)
                {
                    Point point = new Point(e.X, e.Y);
                    point = _tableList.PointToClient(point);
                    int index = _tableList.IndexFromPoint(point);
                    _parent.AddArrow(table, table._tableList.SelectedIndex, this, index);
                }
            }
        }

        private void _tableList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            _parent.fireTableSelectedChanged(this);
        }

        /// <summary>
        /// Every check change is forwarded to the designer and also marks the SQL as changed.
        /// </summary>
        private void _tableList_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            _parent.fireTableCheckChanged(this, e);
            //fire sql changed
            _parent.fireSQLChanged();
        }

        /// <summary>
        /// -1 when no row is selected.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _tableList.SelectedIndex;
            }
        }

        /// <summary>
        /// Starts at -9999 so that the first paint sees a change. After that, arrows are redrawn
        /// only when the list's scroll position moves.
        /// </summary>
        private int oldTopIndex = -9999;

        private void _tableList_Paint(object sender, PaintEventArgs e)
        {
            if (oldTopIndex != _tableList.TopIndex)
            {
                oldTopIndex = _tableList.TopIndex;
                _parent.UpdatePanelArrow(this);
            }
        }

        /// <summary>
        /// With check boxes hidden, rows are drawn by hand: background, a focus rectangle for a row
        /// that is both selected and focused, and text inset 2 pixels. Handled stops the control's
        /// own item painting. With check boxes shown, the default drawing is used.
        /// </summary>
        private void _tableList_DrawItem(object sender, ListBoxDrawItemEventArgs e)
        {
            if (_parent.ShowCheckBox)
                return;
            CheckedListBoxControl listbox = sender as CheckedListBoxControl;
            Rectangle bounds = Rectangle.Inflate(e.Bounds, -2, 0);
            e.Appearance.FillRectangle(e.Cache, e.Bounds);
            if ((e.State & DrawItemState.Selected) != 0 && (e.State & DrawItemState.Focus) != 0)
            {
                DevExpress.Utils.Paint.XPaint.Graphics.DrawFocusRectangle(e.Graphics, bounds, e.Appearance.BackColor, DevExpress.XtraEditors.Drawing.BaseListBoxItemPainter.GetContrastColor(e.Appearance.BackColor));
            }
            e.Appearance.DrawString(e.Cache, listbox.GetItemText(e.Index), bounds, e.Appearance.Font, e.Appearance.GetStringFormat());
            e.Handled = true;
        }

        #region IPersists 成员

        /// <summary>
        /// Fixed class id 3 for this type, returned to the persistence layer.
        /// </summary>
        public virtual int getClassId()
        {
            return 3;
        }

        /// <summary>
        /// Field order must match loadFrom exactly. The position is stored without the scroll
        /// offset: AutoScrollPosition is zero or negative, so Left 50 with scroll X -120 stores
        /// 170. Title, Name and TableID must not be null, because BinaryWriter.Write(string)
        /// rejects null.
        /// </summary>
        public virtual void saveTo(System.IO.BinaryWriter writer, PersistContext ctx)
        {
            writer.Write(Title);
            writer.Write(Name);
            writer.Write(Left - _parent.AutoScrollPosition.X);
            writer.Write(Top - _parent.AutoScrollPosition.Y);
            writer.Write(Width);
            writer.Write(Height);
            writer.Write(checkBox1.Checked);
            writer.Write(TableID);

            writer.Write(Columns.Count);
            for (int i = 0; i <= Columns.Count - 1; i++)
            {
                ctx.saveReference(this, Columns[i], i);
            }
        }

        /// <summary>
        /// Assigning Name recomputes the alias against the panels present at load time. Setting
        /// checkBox1.Checked raises checkBox1_CheckedChanged when the value changes, before any
        /// column is restored, so it acts on the current columns and fires an SQL change.
        /// </summary>
        public virtual void loadFrom(System.IO.BinaryReader reader, PersistContext ctx)
        {
            Title = reader.ReadString();
            Name = reader.ReadString();

            this.Left = reader.ReadInt32();
            this.Top = reader.ReadInt32();
            this.Width = reader.ReadInt32();
            this.Height = reader.ReadInt32();
            checkBox1.Checked = reader.ReadBoolean();
            TableID = reader.ReadString();
            int columnCount = reader.ReadInt32();
            for (int i = 0; i <= columnCount - 1; i++)
            {
                ctx.loadReference(this);
            }
        }

        #endregion

        /// <summary>
        /// refId is ignored. An object that is not a Column throws InvalidCastException.
        /// </summary>
        public void setReference(int refId, IPersists obj)
        {
            Columns.Add((Column)obj);
        }

        /// <summary>
        /// Delete asks the designer to delete its current object; the KeyUp handlers apply the same
        /// rule through KeyHander.
        /// </summary>
        private void _tableList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Delete:
                    {
                        _parent.DelCurrObject();
                    }
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// The header check box sets Selected on every column to its own state, then reports an SQL
        /// change and returns focus to the designer.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            bool check = false;
            if (checkBox1.Checked)
                check = true;
            for (int i = 0; i <= Columns.Count - 1; i++)
            {
                Columns[i].Selected = check;
            }
            //fire sql changed
            _parent.fireSQLChanged();
            _parent.Focus();
        }

        /// <summary>
        /// Applies the same title and check box layout as the Resize handler, but leaves the list's
        /// bounds and the arrows untouched. Refresh repaints the rows so that DrawItem switches
        /// between custom and default drawing.
        /// </summary>
        internal void SetCheckBox(bool show)
        {
            if (show)
            {
                checkBox1.Visible = true;
                checkBox1.Location = new Point(6, 6);
                _title.Location = new Point(checkBox1.Width + 6, sideLeft);
                _title.Size = new Size(Size.Width - (9) - checkBox1.Width, titleHeight);
            }
            else
            {
                checkBox1.Visible = false;
                checkBox1.Location = new Point(3, 6);
                _title.Location = new Point(sideLeft, sideLeft);
                _title.Size = new Size(Size.Width - (2 * sideLeft), titleHeight);
            }
            _tableList.Refresh();
        }

        /// <summary>
        /// Resets the cursor, which may still show a resize shape from the panel border.
        /// </summary>
        private void checkBox1_MouseMove(object sender, MouseEventArgs e)
        {
            Cursor = _parent.CurArrow;
        }

        private void checkBox1_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Delete:
                    {
                        _parent.DelCurrObject();
                    }
                    break;
                default:
                    break;
            }
        }


        private void KeyHander(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Delete:
                    {
                        _parent.DelCurrObject();
                    }
                    break;
                default:
                    break;
            }
        }

        private void _tableList_KeyUp(object sender, KeyEventArgs e)
        {
            KeyHander(e);
        }

        private void checkBox1_KeyUp(object sender, KeyEventArgs e)
        {
            KeyHander(e);
        }

        /// <summary>
        /// Extra per-row data keyed by item reference, used with the GetTag and SetTag extensions.
        /// </summary>
        Dictionary<DevExpress.XtraEditors.Controls.CheckedListBoxItem, object> _ItemTags = new Dictionary<DevExpress.XtraEditors.Controls.CheckedListBoxItem, object>();
        public Dictionary<CheckedListBoxItem, object> ItemTags
        {
            get { return _ItemTags; }
            set { _ItemTags = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the children and subscribes every mouse, drag, key and paint handler. AllowDrop
        /// on the list is what lets DragOver and DragDrop fire for column links.
        /// </summary>
        private void InitializeComponent()
        {
            this._title = new System.Windows.Forms.Label();
            this._tableList = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._tableList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _title
            // 
            this._title.BackColor = System.Drawing.Color.Silver;
            this._title.Location = new System.Drawing.Point(0, 0);
            this._title.Name = "_title";
            this._title.Size = new System.Drawing.Size(100, 23);
            this._title.TabIndex = 0;
            this._title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._title.MouseMove += new System.Windows.Forms.MouseEventHandler(this._title_MouseMove);
            this._title.MouseDown += new System.Windows.Forms.MouseEventHandler(this._title_MouseDown);
            this._title.MouseUp += new System.Windows.Forms.MouseEventHandler(this._title_MouseUp);
            // 
            // _tableList
            // 
            this._tableList.AllowDrop = true;
            this._tableList.Location = new System.Drawing.Point(0, 0);
            this._tableList.Name = "_tableList";
            this._tableList.TabIndex = 0;
            this._tableList.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this._tableList_ItemCheck);
            this._tableList.SelectedIndexChanged += new System.EventHandler(this._tableList_SelectedIndexChanged);
            this._tableList.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(this._tableList_DrawItem);
            this._tableList.DragDrop += new System.Windows.Forms.DragEventHandler(this._tableList_DragDrop);
            this._tableList.DragOver += new System.Windows.Forms.DragEventHandler(this._tableList_DragOver);
            this._tableList.DragLeave += new System.EventHandler(this._tableList_DragLeave);
            this._tableList.Paint += new System.Windows.Forms.PaintEventHandler(this._tableList_Paint);
            this._tableList.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tableList_KeyDown);
            this._tableList.KeyUp += new System.Windows.Forms.KeyEventHandler(this._tableList_KeyUp);
            this._tableList.MouseDown += new System.Windows.Forms.MouseEventHandler(this._tableList_MouseDown);
            this._tableList.MouseMove += new System.Windows.Forms.MouseEventHandler(this._tableList_MouseMove);
            this._tableList.MouseUp += new System.Windows.Forms.MouseEventHandler(this._tableList_MouseUp);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.BackColor = System.Drawing.Color.Gray;
            this.checkBox1.Location = new System.Drawing.Point(1, 1);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(15, 14);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.checkBox1_KeyUp);
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            this.checkBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBox1_MouseMove);
            this.checkBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkBox1_KeyDown);
            // 
            // Table
            // 
            this.Appearance.BackColor = System.Drawing.Color.Silver;
            this.Appearance.Options.UseBackColor = true;
            this.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.Controls.Add(this._title);
            this.Controls.Add(this._tableList);
            this.Controls.Add(this.checkBox1);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.KDTablePanel_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KDTablePanel_MouseDown);
            this.Resize += new System.EventHandler(this.KDTablePanel_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.KDTablePanel_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this._tableList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }


    /// <summary>
    /// GetTag returns null when the dictionary is null or lacks the item. SetTag adds or replaces
    /// the entry and needs a non-null dictionary.
    /// </summary>
    public static class CheckedListBoxItemExtend
    {
        public static object GetTag(this DevExpress.XtraEditors.Controls.CheckedListBoxItem item, Dictionary<DevExpress.XtraEditors.Controls.CheckedListBoxItem, object> itemTags)
        {
            if (itemTags == null || !itemTags.ContainsKey(item))
                return null;
            return itemTags[item];
        }

        public static void SetTag(this DevExpress.XtraEditors.Controls.CheckedListBoxItem item, object tag, Dictionary<DevExpress.XtraEditors.Controls.CheckedListBoxItem, object> itemTags)
        {
            itemTags[item] = tag;
        }
    }
}
