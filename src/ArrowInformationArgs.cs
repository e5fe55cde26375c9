using System.Windows.Forms;

namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// Carries the arrow that an arrow event concerns.
    /// </summary>
    public class ArrowInformationArgs
    {
        private Arrow arrow;

        public ArrowInformationArgs(Arrow arrow)
        {
            this.arrow = arrow;
        }

        public Arrow Arrow
        {
            set { arrow = value; }
            get { return arrow; }
        }

    }
}
