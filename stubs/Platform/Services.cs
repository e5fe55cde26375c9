// Stand-in for the client proxies of the business platform's application server (metadata, query
// and report services). The server can't be had: the forms are held in memory, put there by the
// host, and the query service computes each query from them.
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceFacade.KDServiceClient.Metadata;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.SqlBuilder
{
    public class QueryBuilderParemeter
    {
        public bool IsQueryFromWnReport { get; set; }

        public string FormId { get; set; }

        public List<SelectorItemInfo> SelectItems { get; set; }

        public string FilterClauseWihtKey { get; set; }
    }

    /// <summary>
    /// The parts of the query of one form.
    /// </summary>
    public class QueryObject
    {
        public string SQLSelect { get; set; }

        /// <summary>
        /// The output names of the select list.
        /// </summary>
        public string SQLFields { get; set; }

        public string SQLFrom { get; set; }

        public string SQLWhere { get; set; }

        public string SQLOrderBy { get; set; }

        public string SQLGroupBy { get; set; }

        public bool IsDistincted { get; set; }
    }
}

namespace Kingdee.BOS.ServiceFacade.KDServiceClient.Metadata
{
    public class MetadataServiceProxy
    {
        /// <summary>
        /// The forms that the server holds, by id; the host puts its forms here.
        /// </summary>
        public static readonly Dictionary<string, FormMetadata> Forms = new Dictionary<string, FormMetadata>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The metadata of the form, or null for an unknown id.
        /// </summary>
        public FormMetadata GetFormMetadata(string formId, bool cached)
        {
            FormMetadata metadata;
            Forms.TryGetValue(formId, out metadata);
            return metadata;
        }
    }
}

namespace Kingdee.BOS.ServiceFacade.KDServiceClient
{
    public class DevReportServiceProxy
    {
        /// <summary>
        /// The select fields of each flex field of the form, by the flex field's key; empty for a
        /// form without flex fields.
        /// </summary>
        public Dictionary<string, List<SelectField>> GetSelectRefFieldsMap(string formId)
        {
            Dictionary<string, List<SelectField>> map = new Dictionary<string, List<SelectField>>(StringComparer.OrdinalIgnoreCase);
            foreach (Field field in new MetadataServiceProxy().GetFormMetadata(formId, true).BusinessInfo.Fields)
            {
                FlexField flexField = field as FlexField;
                if (flexField != null)
                    map.Add(flexField.Key, flexField.SelectFields);
            }
            return map;
        }
    }
}

namespace Kingdee.BOS.ServiceFacade.KDServiceClient.BusinessData
{
    public class QueryServiceProxy
    {
        /// <summary>
        /// Selects each item from the table of the form's first entity, under the alias t0: a field
        /// key as its column named by the key, "Key.Prop As Alias" as the expression of that
        /// select field of the flex field Key, named by the alias.
        /// </summary>
        public QueryObject GetQueryObject(QueryBuilderParemeter para)
        {
            BusinessInfo info = new MetadataServiceProxy().GetFormMetadata(para.FormId, true).BusinessInfo;
            Dictionary<string, List<SelectField>> flexFields = new DevReportServiceProxy().GetSelectRefFieldsMap(para.FormId);
            List<string> selects = new List<string>();
            List<string> names = new List<string>();
            foreach (SelectorItemInfo item in para.SelectItems)
            {
                int dot = item.Key.IndexOf('.');
                if (dot < 0)
                {
                    selects.Add(string.Format("t0.{0} AS {1}", info.GetField(item.Key).FieldName, item.Key));
                    names.Add(item.Key);
                }
                else
                {
                    SelectField field = flexFields[item.Key.Substring(0, dot)].Find(f => StringUtils.EqualsIgnoreCase(f.Key, item.Key));
                    selects.Add(string.Format("{0} AS {1}", field.GetSelectFieldNameNoAs(), item.Alias));
                    names.Add(item.Alias);
                }
            }
            return new QueryObject
            {
                SQLSelect = string.Join(",", selects),
                SQLFields = string.Join(",", names),
                SQLFrom = info.Entrys[0].TableName + " t0",
                SQLWhere = para.FilterClauseWihtKey,
                SQLOrderBy = "",
                SQLGroupBy = "",
                IsDistincted = false
            };
        }
    }
}
