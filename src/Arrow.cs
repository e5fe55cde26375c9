using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;

namespace Kingdee.BOS.SQLDesigner
{
	/// <summary>
	/// Represents an arrow or connector between two TablePanels 
	/// in the ERD designer.  
	/// </summary>
	[Browsable(false)]
    public class Arrow:IPersists
	{
		/// <summary>
		/// parent A reference to the parent control
		/// </summary>
		private ERDesigner _parent;  

        /// <summary>
		/// panelSource The TablePanel which is the origin of this Arrow
		/// </summary>
		internal Table panelSource;  
		
		/// <summary>
		/// panelDestination The TablePanel which is the destination of this Arrow
		/// </summary>
		internal Table panelDestination;
			
		/// <summary>
		/// srcIndex  The index of the connection point on the origin TablePanel
		/// </summary>
		internal int srcIndex;
		
		/// <summary>
		/// destIndex  The index of the connection point on the destination TablePanel
		/// </summary>
		internal int destIndex;
				
		/// <summary>
		/// Selected Boolean indicating if this Arrow is currently selected
        ///           true if this Arrow is selected
		/// </summary>
		internal bool selected;

        /// <summary>
        /// mouseHover Boolean indicating if the mouse is hovering over this Arrow
        ///            true if the mouse is over this Arrow
        /// </summary>
        internal bool mouseHover;

        /// <summary>
        /// _points The set of points that make up this arrow
        /// </summary>
        private Point[] points;

        /// <summary>
        /// _arrowArea The region which represents the area which contains the Arrow points
        /// </summary>
        private Region arrowArea;

		/// <summary>
		///  The Link type value
		/// </summary>
		internal int linkIndex;

		/// <summary>
		///  The equal field index
		/// </summary>
		internal int equalIndex;

        /// <summary>
        /// Default ctor
        /// </summary>
        /// <param name="parent">The containing ERDesigner</param>
        internal Arrow(ERDesigner parent)
        {
            // Only the two-element point array is set up here; panels and indexes are filled in
            // later, either by the full constructor or by loadFrom and setReference, so RecalcPos
            // must not run before both panels are assigned.
            _parent = parent;
            selected = false;
            mouseHover = false;
            points = new Point[2];
			linkIndex = 0;
			equalIndex = 0;
        }

        /// <summary>
        /// Constructor for Arrow.  The Arrow is made up of the two TablePanels and
        /// the two icon locations representing the points on the TablePanels the
        /// Arrow points to.
        /// </summary>
        /// <param name="parent">The containing ERDesigner</param>
        /// <param name="tabsrc">The Origin TablePanel</param>
        /// <param name="indexSrc">The index of the column to connect to on the origin TablePanel</param>
        /// <param name="tabDest">The destination TablePanel</param>
        /// <param name="indexDest">The index of the column to connect to on the destination TablePanel</param>
        /// <param name="select">Boolean indicating if this arrow is selected</param>
        public Arrow(ERDesigner parent, Table tabsrc, int indexSrc, Table tabDest, int indexDest, bool select)
            : this(parent)
        {
            selected = select;
            panelSource = tabsrc;
            panelDestination = tabDest;
            srcIndex = indexSrc;
            destIndex = indexDest;
            // Fields must all be set before this call, because RecalcPos reads both panels and
            // both indexes and would throw on a null panel.
            RecalcPos();
        }

		/// <summary>
		/// Retrieves the Origin TablePanel of this Arrow
		/// </summary>
		public Table Origin 
		{
			get
			{
				return panelSource;
			}
		} 

		/// <summary>
		/// Retrieves the index of the icon on the Origin TablePanel
		/// </summary>
		public int OriginIndex
		{
			get 
			{
				return srcIndex;
			}
		}

		/// <summary>
		/// Retrieves the Destination of this Arrow
		/// </summary>
		public Table Destination 
		{
			get
			{
				return panelDestination;
			}
		}

		/// <summary>
		/// Retrieves the index of the icon on the Destination TablePanel
		/// </summary>
		public int DestinationIndex
		{
			get 
			{
				return destIndex;
			}
		}

		/// <summary>
		/// Retrieves the link type of this Arrow
		/// </summary>
		public int LinkType
		{
			get 
			{
				return linkIndex;
			}
		}

		/// <summary>
		/// Retrieves the boolean indicating if this Arrow is selected
		/// </summary>
		public bool Selected 
		{
			get 
			{
				return this.selected;
			}
		}

        /// <summary>
        /// Sets or clears the selected state of the Arrow.  If the arrow is being
        /// selected then it will fire the arrow select event in the designer, if it
        /// is being deselected it will not.
        /// </summary>
        /// <param name="select">Boolean indicating if the Arrow is being selected or deselected.</param>
        internal void SetSelected(bool select)
        {
            // Only a real change of state does anything, so selecting an already selected arrow
            // never raises the select event twice.
            if (this.selected != select)
            {
                this.selected = select;
                if (selected)
                {
                    _parent.fireArrowSelect(this);
                }
            }
        }

