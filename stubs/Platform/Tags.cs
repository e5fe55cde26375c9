// Stand-in for the business platform's tags that a host puts on the designer's tables (WNTable, as
// Table.Tag) and columns (WNField, as Column.Tag): plain data.
namespace Kingdee.BOS.Core.Metadata.WNReport.DS
{
    /// <summary>
    /// The form (or group table) that a table of the designer shows.
    /// </summary>
    public class WNTable
    {
        public bool IsMain { get; set; }

        public bool IsGroupField { get; set; }

        public string SourceFormId { get; set; }

        public string TableAlias { get; set; }

        public string GroupTableName { get; set; }

        public string EntityKey { get; set; }

        public bool IsEntity { get; set; }
    }

    /// <summary>
    /// A field of that form, shown as a column; ElementType 60523 marks a flex field.
    /// </summary>
    public class WNField
    {
        public string Key { get; set; }

        public string FieldName { get; set; }

        public string FieldAlis { get; set; }

        public int ElementType { get; set; }

        public bool IsSelected { get; set; }

        public bool IsMainOrgField { get; set; }
    }
}
