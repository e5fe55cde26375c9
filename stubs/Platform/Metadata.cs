// Stand-in for the business platform's form metadata: a form, its entities (each kept in one
// table) and its fields, with the select fields of flex fields. The host builds these and puts
// them into MetadataServiceProxy.Forms.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata
{
    public class FormMetadata
    {
        public BusinessInfo BusinessInfo { get; set; }
    }

    public class BusinessInfo
    {
        private readonly Form form;

        public BusinessInfo(Form form)
        {
            this.form = form;
            Entrys = new List<Entity>();
            Fields = new List<Field>();
        }

        public List<Entity> Entrys { get; private set; }

        public List<Field> Fields { get; private set; }

        public Form GetForm()
        {
            return form;
        }

        /// <summary>
        /// The field with that key, compared without regard to case; null when there is none.
        /// </summary>
        public Field GetField(string key)
        {
            return Fields.Find(field => StringUtils.EqualsIgnoreCase(field.Key, key));
        }
    }

    /// <summary>
    /// An entity of a form and the table that holds its fields.
    /// </summary>
    public class Entity
    {
        public string Key { get; set; }

        public string TableName { get; set; }
    }

    /// <summary>
    /// One item of a query's select list: a field key, or "Key.Prop As Alias" for a property of a
    /// flex field.
    /// </summary>
    public class SelectorItemInfo
    {
        public string Key { get; set; }

        public string Alias { get; set; }

        /// <summary>
        /// Reads a comma list of items.
        /// </summary>
        public static List<SelectorItemInfo> CreateItems(string keys)
        {
            List<SelectorItemInfo> items = new List<SelectorItemInfo>();
            foreach (string item in keys.Split(','))
            {
                string[] parts = Regex.Split(item.Trim(), @"\s+as\s+", RegexOptions.IgnoreCase);
                items.Add(new SelectorItemInfo { Key = parts[0], Alias = parts.Length > 1 ? parts[1] : "" });
            }
            return items;
        }
    }
}

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    public class Form
    {
        public string Id { get; set; }

        public string PkFieldName { get; set; }
    }

    public class SysReportForm : Form
    {
    }
}

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using Kingdee.BOS.Core.Metadata.QueryElement;

    public class Field
    {
        public string Key { get; set; }

        /// <summary>
        /// The field's column in its entity's table.
        /// </summary>
        public string FieldName { get; set; }

        public Entity Entity { get; set; }
    }

    public class MultiLangTextField : Field
    {
    }

    /// <summary>
    /// A flex field: its select fields are the field itself and the properties it can show.
    /// </summary>
    public class FlexField : Field
    {
        public FlexField()
        {
            SelectFields = new List<SelectField>();
        }

        public List<SelectField> SelectFields { get; private set; }
    }
}

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// A select field of a flex field: an SQL expression over the form's query, named Key.
    /// </summary>
    public class SelectField
    {
        public string Key { get; set; }

        public string FieldName { get; set; }

        public string Expression { get; set; }

        public string GetSelectFieldName()
        {
            return Expression + " AS " + Key;
        }

        public string GetSelectFieldNameNoAs()
        {
            return Expression;
        }
    }

    public class SelectFlexField : SelectField
    {
        public bool IsDisplayProperty { get; set; }

        public string DispalyFieldName { get; set; }
    }
}