        /// <summary>
        /// HitTest Determines if the given mouse point is the area that the Arrow resides in.
        /// </summary>
        /// <param name="pointMouse">The location of the mouse in the designer</param>
        /// <returns>true if the mouse is over the Arrow</returns>
        public bool HitTest(Point pointMouse)
        {
            // The hit area exists only after RecalcPos has run; until then the arrow is never hit
            // and the hover flag keeps its old value.
            if (this.arrowArea == null)
                return false;
            // Hit testing also updates the hover flag that DoDraw uses to thicken the line, so
            // hovering changes drawing only after a hit test.
            if (this.arrowArea.IsVisible(pointMouse))
                this.mouseHover = true;
            else
                mouseHover = false;
            return mouseHover;
        }

        /// <summary>
        /// Recalculates the position and the hit area of the arrow.
        /// </summary>
        public void RecalcPos()
        {
            //determine if the first panel is to the left of the second
            bool sideIsLeft = false;
            // Equal Left values count as source-on-left, so two aligned panels still get a
            // definite side for each end.
            if (this.panelSource.Left <= this.panelDestination.Left)
                sideIsLeft = true;

            //recalcuate the arrow location based on the icons and side of panel
            this.points[0] = this.panelSource.GetItemPoint(this.srcIndex, sideIsLeft);
            // The destination uses the opposite side to the source, so the line runs between the
            // facing edges of the two panels.
            this.points[1] =
               this.panelDestination.GetItemPoint(this.destIndex, !sideIsLeft);

            //create the graphics path to determine if the mouse is in the arrow area
            //simple skewed square
            Point pt1 = points[0];
            Point pt2 = points[1];
            // The hit area is a parallelogram made by shifting both end points 5 left and 5 down;
            // for ends (100,50) and (200,80) the corners are (100,50), (200,80), (195,85),
            // (95,55).
            Point pt3 = new Point(pt1.X - ARROW_WIDTH, pt1.Y + ARROW_WIDTH);
            Point pt4 = new Point(pt2.X - ARROW_WIDTH, pt2.Y + ARROW_WIDTH);
            GraphicsPath gpath = new GraphicsPath();
            gpath.AddLine(pt1, pt2);
            gpath.AddLine(pt2, pt4);
            gpath.AddLine(pt4, pt3);
            gpath.CloseFigure();
            // The old region is disposed before being replaced, because a Region holds a GDI+
            // handle that would otherwise stay open on every recalculation.
            if (this.arrowArea != null)
                this.arrowArea.Dispose();
            this.arrowArea = new Region(gpath);
            gpath.Dispose();
        }

        /// <summary>
        /// ARROW_WIDTH a constant for calculating the area of this arrow
        /// </summary>
        private const int ARROW_WIDTH = 5;  

        /// <summary>
        /// DoDraw The drawing for this Arrow in the Designer.
        /// </summary>
        /// <param name="g">The current Graphics context</param>
        internal virtual void DoDraw(Graphics g)
        {
            //create pen
            Color col;
            int width = 1;
            if (Selected)
                col = Color.Red;
            else
                col = Color.Black;
            // Hover thickens the pen to 2 only when the arrow is not selected; a selected arrow
            // stays red at width 1.
            if (this.mouseHover && !this.selected)
                width = 2;
            Pen pen = new Pen(col, width);
            pen.StartCap = LineCap.Round;
            pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            // The caller's smoothing mode is saved and restored so the high-quality setting does
            // not leak into later drawing on the same Graphics.
            SmoothingMode sm = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.HighQuality;
            //draw the line as defined by the recalc pos member
            g.DrawLine(pen, points[0], points[1]);
            g.SmoothingMode = sm;
            //dispose of the Pen
            pen.Dispose();
        }

        #region  持久化处理
        //类ID
        public virtual int getClassId() { return 5; }
        // 实例数据写出。
        public virtual void saveTo(BinaryWriter writer, PersistContext ctx)
        {
            // The write order here is the file format; loadFrom reads the same fields in the same
            // order, and reference ids 1 and 2 must match the cases in setReference.
            ctx.saveReference(this, panelSource, 1);//引用操作
            writer.Write(this.srcIndex);
            ctx.saveReference(this, panelDestination, 2);//引用操作
            writer.Write(this.destIndex);
			writer.Write(this.linkIndex);
			writer.Write(this.equalIndex);
        }

        // 实例数据读出。
        public virtual void loadFrom(BinaryReader reader, PersistContext ctx)
        {
            // Each loadReference call comes just before the integer that saveTo wrote after the
            // matching reference, keeping the stream aligned.
            ctx.loadReference(this);
            this.srcIndex = reader.ReadInt32();
            ctx.loadReference(this);
            this.destIndex = reader.ReadInt32();
			this.linkIndex = reader.ReadInt32();
			this.equalIndex = reader.ReadInt32();
        }
        public void setReference(int refId, IPersists obj)
        {
            // Ids other than 1 and 2 are ignored without error.
            switch (refId)
            {
                case 1:
                    panelSource = (Table )obj;
                    break;
                case 2:
                    panelDestination = (Table )obj;
                    break;
            }
        }

        #endregion
    }
}
