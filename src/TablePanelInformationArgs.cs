using System.Windows.Forms;

namespace Kingdee.BOS.SQLDesigner
{
	/// <summary>
	/// Carries the table a panel event concerns.
	/// </summary>
	public class TablePanelInformationArgs
	{
		private Table panel;

		public TablePanelInformationArgs(Table panel)
		{
			this.panel = panel;
		}

		public Table Table
		{
			set{ panel = value; }
			get{ return panel; }
		}
	}
}
