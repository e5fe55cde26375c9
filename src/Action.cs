/*
 * Three states numbered 0 to 2: none, resize and move.
 */
namespace Kingdee.BOS.SQLDesigner
{
    public enum Action
    {
        None = 0,
        ReSize = 1,
        Move = 2,
    }
}
