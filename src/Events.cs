/*
 * Defines the argument types the designer passes when a table panel, an arrow between tables, a
 * field's check state or a newly added select field is reported. The table-panel and arrow
 * arguments carry a writable Cancel flag that handlers can set and the raiser can read back. The
 * item-check arguments carry a list position and its check state. The added-field arguments carry
 * the table, the list item, a SQL text that handlers may replace, and a list of join information.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.XtraEditors.Controls;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// 表,当前表面板
    /// </summary>
    public class TablePanelInformationArgs : EventArgs
    {
        private Table _table;
        /// <summary>
        /// Left at the field default of false, so Cancel reads false unless a handler sets it.
        /// </summary>
        private bool _cancel;

        public TablePanelInformationArgs(Table table)
        {
            _table = table;
        }

        public Table TablePanel
        {
            get { return _table; }
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }

    /// <summary>
    /// 箭头
    /// </summary>
    public class ArrowInformationArgs : EventArgs
    {
        private Arrow _arrow;
        /// <summary>
        /// The collection is kept as given, so handlers reading Arrows see the same instance the
        /// raiser passed in.
        /// </summary>
        private ArrowCollection _arrows;
        private bool _cancel;

        public ArrowInformationArgs(Arrow arrow, ArrowCollection arrows)
        {
            _arrow = arrow;
            _arrows = arrows;
            // Cancel starts false and changes only when a handler assigns it.
            _cancel = false;
        }

        public Arrow Arrow
        {
            get { return _arrow; }
        }

        public ArrowCollection Arrows
        {
            get { return _arrows; }
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }

    /// <summary>
    /// TableItemCheckEventArgs-对应DevExpress.XtraEditors.CheckedListBoxControl的
    /// ItemCheckEventArgs 
    /// </summary>
    public class TableItemCheckEventArgs : EventArgs
    {
        private Table _table;
        /// <summary>
        /// No range check is made here, so Index is whatever position the raiser supplied.
        /// </summary>
        private int _index;
        private CheckState _state;

        public TableItemCheckEventArgs(Table table, int index, CheckState state)
        {
            _table = table;
            _index = index;
            _state = state;
        }

        public Table TablePanel
        {
            get { return _table; }
        }
        /// <summary>
        /// 选择的字段的位置
        /// </summary>
        public int Index
        {
            get { return _index; }
        }
        /// <summary>
        /// 选择的字段的状态(未选择/选择)
        /// </summary>
        public CheckState CheckState
        {
            get { return _state; }
        }
    }

    /// <summary>
    /// 添加字段后的事件
    /// </summary>
    public class AfterAddSelectFieldEventArgs : EventArgs
    {
        Table m_table;
        //检查选择项目时，获取对应的连线关联表
        List<TableRelationInfo> m_tableRelationInfo;
        DevExpress.XtraEditors.Controls.CheckedListBoxItem m_field;
        string m_selectfield;

        /// <summary>
        /// tableRelationInfo may be null here; the property getter replaces it with an empty list
        /// on first read.
        /// </summary>
        public AfterAddSelectFieldEventArgs(Table table, DevExpress.XtraEditors.Controls.CheckedListBoxItem field, string selectfield, List<TableRelationInfo> tableRelationInfo)
        {
            m_table = table;
            m_field = field;
            m_selectfield = selectfield;
            m_tableRelationInfo = tableRelationInfo;
        }

        /// <summary>
        /// 选择的表
        /// </summary>
        public Table table{
            get { return m_table; }
        }

        /// <summary>
        /// 选择的字段
        /// </summary>
        public DevExpress.XtraEditors.Controls.CheckedListBoxItem field{
            get { return m_field; }
        }

        /// <summary>
        /// 选择的字段SQL
        /// </summary>
        public string selectfield
        {
            get { return m_selectfield; }
            // Settable, so a handler can replace the SQL text that the raiser reads back after the
            // event.
            set { m_selectfield = value; }
        }

        /// <summary>
        /// 表关联信息
        /// </summary>
        public List<TableRelationInfo> tableRelationInfo
        {
            get {
                // Created lazily, so callers can add to the list without a null check, and later
                // reads return that same instance.
                if (m_tableRelationInfo == null)
                {
                    m_tableRelationInfo = new List<TableRelationInfo>();
                }
                return m_tableRelationInfo;
            }
        }
        
    }
}
