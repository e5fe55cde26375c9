// Stand-in for the DevExpress appearance, painting and look-and-feel helpers: only the members that
// Kingdee.BOS.SQLDesigner calls, drawn with System.Drawing and System.Windows.Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// Horizontal placement of a glyph.
    /// </summary>
    public enum HorzAlignment
    {
        Default = 0,
        Center = 1,
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
    }

    /// <summary>
    /// Colors and font of a control or a list row; any change raises Changed so the owner repaints.
    /// </summary>
    public class AppearanceObject
    {
        private Color backColor = Color.Empty;
        private Color borderColor = Color.Empty;
        private Color foreColor = SystemColors.ControlText;
        private Font font = Control.DefaultFont;
        private readonly AppearanceOptions options = new AppearanceOptions();

        public event EventHandler Changed;

        public AppearanceOptions Options
        {
            get { return options; }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; OnChanged(); }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; OnChanged(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; OnChanged(); }
        }

        public Font Font
        {
            get { return font; }
            set { font = value; OnChanged(); }
        }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        public void FillRectangle(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle bounds)
        {
            using (SolidBrush brush = new SolidBrush(BackColor))
                cache.Graphics.FillRectangle(brush, bounds);
        }

        public void DrawString(DevExpress.Utils.Drawing.GraphicsCache cache, string text, Rectangle bounds, Font font, StringFormat format)
        {
            using (SolidBrush brush = new SolidBrush(ForeColor))
                cache.Graphics.DrawString(text, font, brush, bounds, format);
        }

        /// <summary>
        /// One line, vertically centred, cut with an ellipsis.
        /// </summary>
        public StringFormat GetStringFormat()
        {
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;
            return format;
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    using DevExpress.Utils;

    /// <summary>
    /// The Graphics that a paint handler draws on.
    /// </summary>
    public class GraphicsCache
    {
        private readonly System.Drawing.Graphics graphics;

        public GraphicsCache(System.Drawing.Graphics graphics)
        {
            this.graphics = graphics;
        }

        public System.Drawing.Graphics Graphics
        {
            get { return graphics; }
        }
    }

    public class CheckObjectInfoArgs
    {
        public CheckObjectInfoArgs(AppearanceObject appearance)
        {
        }

        public HorzAlignment GlyphAlignment { get; set; }
    }

    /// <summary>
    /// Measures the check glyph that CheckedListBoxControl draws at the start of each row.
    /// </summary>
    public class CheckObjectPainter
    {
        private const int GlyphSize = 13;

        public Rectangle CalcObjectMinBounds(CheckObjectInfoArgs args)
        {
            return new Rectangle(0, 0, GlyphSize, GlyphSize);
        }
    }

    public static class CheckPainterHelper
    {
        public static CheckObjectPainter GetPainter(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
        {
            return new CheckObjectPainter();
        }
    }
}

namespace DevExpress.Utils.Paint
{
    public class XPaint
    {
        private static readonly XPaint graphics = new XPaint();

        public static XPaint Graphics
        {
            get { return graphics; }
        }

        public void DrawFocusRectangle(System.Drawing.Graphics g, Rectangle bounds, Color foreColor, Color backColor)
        {
            ControlPaint.DrawFocusRectangle(g, bounds, foreColor, backColor);
        }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class BaseListBoxItemPainter
    {
        /// <summary>
        /// Black on a light color, white on a dark one.
        /// </summary>
        public static Color GetContrastColor(Color color)
        {
            return color.GetBrightness() > 0.5f ? Color.Black : Color.White;
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle
    {
        Office2003 = 0,
    }

    public class UserLookAndFeel
    {
        public LookAndFeelStyle Style { get; set; }

        public bool UseDefaultLookAndFeel { get; set; }
    }
}
