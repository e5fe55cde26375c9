/*
 * Extension methods that read naming data from metadata attached to a Table and to the items in
 * its list. The table alias comes from a WNTable in the table's Tag, or from AliasName when there
 * is none. The placeholder wraps that alias. The column helpers fetch the CheckedListBoxItem at an
 * index, read its WNField through table.ItemTags, and return "" for an index out of range or a
 * missing field. ContainsEx is a substring test that also requires a space, a comma or the end of
 * the string right after the match.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.Metadata.WNReport.DS;
using DevExpress.XtraEditors.Controls;
  

namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// Table扩展函数
    /// </summary>
    public static class TableExtend
    {
        #region 获取Table的别名
        /// <summary>
        /// 获取Table的别名
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static string GetAlias(this Table table)
        {
            // as yields null both when Tag is null and when it holds another type, and both cases
            // fall back to AliasName.
            WNTable metaTable = table.Tag as WNTable;
            if (metaTable != null)
                return metaTable.TableAlias;
            else
                return  table.AliasName;
        }
        #endregion

        #region 获取Table的占位符
        /// <summary>
        /// 获取Table的占位符
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static string GetTablePlaceholder(this Table table)
        {
            // Example: alias "t1" gives "#t1$".
            return string.Format("#{0}$", table.GetAlias());
        }
        #endregion

        #region 获取Table指定列的Key
        /// <summary>
        /// 获取Table指定列的Key
        /// </summary>
        /// <param name="table"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        public static string GetColumnKey(this Table table, int columnIndex)
        {
            // The bounds are checked first, so a bad index returns "" instead of throwing from the
            // Items indexer.
            if (columnIndex < 0 || columnIndex >= table._tableList.Items.Count)
                return "";
            CheckedListBoxItem item = table._tableList.Items[columnIndex];
            // Any tag that is not a WNField, including none, makes the method return "".
            WNField field = item.GetTag(table.ItemTags) as WNField;
            if (field != null)
                return field.Key;
            else
                return "";
        }
        #endregion

        #region 获取Table指定列的输出名
        /// <summary>
        /// 获取Table指定列的输出名
        /// </summary>
        /// <param name="table"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        public static string GetColumnAlias(this Table table, int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= table._tableList.Items.Count)
                return "";
            CheckedListBoxItem item = table._tableList.Items[columnIndex];
            WNField field = item.GetTag(table.ItemTags) as WNField;
            if (field != null)
            {
                // Example: FieldAlis "amt" returns "amt", while a null, empty or whitespace alias
                // returns Key instead.
                if (!string.IsNullOrWhiteSpace(field.FieldAlis))
                    return field.FieldAlis;
                else
                    return field.Key;
            }
            else
                return "";
        }
        #endregion

        #region 返回字符串是否包含指定子串
        /// <summary>
        /// 返回字符串是否包含指定子串
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool ContainsEx(this string source, string target)
        {
            if (source.Contains(target) == false)
                return false;
            // The appended space lets a match at the very end count. Example: source "a.id",
            // target "a.id" is true, while source "a.idx, b" with target "a.id" is false. Only the
            // character after the match is checked, so "xa.id" also matches "a.id".
            string ss = source + " ";
            if (ss.Contains(target + " ") || ss.Contains(target + ","))
                return true;
            return false;
        }
        #endregion
    }
}
