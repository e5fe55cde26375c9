/*
 * Static geometry helpers: inclusive point-in-rectangle tests on normalized rectangles, and
 * conversions between world and device coordinates. The conversions run points through
 * Graphics.TransformPoints, so results follow the transform set on the given Graphics. Integer
 * results are rounded in the point overload of docToDevice but truncated in the ref overload and
 * the rectangle overloads.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Kingdee.BOS.SQLDesigner
{
	internal class Tools
	{
        public static bool pointInRect(PointF pt, RectangleF rc)
        {
            RectangleF rect = normalizeRect(rc);
         
           // Edges count as inside: for a rectangle at X 10 with width -4, normalizing gives 6 to
           // 10, and X 10 passes.
           if (pt.X >= rect.Left && pt.X <= rect.Right && pt.Y >= rect.Top && pt.Y <= rect.Bottom)
                return true;
            else
                return false;

        }
		public static bool pointInRect(Point pt, Rectangle rc)
		{
			Rectangle rect = normalizeRect(rc);
			if (pt.X >= rect.Left && pt.X <= rect.Right              
				&& pt.Y >= rect.Top && pt.Y <= rect.Bottom )
				return true;
			else
				return false;

		}									    

        internal static PointF deviceToDoc(Graphics g, float devX, float devY)
        {
            PointF[] pt = { new PointF(devX, devY) };
            // Converting from Device to World space undoes the Graphics transform, the reverse of
            // docToDevice.
            g.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, pt);
            return pt[0];
        }	//deviceToDoc

		/// <summary>
		/// Turns negative sizes around: X 10 with width -4 has Right 6, so the result is X 6 with
		/// width 4, covering the same area.
		/// </summary>
		public static Rectangle normalizeRect(Rectangle rc)
		{
			Rectangle rcNormal = new Rectangle();
			rcNormal.X = Math.Min( rc.Left, rc.Right );
			rcNormal.Width = Math.Abs( rc.Width );
			rcNormal.Y = Math.Min( rc.Top, rc.Bottom );
			rcNormal.Height = Math.Abs( rc.Height );
			return rcNormal;
		}	//normalizeRect

        public static RectangleF normalizeRect(RectangleF rc)
        {
            RectangleF rcNormal = new RectangleF();
            rcNormal.X = Math.Min(rc.Left, rc.Right);
            rcNormal.Width = Math.Abs(rc.Width);
            rcNormal.Y = Math.Min(rc.Top, rc.Bottom);
            rcNormal.Height = Math.Abs(rc.Height);
            return rcNormal;
        }	//normalizeRect



        internal static Point docToDevice(Graphics g, PointF docPt)
		{
			PointF[] pt = { new PointF(docPt.X, docPt.Y) };
			g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, pt);
			// Rounds to nearest: a device point of (1.4, 2.6) becomes (1, 3).
			return new Point((int)Math.Round(pt[0].X), (int)Math.Round(pt[0].Y));
		}	//docToDevice

        //文件坐标转换为设备坐标
        internal static PointF docToDeviceF(Graphics g, PointF docPt)
        {
            PointF[] pt = { docPt };
            g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, pt);
            return  pt[0];
        }	//docToDevice


        //文档大小转换为设备坐标
        internal static SizeF docToDeviceF(Graphics g, SizeF size)
        {
            // Transforming both the origin and the far corner and then subtracting cancels any
            // translation: with scale 2 and offset 100, size 3 by 4 maps to (100,100) and
            // (106,108), giving 6 by 8.
            PointF[] pt={new PointF(0,0),new PointF(size.Width,size.Height)};

            g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, pt);

            return new SizeF(pt[1].X - pt[0].X, pt[1].Y - pt[0].Y);
        }



        internal static void docToDevice(Graphics g, float docX, float docY, ref int devX, ref int devY)
		{
			PointF[] pt = { new PointF(docX, docY) };
			g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, pt);
			// Casting truncates toward zero, so 2.6 gives 2 and -2.6 gives -2, unlike the rounding
			// overload.
			devX = (int)pt[0].X;
			devY = (int)pt[0].Y;
		}	//docToDevice
		
		internal static Rectangle docToDevice(Graphics g, RectangleF r)
		{	
			PointF[] pts = new PointF[4];
			pts[0].X = r.Left;	pts[0].Y = r.Top;
			pts[1].X = r.Right;	pts[1].Y = r.Top;
			pts[2].X = r.Right;	pts[2].Y = r.Bottom;
			pts[3].X = r.Left;	pts[3].Y = r.Bottom;

			g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, pts);
			// The result is built from the transformed top-left and bottom-right corners; a
			// mirroring transform can give a negative width or height, which normalizeRect turns
			// around.
			return Rectangle.FromLTRB((int)pts[0].X, (int)pts[0].Y, (int)pts[2].X, (int)pts[2].Y);
		}	//docToDevice

		internal static Rectangle docToDevice(Graphics g, Rectangle r)
		{	
			Point[] pts = new Point[4];
			pts[0].X = r.Left;	pts[0].Y = r.Top;
			pts[1].X = r.Right;	pts[1].Y = r.Top;
			pts[2].X = r.Right;	pts[2].Y = r.Bottom;
			pts[3].X = r.Left;	pts[3].Y = r.Bottom;

			// The Point overload of TransformPoints returns whole-number coordinates directly.
			g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, pts);
			return Rectangle.FromLTRB(pts[0].X, pts[0].Y, pts[2].X, pts[2].Y);
		}	//docToDevice

		internal static RectangleF deviceToDoc(Graphics g, Rectangle r)
		{	
			PointF[] pts = new PointF[4];
			pts[0].X = r.Left; pts[0].Y =r.Top;
			pts[1].X = r.Right; pts[1].Y = r.Top;
			pts[2].X = r.Right; pts[2].Y = r.Bottom;
			pts[3].X = r.Left; pts[3].Y = r.Bottom;

			g.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, pts);
			// Follows the same corner rule as the docToDevice rectangle overloads, kept in floats
			// so no precision is lost.
			return RectangleF.FromLTRB(pts[0].X, pts[0].Y, pts[2].X, pts[2].Y);
		}	//deviceToDoc

        internal static RectangleF deviceToDoc(Graphics g, RectangleF r)
        {
            PointF[] pts = new PointF[4];
            pts[0].X = r.Left; pts[0].Y = r.Top;
            pts[1].X = r.Right; pts[1].Y = r.Top;
            pts[2].X = r.Right; pts[2].Y = r.Bottom;
            pts[3].X = r.Left; pts[3].Y = r.Bottom;

            g.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, pts);
            return RectangleF.FromLTRB(pts[0].X, pts[0].Y, pts[2].X, pts[2].Y);
        }	//deviceToDoc


        internal static PointF deviceToDoc(Graphics g, Point devPoint)
        {
            PointF[] pt = { new PointF(devPoint.X, devPoint.Y) };
            g.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, pt);
            return pt[0];
        }	//deviceToDoc
		

	}
}
