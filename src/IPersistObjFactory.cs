/*
 * Maps an integer class id to an IPersists instance.
 */
namespace Kingdee.BOS.SQLDesigner
{
    public interface IPersistObjFactory
    {
        IPersists createObj(int clsId);
    }
}
