using System.Windows.Forms;

namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// Carries the table a select field has just been added to.
    /// </summary>
    public class AfterAddSelectFieldEventArgs
    {
        private Table table;

        public AfterAddSelectFieldEventArgs(Table table)
        {
            this.table = table;
        }

        public Table Table
        {
            set { table = value; }
            get { return table; }
        }

    }
}
