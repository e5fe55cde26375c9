namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// Class ids that getClassId returns and ERDesigner.createObj maps back to a class.
    /// </summary>
    public enum ClassId
    {
        Column = 4,
    }
}
