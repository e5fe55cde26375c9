/*
 * Delegate signatures, each taking a sender and an arguments object: the three arrow delegates
 * share ArrowInformationArgs, the four table delegates share TablePanelInformationArgs, and the
 * field-add and item-check delegates take their own argument types.
 */
namespace Kingdee.BOS.SQLDesigner
{
    public delegate void AfterAddSelectFieldHandler(object sender, AfterAddSelectFieldEventArgs e);

    public delegate void ArrowInformation(object sender, ArrowInformationArgs e);

    public delegate void BeforeAddArrowHandler(object sender, ArrowInformationArgs e);

    public delegate void BeforeRemoveTableHandler(object sender, TablePanelInformationArgs e);

    public delegate void RemoveArrowHandler(object sender, ArrowInformationArgs e);

    public delegate void RemoveTableHandler(object sender, TablePanelInformationArgs e);

    public delegate void TableItemCheck(object sender, TableItemCheckEventArgs e);

    public delegate void TablePanelInformation(object sender, TablePanelInformationArgs e);

    public delegate void TableSelectedIndexChanged(object sender, TablePanelInformationArgs e);
}
