/*
 * Holds one join condition: a table name, field name and alias for each side. Every field starts
 * as "" and every getter trims, so values keep their whitespace when stored and are trimmed when
 * read.
 */
using System;

namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// 表关联信息
    /// </summary>
    public class TableRelationInfo
    {
        private string m_LeftFieldName = "";
        private string m_LeftTableName = "";
        private string m_LeftTableAsName = "";
        private string m_RightTableName = "";
        private string m_RightFieldName = "";
        private string m_RightTableAsName = "";


        /// <summary>
        /// 关联条件左边表名
        /// </summary>
        public string LeftTableName 
        {
            get { return m_LeftTableName.Trim(); }
            set { m_LeftTableName = value; }
        }
        /// <summary>
        /// 关联条件左边表字段名
        /// </summary>
        public string LeftFieldName
        {
            get { return m_LeftFieldName.Trim(); }
            set { m_LeftFieldName = value; }
        }
        /// <summary>
        /// 关联条件左边表别名
        /// </summary>
        public string LeftTableAsName
        {
            // Only an exactly empty stored alias falls back to LeftTableName. A whitespace-only
            // alias is not empty, so it is trimmed and returned as "".
            get {
                //为空则返回表名
                if (m_LeftTableAsName == string.Empty)
                    return LeftTableName;
                return m_LeftTableAsName.Trim(); }
            set { m_LeftTableAsName = value; }
        }

        
        /// <summary>
        /// 关联条件右边表名
        /// </summary>
        public string RightTableName {
            get { return m_RightTableName.Trim(); }
            set { m_RightTableName = value; }
        }
        /// <summary>
        /// 关联条件右边表字段名
        /// </summary>
        public string RightFieldName {
            get { return m_RightFieldName.Trim(); }
            set { m_RightFieldName = value; }
        }
        /// <summary>
        /// 关联条件右边表别名
        /// </summary>
        public string RightTableAsName
        {
            // The right alias has no fallback to the table name, so an unset right alias reads as
            // "".
            get { return m_RightTableAsName.Trim(); }
            set 
            { m_RightTableAsName = value;
            }
        }
    }
}
