// Stand-in for the DevExpress XtraEditors controls (checked list, panel, scrollable control,
// scroll bars): only the members that Kingdee.BOS.SQLDesigner calls, built on
// System.Windows.Forms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

    /// <summary>
    /// Raised for each row before the list draws it; a handler that sets Handled draws the row
    /// itself.
    /// </summary>
    public class ListBoxDrawItemEventArgs : EventArgs
    {
        private readonly GraphicsCache cache;
        private readonly AppearanceObject appearance;
        private readonly Rectangle bounds;
        private readonly int index;
        private readonly DrawItemState state;

        public ListBoxDrawItemEventArgs(GraphicsCache cache, AppearanceObject appearance, Rectangle bounds, int index, DrawItemState state)
        {
            this.cache = cache;
            this.appearance = appearance;
            this.bounds = bounds;
            this.index = index;
            this.state = state;
        }

        public System.Drawing.Graphics Graphics
        {
            get { return cache.Graphics; }
        }

        public GraphicsCache Cache
        {
            get { return cache; }
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public Rectangle Bounds
        {
            get { return bounds; }
        }

        public int Index
        {
            get { return index; }
        }

        public DrawItemState State
        {
            get { return state; }
        }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// A list box whose rows are CheckedListBoxItems, each drawn as a check glyph at x = 2 followed
    /// by its text. A press on the glyph of the selected row toggles it. Every change of a row's
    /// check state, from a press or from code, raises ItemCheck.
    /// </summary>
    public class CheckedListBoxControl : ListBox, ISupportInitialize
    {
        private const int GlyphLeft = 2;
        private readonly CheckedListBoxItemCollection items;
        /// <summary>
        /// This stub keeps the look-and-feel object but draws every row with WinForms ControlPaint
        /// whatever its Style, while DevExpress paints the control by its look-and-feel.
        /// </summary>
        private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();

        public event DevExpress.XtraEditors.Controls.ItemCheckEventHandler ItemCheck;

        public new event ListBoxDrawItemEventHandler DrawItem;

        /// <summary>
        /// Raised before the list moves its selection, so that handlers see the row that was
        /// selected before the press.
        /// </summary>
        public new event MouseEventHandler MouseDown;

        public CheckedListBoxControl()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            items = new CheckedListBoxItemCollection(this);
        }

        public new CheckedListBoxItemCollection Items
        {
            get { return items; }
        }

        internal ObjectCollection ListItems
        {
            get { return base.Items; }
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return lookAndFeel; }
        }

        /// <summary>
        /// Empty in this stub, so nothing is deferred between BeginInit and EndInit, unlike
        /// DevExpress controls, which hold back updates until EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public string GetItemText(int index)
        {
            return GetItemText(Items[index].Value);
        }

        /// <summary>
        /// The row's rectangle in client coordinates, from TopIndex and the row height; Empty when
        /// the row is wholly out of view.
        /// </summary>
        public new Rectangle GetItemRectangle(int index)
        {
            Rectangle rect = new Rectangle(0, (index - TopIndex) * ItemHeight, ClientSize.Width, ItemHeight);
            if (index < 0 || index >= Items.Count || rect.Bottom <= 0 || rect.Top >= ClientSize.Height)
                return Rectangle.Empty;
            return rect;
        }

        /// <summary>
        /// The row at the point, or -1 where there is none.
        /// </summary>
        public new int IndexFromPoint(Point p)
        {
            for (int i = Math.Max(TopIndex, 0); i < Items.Count; i++)
            {
                if (GetItemRectangle(i).Contains(p))
                    return i;
            }
            return -1;
        }

        private Rectangle GetGlyphRectangle(Rectangle itemBounds)
        {
            Size size = CheckPainterHelper.GetPainter(lookAndFeel).CalcObjectMinBounds(new CheckObjectInfoArgs(null)).Size;
            return new Rectangle(itemBounds.Left + GlyphLeft, itemBounds.Top + (itemBounds.Height - size.Height) / 2, size.Width, size.Height);
        }

        internal void InvalidateItem(CheckedListBoxItem item)
        {
            Rectangle rect = GetItemRectangle(ListItems.IndexOf(item));
            if (!rect.IsEmpty)
                Invalidate(rect);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int selected = SelectedIndex;
            if (MouseDown != null)
                MouseDown(this, e);
            base.OnMouseDown(e);
            int index = IndexFromPoint(e.Location);
            // Here only a left press on the glyph of the row that was already selected toggles it.
            // DevExpress toggles an item when its check box is clicked, whether or not the row was
            // selected.
            if (e.Button == MouseButtons.Left && index >= 0 && index == selected
                && GetGlyphRectangle(GetItemRectangle(index)).Contains(e.Location))
            {
                CheckedListBoxItem item = Items[index];
                item.CheckState = item.CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            }
        }

        internal void OnItemCheck(CheckedListBoxItem item)
        {
            if (ItemCheck != null)
                ItemCheck(this, new DevExpress.XtraEditors.Controls.ItemCheckEventArgs(ListItems.IndexOf(item), item.CheckState));
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            bool selected = (e.State & DrawItemState.Selected) != 0;
            AppearanceObject appearance = new AppearanceObject();
            appearance.BackColor = selected ? SystemColors.Highlight : BackColor;
            appearance.ForeColor = selected ? SystemColors.HighlightText : ForeColor;
            appearance.Font = Font;
            ListBoxDrawItemEventArgs args = new ListBoxDrawItemEventArgs(new GraphicsCache(e.Graphics), appearance, e.Bounds, e.Index, e.State);
            if (DrawItem != null)
                DrawItem(this, args);
            if (args.Handled)
                return;
            appearance.FillRectangle(args.Cache, e.Bounds);
            Rectangle glyph = GetGlyphRectangle(e.Bounds);
            CheckState state = Items[e.Index].CheckState;
            if (state == CheckState.Indeterminate)
                ControlPaint.DrawMixedCheckBox(e.Graphics, glyph, ButtonState.Checked);
            else
                ControlPaint.DrawCheckBox(e.Graphics, glyph, state == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal);
            Rectangle text = Rectangle.FromLTRB(glyph.Right + GlyphLeft, e.Bounds.Top, e.Bounds.Right, e.Bounds.Bottom);
            appearance.DrawString(args.Cache, GetItemText(e.Index), text, Font, appearance.GetStringFormat());
        }
    }

    /// <summary>
    /// A panel with a DevExpress-style appearance: its back color, and a border drawn in
    /// Appearance.BorderColor when one is set, else in its BorderStyle.
    /// </summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
        private BorderStyles borderStyle;

        public PanelControl()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            appearance.Changed += delegate { Invalidate(); };
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return lookAndFeel; }
        }

        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; Invalidate(); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (appearance.Options.UseBackColor)
                appearance.FillRectangle(new GraphicsCache(e.Graphics), ClientRectangle);
            else
                base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (appearance.BorderColor != Color.Empty)
            {
                using (Pen pen = new Pen(appearance.BorderColor, 2))
                    e.Graphics.DrawRectangle(pen, 1, 1, Width - 2, Height - 2);
            }
            else if (borderStyle == BorderStyles.Style3D)
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Raised);
        }
    }

    public delegate void XtraScrollEventHandler(object sender, XtraScrollEventArgs e);

    public class XtraScrollEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A scrollable control that raises Scroll whenever its view scrolls: by its scroll bars and,
    /// when FireScrollEventOnMouseWheel is set, by the mouse wheel.
    /// </summary>
    public class XtraScrollableControl : ScrollableControl
    {
        public new event XtraScrollEventHandler Scroll;

        public XtraScrollableControl()
        {
            AlwaysScrollActiveControlIntoView = true;
        }

        public bool AlwaysScrollActiveControlIntoView { get; set; }

        public bool FireScrollEventOnMouseWheel { get; set; }

        private void OnXtraScroll()
        {
            if (Scroll != null)
                Scroll(this, new XtraScrollEventArgs());
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            OnXtraScroll();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Point before = AutoScrollPosition;
            base.OnMouseWheel(e);
            if (FireScrollEventOnMouseWheel && AutoScrollPosition != before)
                OnXtraScroll();
        }

        protected override Point ScrollToControl(Control activeControl)
        {
            if (AlwaysScrollActiveControlIntoView)
                return base.ScrollToControl(activeControl);
            return AutoScrollPosition;
        }
    }

    public abstract class ScrollBarBase : ScrollBar
    {
    }

    public class HScrollBar : ScrollBarBase
    {
    }

    public class VScrollBar : ScrollBarBase
    {
    }
}
