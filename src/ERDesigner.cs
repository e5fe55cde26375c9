/*
 * Hosts a scrollable canvas of table panels and of arrows that join their columns, and turns that
 * layout into one SQL statement. BuildSql asks the metadata and query services for each table's
 * own query and keeps it per table. BuildFromClause then orders the arrows outward from the main
 * table and stitches the subqueries into joins by cutting Arrow2Sql text and replacing
 * placeholders. BuildSelectClause lists every column, renaming repeated names, and reads
 * doubleArrowKeys, which Arrow2Sql fills, so the FROM part must be built first. Mouse, key and
 * menu handlers keep one table or arrow selected, drag handlers resize tables through reversible
 * frames, and SaveTo and LoadFrom share one field order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.WNReport.DS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.ServiceFacade.KDServiceClient.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceFacade.KDServiceClient.BusinessData;
using Kingdee.BOS.ServiceFacade.KDServiceClient;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FormElement;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Linq;

namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// Summary description for ERDesigner.
    /// </summary>
    public partial class ERDesigner : XtraScrollableControl, IPersistObjFactory
    {
        #region Constant definitions
        /// <summary>
        /// Format version that SaveTo writes right after the header; LoadFrom reads the stored
        /// value back into streamVer.
        /// </summary>
        public const double Ver = 1.1;
        #endregion 

        private void ERDesigner_Click(object sender, EventArgs e)
        {
        }

        #region Drag column begin
        public event AfterAddSelectFieldHandler afterAddSelectField;
        #endregion
        #region Variable definition
        /// <summary>
        /// Static, so all designer instances share it; every LoadFrom overwrites it with the
        /// version read from the stream it loads.
        /// </summary>
        internal static double             streamVer	= 0.0;       

        /// <summary>
        /// The selected arrow, or null. fireArrowSelect clears the selected table and
        /// fireTablePanelSelect clears this arrow, so those two handlers leave at most one of the
        /// two selections set.
        /// </summary>
        internal Arrow			        currentArrow = null;
                /// <summary>
                /// LoadFrom replaces this collection with the one read from the stream, so a
                /// reference taken before a load still points at the old collection.
                /// </summary>
                private ArrowCollection	arrows;

        /// <summary>
        /// The table drawn with a red border. It is cleared when that table is removed, when an
        /// arrow is selected, or on a left mouse down on the canvas.
        /// </summary>
        private Table			        currentTablePanel = null;
                /// <summary>
                /// Order matters: AutoArrange lays tables out in this order, AutoJoin pairs them in
                /// this order, and MoveFirstTable moves one to the front.
                /// </summary>
                private TablePanelCollection    tablePanels;
                
        private DevExpress.XtraEditors.HScrollBar      hScrollBar;
        private DevExpress.XtraEditors.VScrollBar      vScrollBar;
                /// <summary>
                /// The arrow under the mouse pointer, set by OnMouseMove. The right-click menu, the
                /// link option dialog and double-click act on this arrow, not on currentArrow.
                /// </summary>
                private Arrow			editArrow;

                private bool			canMove;
                private float			scrollX;
                private float			scrollY;
                
                // cursors
                private System.Windows.Forms.Cursor	curVertResize;
                private System.Windows.Forms.Cursor	curHorzResize;
                private System.Windows.Forms.Cursor	curMove;
                private System.Windows.Forms.Cursor	curArrow;
                private System.Windows.Forms.Cursor	curMainDgnlResize;
                private System.Windows.Forms.Cursor	curSecDgnlResize;

        /// <summary>
        /// True while LoadFrom runs; UpdatePanelArrow returns at once then, so arrows are not
        /// recalculated against tables that are still being read.
        /// </summary>
        private bool loading;
        private System.ComponentModel.IContainer components;
        #endregion    
        #region 字符串数组定义
        #region 连接方式

        /// <summary>
        /// Row 0 holds the join keywords picked by an arrow's linkIndex, row 1 the comparison
        /// operators picked by its equalIndex. Each entry carries its own spaces, so Arrow2Sql
        /// appends them as they are, and BuildFromClause finds the join by searching for the exact
        /// row 0 text. LEFT and RIGHT sit at 1 and 2, the pair BuildFromClause swaps when it
        /// reverses a join.
        /// </summary>
        public string[][] ArrayJoin = new string[][]{
                                                        new string[]{
                                                                        	" INNER JOIN ",
                                                                            " LEFT JOIN ",
                                                                            " RIGHT JOIN ",
                                                                            " FULL JOIN "
                                                        },
                                                        new string[]{
                                                                        	" = ",
			                                                                " > ",
			                                                                " >= ",
			                                                                " < ",
			                                                                " <= ",
                                                                            " != "
                                                        }
                                                 };

        /// <summary>
        /// 双箭头的字段Key，用于表之间关联时去除重复的字段
        /// </summary>
        private HashSet<string> doubleArrowKeys = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Emptied by OnKeyDown after each Delete key press.
        /// </summary>
        private List<TableRelationInfo> tableRelationInfo = new List<TableRelationInfo>();

        #endregion
        #endregion



        #region PopMenu Element
        /// <summary>
        /// PopMenu2 opens on a right click while an arrow is under the pointer, PopMenuDel on any
        /// other right click; both repaint the canvas when they close.
        /// </summary>
        private ContextMenuStrip PopMenu2;
        private ToolStripMenuItem mnuLinkOption;
        private ToolStripSeparator mnuSeparator;
        private ToolStripMenuItem mnuDeleteLink;
        private ContextMenuStrip PopMenuDel;
        private ToolStripMenuItem mnuDeleteObj;
        #endregion

        #region Public function and property

        /// <summary>
        /// Constructor for the ERDesigner Control
        /// </summary>
		public ERDesigner() : base()
        {
            // Creates both context menus and hooks the KeyUp and KeyDown handlers before the
            // collections are made.
            InitializeComponent();
            // Both collections take this designer as their owner.
            arrows = new ArrowCollection(this);
            tablePanels = new TablePanelCollection(this);
            canMove = true;
            // Starts the cascade that AddTable uses; each added table sits 20 pixels further right
            // and down.
            offset = 0;
            // Painting only in WM_PAINT with double buffering keeps the white fill and arrow
            // drawing in OnPaint from flickering, and ResizeRedraw repaints the arrows whenever
            // the control changes size.
            SetStyle(ControlStyles.AllPaintingInWmPaint,true);
            SetStyle(ControlStyles.ResizeRedraw,true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer,true);
            SetStyle(ControlStyles.Selectable,true);
            
            // setup default cursors
            curArrow = Cursors.Arrow;
            curMove = Cursors.SizeAll;
            curHorzResize = Cursors.SizeWE;
            curVertResize = Cursors.SizeNS;
            curMainDgnlResize = Cursors.SizeNWSE;
            curSecDgnlResize = Cursors.SizeNESW;  
            // AutoScroll with a 4000 by 2000 margin leaves room to scroll well past the farthest
            // table.
            this.AutoScroll = true;
            this.AutoScrollMargin = new Size(4000, 2000);
            // Scrolling moves the table controls but not the arrows painted on the canvas, so
            // ERDesigner_Scroll recalculates every arrow.
            this.Scroll += new DevExpress.XtraEditors.XtraScrollEventHandler(this.ERDesigner_Scroll);
            this.Click += new EventHandler(ERDesigner_Click);
            this.AllowDrop = true;
            // Set on the field, not the property, so the loop over tables in the setter does not
            // run here.
            showCheckBox = true;
            // Clicking a table does not scroll it into view, and the mouse wheel raises Scroll
            // too, so arrows follow wheel scrolling as well.
            AlwaysScrollActiveControlIntoView = false;
            FireScrollEventOnMouseWheel = true;
        }

        [Browsable(false)]
        public ArrowCollection Arrows
        {
            get { return arrows; }
        }

        [Browsable(false)]
        public TablePanelCollection TablePanels
        {
            get { return tablePanels; }
        }

        internal bool CanMove
        {
            get{return canMove;}
            set
            {
                // Setting the same value returns early and changes nothing.
                if (CanMove == value)
                    return;
                
                canMove = value;
            }
        }

        [Browsable(false)]
        public Table CurrentTablePanel
        {
            get { return currentTablePanel; }
        }

        [Browsable(false)]
        public Arrow CurrentArrow
        {
            get { return currentArrow; }
        }

        bool showCheckBox;

        public bool ShowCheckBox
        {
            get { return showCheckBox; }
            set 
            {
                // Only tables already on the canvas are updated here; a same value returns before
                // the loop.
                if (showCheckBox == value)
                    return;
                showCheckBox = value;
                for (int i = 0; i < TablePanels.Count; i++)
                {
                    TablePanels[i].SetCheckBox(showCheckBox);
                }
            }
        }
        
        /// <summary>
        /// 美国/英文
        /// 简体中文
        /// </summary>
        public int LCID { get; set; }
        #endregion

        #region Add, Remove Table
        
        /// <summary>
        /// 新增Table
        /// </summary>
        /// <param name="Columns"></param>
        public Table AddTable(ColumnCollection Columns, string tablename)
        {
            // Each call moves the new panel 20 pixels right and down from the previous one: from
            // offset 0 the first table lands at (120,120) and the second at (140,140). ClearAll
            // does not reset the offset.
            offset += 20;
            Table tp = new Table(this);
            tp.Location = new Point(100+offset, 100+offset);
            tp.Size = new Size(150, 250);
            // An empty name gives a default title from the current count, so with two tables
            // already present the new one is titled "Table2". Name copies Title, and
            // MoveFirstTable matches on Name without regard to case.
            tp.Title = tablename.Length > 0 ? tablename : "Table" + TablePanels.Count;
            tp.Name = tp.Title;
            foreach (Column col in Columns)
            {
                tp.Columns.Add(col);
            }
			TablePanels.Add(tp);
            tp.BringToFront();

            // Raised so a host can rebuild the SQL for the new table.
            fireSQLChanged();
            return tp;
        }

        /// <summary>
        /// 新增Table
        /// </summary>
        /// <param name="Columns"></param>
        public Table AddTable(ColumnCollection Columns)
        {
            // Passing an empty name selects the default "Table" plus count title.
            return AddTable(Columns, "");            
        }

        /// <summary>
        /// 删除Table
        /// </summary>
        /// <param name="tablepanel"></param>
        /// <returns></returns>
		public bool RemoveTable(Table tablepanel)
        {
			// Returns false when the table is not on the canvas or when a BeforeRemoveTable
			// handler cancels; otherwise true after the removal.
			bool bRemove = false;
			if (TablePanels.Contains(tablepanel))
			{
                if (BeforeRemoveTable != null)
                {
                    // A handler vetoes through Cancel; the table then stays on the canvas and
                    // stays current.
                    TablePanelInformationArgs cancelArgs = new TablePanelInformationArgs(tablepanel);
                    BeforeRemoveTable(this, cancelArgs);
                    if (cancelArgs.Cancel)
                        return bRemove;
                }

                // Cleared before removal so that DelCurrObject and the select handlers do not act
                // on a removed panel.
                if(currentTablePanel==tablepanel)
                    currentTablePanel = null;
                TablePanels.Remove(tablepanel);

                fireSQLChanged();
                bRemove = true;
			}
			return bRemove;
        }

        /// <summary>
        /// 将LoopUpEdit指定的表，设置为第一个表(Main-表)
        /// 原有箭头保留
        /// </summary>
        /// <param name="tablename"></param>
        public void MoveFirstTable(string tablename)
        {
            // Finds the first table whose Name matches without regard to case; an unknown name
            // does nothing.
            Table table = null;
            
            foreach (Table item in TablePanels)
            {
                if (string.Compare(item.Name,tablename, true) == 0)
                {
                    table = item;
                    break;
                }
            }

            if (table == null)
                return;

            // MoveFirst reports whether the order changed; only then is SQLChanged raised and the
            // layout rebuilt, which places the moved table at the top left.
            if(TablePanels.MoveFirst(table))
            {
                fireSQLChanged();
                AutoArrange();
            }
        }
        #endregion

        #region Add, Remove Arrow
        #region 新增/关闭 箭头
        /// <summary>
        /// 增加箭头
        /// </summary>
        /// <param name="srcTablePanel"></param>
        /// <param name="srcIndex">实体ID</param>
        /// <param name="destTable"></param>
        /// <param name="destIndex">实体ID</param>
        /// <returns></returns>
        public Arrow AddArrow(Table srcTablePanel, int srcIndex, Table destTable, int destIndex)
        {
            // A negative column index means no column was hit, so no arrow is made and null is
            // returned.
            if (srcIndex < 0 || destIndex < 0)
                return null;

            // ContainArrow checks both directions, so A.x to B.y and B.y to A.x count as the same
            // link and the second one returns null.
            if (ContainArrow(srcTablePanel, srcIndex, destTable, destIndex))
                return null;

            Arrow arrow = new Arrow(this, srcTablePanel, srcIndex, destTable, destIndex, false);
            
            // BeforeAddArrow gets the candidate together with the current arrows; Cancel drops the
            // candidate and null is returned.
            if (BeforeAddArrow != null)
            {
                ArrowInformationArgs args = new ArrowInformationArgs(arrow, arrows);
                BeforeAddArrow(this, args);
                if (args.Cancel)
                    return null;
            }

            // Added only after the veto check, so a cancelled arrow never reaches the collection
            // or SQLChanged.
            Arrows.Add(arrow);
            fireSQLChanged();
            return arrow;
        }
        #endregion


        #region 删除箭头
        /// <summary>
        /// 删除箭头
        /// </summary>
        /// <param name="arrow"></param>
        /// <returns></returns>
		public bool RemoveArrow(Arrow arrow)
        {
            // Returns false for an arrow not in the collection, true after it has been removed.
            bool bRemoved = false; 
            
			if (Arrows.Contains(arrow))
			{
				if (arrow == currentArrow)
					currentArrow = null;
				
                // RemovedArrow fires before the arrow leaves the collection, so handlers can still
                // find it there.
                fireRemovedArrow(arrow);
				Arrows.Remove(arrow);

                fireSQLChanged();
                bRemoved = true; 
            }
			return bRemoved;
        }
        #endregion

        /// <summary>
        /// True when an arrow already links the same two columns of the same two tables, in either
        /// direction.
        /// </summary>
        private bool ContainArrow(Table srcTablePanel, int srcIndex, Table destTable, int destIndex)
        {
            foreach (Arrow arrow in Arrows)
            {
                if (((arrow.Origin == srcTablePanel && arrow.OriginIndex == srcIndex && arrow.Destination == destTable && arrow.DestinationIndex == destIndex)
                    || (arrow.Destination == srcTablePanel && arrow.DestinationIndex == srcIndex && arrow.Origin == destTable && arrow.OriginIndex == destIndex))
                    )
                    return true;
            }
            return false;
        }

        #endregion



        #region BuildSql
        /// <summary>
        /// 生成SQL
        /// </summary>
        /// <param name="GetFilterClause"></param>
        /// <param name="GetFilterClausePerTable">每个表的过滤条件</param>
        /// <returns></returns>
        public string BuildSql(Func<string> GetFilterClause, Func<WNTable, string> GetFilterClausePerTable = null)
        {
            // querySqls maps each table to its full subquery, sqlSelects to its select list with
            // source expressions and aliases, and notSysfields to the bare output names the outer
            // SELECT lists. Only tables that produce a query enter these maps.
            var querySqls = new Dictionary<Table, string>();
            var sqlSelects = new Dictionary<Table, string>();
            var notSysfields = new Dictionary<Table, string>();
            Table mainTable = null;

            // Cleared so that join keys recorded by an earlier build do not hide columns in this
            // one.
            doubleArrowKeys.Clear();
            var isSysReportForm = false;
            // Tables without metadata in Tag are skipped. The main table is remembered before any
            // later skip, so a main table without ticked fields still leads to an empty result.
            foreach (Table tableUI in TablePanels)
            {
                var tableWn = (WNTable)tableUI.Tag;
                if (tableWn == null)
                    continue;
                if (tableWn.IsMain)
                {
                    mainTable = tableUI;
                }
                // Group tables are queried by hand in DoGroupFieldTable instead of through the
                // query service.
                if (tableWn.IsGroupField)
                {
                    DoGroupFieldTable(tableUI, querySqls, sqlSelects, notSysfields);
                    continue;
                }
                var oMetaSER = new MetadataServiceProxy();
                var oMetadata = oMetaSER.GetFormMetadata(tableWn.SourceFormId, true);
                string notNeedTransNames = "";
                string notNeedTransAlis = "";
                var selectKeysToReplace = new Dictionary<string, string>();
                var reportService = new DevReportServiceProxy();
                var selFldMap = reportService.GetSelectRefFieldsMap(tableWn.SourceFormId);
                // Besides returning the keys, this ticks join columns and main-org fields, so the
                // list shown to the user can change during a build.
                string fldKeys = GetSelectedFieldKeys(tableUI, out notNeedTransNames, out notNeedTransAlis, oMetadata, selectKeysToReplace, selFldMap);
                // A table with no field to query adds nothing to the maps.
                if (string.IsNullOrEmpty(fldKeys))
                    continue;

                // Once any table's form is a system report form the flag stays true, every later
                // table is skipped and the build ends with an empty string.
                if (!isSysReportForm)
                    isSysReportForm = oMetadata.BusinessInfo.GetForm() is Kingdee.BOS.Core.Metadata.FormElement.SysReportForm;
                if (isSysReportForm)
                    continue;
                
                // A per-table filter is passed only when the caller supplied
                // GetFilterClausePerTable; otherwise the filter is empty.
                var builderParam = new QueryBuilderParemeter
                {
                    IsQueryFromWnReport = true,
                    FormId = tableWn.SourceFormId,
                    SelectItems = SelectorItemInfo.CreateItems(fldKeys),
                    FilterClauseWihtKey = GetFilterClausePerTable == null ? "" : GetFilterClausePerTable(tableWn)//根据已选界面上的字段info获得过滤条件字符格式
                };
                var service = new QueryServiceProxy();
                var queryObject = service.GetQueryObject(builderParam);
                // Extra names whose table prefix is not in the query's FROM text are dropped
                // together with their aliases.
                RemoveInvalidFields(queryObject.SQLFrom, ref notNeedTransNames, ref notNeedTransAlis);
                // Every new line in the subquery gets a tab so it sits indented inside the
                // parentheses of the join text built later.
                querySqls.Add(tableUI, ToSqlQueryString(queryObject, notNeedTransNames, selectKeysToReplace).Replace(Environment.NewLine, Environment.NewLine + "\t"));
                // The outer SELECT names: the query's field list on one line plus the extra
                // aliases, e.g. "FID,FNUMBER" plus "A" gives "FID,FNUMBER,A".
                var notSysfs = queryObject.SQLFields.Replace(Environment.NewLine, "");
                if (!string.IsNullOrEmpty(notNeedTransAlis))
                    notSysfs = notSysfs + "," + notNeedTransAlis;
                notSysfields.Add(tableUI, notSysfs);
                var sqlSelect = queryObject.SQLSelect.Replace(Environment.NewLine, "");
                if (!string.IsNullOrEmpty(notNeedTransNames))
                    sqlSelect = sqlSelect + "," + notNeedTransNames;
                sqlSelects.Add(tableUI, sqlSelect);
            }
            // A missing main table returns a localized resource text instead of SQL, so a caller
            // cannot treat every non-empty result as SQL.
            if (mainTable == null)
                return ResManager.LoadKDString("请指定某一实体为主实体", "002483030026137", SubSystemType.BOS);
            // An empty string here means there is nothing to combine yet, for example while the
            // canvas is still being set up or the main table has no ticked column.
            if (isSysReportForm || notSysfields.Count == 0 || querySqls.Count == 0 || !querySqls.ContainsKey(mainTable))
            {
                // The extra check catches a system report form too, which also ends the build with
                // an empty result.
                return "";//还在初始化完成界面
            }
            // The FROM part is built before the SELECT part so that Arrow2Sql has already filled
            // doubleArrowKeys when BuildSelectClause reads it. Each table's fields first take their
            // names from its own select list again, not the outer aliases of an earlier build.
            foreach (var item in sqlSelects)
                this.SetFieldAlis(item.Key, item.Value);
            // An empty FROM means some table with a query is not linked to the main table through
            // arrows.
            var oFromSql = BuildFromClause(mainTable, querySqls);
            var oSelSql = BuildSelectClause(mainTable, notSysfields, sqlSelects);
            if (string.IsNullOrEmpty(oSelSql) || string.IsNullOrEmpty(oFromSql))
                return "";

            // The filter callback is always invoked and its text is appended after the FROM part,
            // so GetFilterClause must be given.
            var finalSql = oSelSql + Environment.NewLine
                                        + oFromSql + Environment.NewLine
                                        + GetFilterClause();

            return finalSql;
        }
        #endregion
        


        #region 分录实体用
        /// <summary>
        /// Builds a group table's query by hand from the "BOS_FORMGROUP" form metadata: the primary
        /// key and each ticked field of that form's first entry become "alias.Column AS Name"
        /// items, with multilingual text fields read through the language table. The results go
        /// into the same three maps BuildSql fills for other tables.
        /// </summary>
        private void DoGroupFieldTable(Table table, Dictionary<Table, string> querySqls, Dictionary<Table, string> sqlSelects, Dictionary<Table, string> sqlFields)
        {
            var selectedfields = GetSelectedFieldsForGroupField(table);
            // Without ticked fields the table is left out of all three maps.
            if (selectedfields.Count < 1)
                return;
            var oTable = (WNTable)table.Tag;
            var oMetaSER = new MetadataServiceProxy();
            var oGroupMeta = oMetaSER.GetFormMetadata("BOS_FORMGROUP", true).BusinessInfo;
            string PkFieldName = oGroupMeta.GetForm().PkFieldName;
            List<string> txtSelectFldNames = new List<string>();
            List<string> strFieldNames = new List<string>();
            bool hasMultiLangField = false;
            var tableAlias = "t0";
            var langTableAlias = "t0_L";
            // The first call moves SourceFormId into GroupTableName and points the table at the
            // group form's first entry. Later calls see GroupTableName already set and skip this,
            // so the switch happens once per table object; for example a SourceFormId of "X"
            // becomes GroupTableName "X".
            if (string.IsNullOrEmpty(oTable.GroupTableName))
            {
                oTable.GroupTableName = oTable.SourceFormId;
                oTable.SourceFormId = oGroupMeta.GetForm().Id;
                oTable.EntityKey = oGroupMeta.Entrys[0].Key;
                oTable.IsEntity = true;
            }
            foreach (var item in selectedfields)
            {
                // The stored alias, when present, is the output name; otherwise the column name is
                // used.
                string fieldName = string.IsNullOrEmpty(item.FieldAlis) ? item.FieldName : item.FieldAlis;
                // The primary key always comes from the base table alias t0, even when it is not
                // one of the entry's fields.
                if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(item.FieldName, PkFieldName))
                {
                    txtSelectFldNames.Add(string.Format("{0}.{1} AS {2}", tableAlias, item.FieldName, fieldName));
                    strFieldNames.Add(fieldName);
                    continue;
                }
                var grpFld = oGroupMeta.GetField(item.Key);
                // Fields the group form does not know, or that belong to another entity than its
                // first entry, are left out.
                if (grpFld == null || !Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(grpFld.Entity.Key, oGroupMeta.Entrys[0].Key))
                    continue;
                var isMultiLangField = grpFld is MultiLangTextField;
                if (isMultiLangField)
                    hasMultiLangField = true;
                // Multilingual text fields read from t0_L and all others from t0, e.g. "t0_L.FNAME
                // AS FNAME".
                txtSelectFldNames.Add(string.Format("{0}.{1} AS {2}", isMultiLangField ? langTableAlias : tableAlias, item.FieldName, fieldName));
                strFieldNames.Add(fieldName);
            }
            // Output names only, which BuildSelectClause prefixes with the table alias.
            sqlFields.Add(table, string.Join(",", strFieldNames));
            var sqlSel = string.Join(",", txtSelectFldNames);
            sqlSelects.Add(table, sqlSel);

            var strbuilder = new StringBuilder();
            strbuilder.AppendFormat(" FROM {0} {1} ", oTable.GroupTableName, tableAlias);
            strbuilder.AppendLine();
            if (hasMultiLangField)
            {
                // The language table is the group table name plus "_L", joined on the primary key
                // and on the locale of the current thread's culture, so names come back in the
                // user's language.
                strbuilder.AppendFormat(" LEFT JOIN {0} {1} ", oTable.GroupTableName + "_L", langTableAlias);
                strbuilder.AppendFormat(" ON ({0}.{1}={2}.{3} AND {4}.FLOCALEID={5})", tableAlias, PkFieldName, langTableAlias, PkFieldName, langTableAlias, System.Threading.Thread.CurrentThread.CurrentCulture.LCID);
                strbuilder.AppendLine();
            }
            // No WHERE is written here, so a per-table filter does not apply to group tables.
            querySqls.Add(table, "SELECT " + sqlSel + Environment.NewLine + strbuilder);
        }
        #endregion


        /// <summary>
        /// Assembles SELECT, FROM, WHERE, GROUP BY and ORDER BY from the query object's parts in
        /// that order, skipping blank optional clauses; a null query gives an empty string.
        /// </summary>
        private string ToSqlQueryString(QueryObject oQuery, string notNeedTransFields, Dictionary<string, string> selectKeysToReplace = null)
        {
            if (oQuery == null)
                return "";
            StringBuilder strbuilder = new StringBuilder();
            var oSelect = oQuery.SQLSelect;
            if (selectKeysToReplace != null && selectKeysToReplace.Count > 0)
            {
                foreach (var item in selectKeysToReplace)
                {
                    // Each replacement upper-cases the whole select text first, so keys match
                    // regardless of case while the replacing expression is inserted as given.
                    oSelect = oSelect.ToUpper().Replace(item.Key.ToUpper(), item.Value);
                }
            }
            // The DISTINCT keyword from the query object is kept here; GROUP BY is written before
            // ORDER BY further down.
            strbuilder.Append(" SELECT ").Append(oQuery.IsDistincted ? " DISTINCT " : "").Append(oSelect);
            if (!string.IsNullOrEmpty(notNeedTransFields))
            {
                // Extra field names follow the query's own select list, after a comma.
                strbuilder.Append(",").Append(notNeedTransFields).Append(" ");
            }
            strbuilder.Append(" FROM ").Append(oQuery.SQLFrom);
            if (!string.IsNullOrWhiteSpace(oQuery.SQLWhere))
            {
                strbuilder.Append(" WHERE ").Append(oQuery.SQLWhere);
            }
            if (!string.IsNullOrWhiteSpace(oQuery.SQLGroupBy))
            {
                strbuilder.Append(" GROUP BY ").Append(oQuery.SQLGroupBy);
            }
            if (!string.IsNullOrWhiteSpace(oQuery.SQLOrderBy))
            {
                strbuilder.Append(" ORDER BY ").Append(oQuery.SQLOrderBy);
            }
            return strbuilder.ToString();
        }

        /// <summary>
        /// Keeps each entry of the name list that does not have exactly one dot, or whose part
        /// before the dot appears after a space in the FROM text, and keeps the alias at the same
        /// position with it. Example: names "t1.FA,t9.FB", aliases "A,B", FROM containing " t1"
        /// gives "t1.FA" and "A". Empty lists split into one empty entry and come back empty.
        /// </summary>
        private void RemoveInvalidFields(string sSQLFrom, ref string notNeedTransFieldNames, ref string notNeedTransFieldAlis)
        {
            StringBuilder sValidFieldNames = new StringBuilder();
            StringBuilder sValidFieldAlis = new StringBuilder();
            string[] names = notNeedTransFieldNames.Split(',');
            string[] alis = notNeedTransFieldAlis.Split(',');
            // The two lists are matched by position, so both must have the same number of entries.
            int index = -1;
            foreach (string name in names)
            {
                index += 1;
                string[] parts = name.Split('.');
                if(parts.Length !=2 || sSQLFrom.IndexOf(" " + parts[0]) != -1)
                {
                    if (sValidFieldNames.Length > 0)
                        sValidFieldNames.Append(",");
                    sValidFieldNames.Append(name);
                    if (sValidFieldAlis.Length > 0)
                        sValidFieldAlis.Append(",");
                    sValidFieldAlis.Append(alis[index]);
                }
            }
            notNeedTransFieldNames = sValidFieldNames.ToString();
            notNeedTransFieldAlis = sValidFieldAlis.ToString();
        }

        /// <summary>
        /// Lists the main table's columns first, then the other tables', each prefixed with its
        /// alias. A name already listed is renamed with the table alias as a suffix, or omitted
        /// when it is a same-named join key. Example: FID in main alias M and table T2 gives
        /// "M.FID" and "T2.FID As FID_T2".
        /// </summary>
        private string BuildSelectClause(Table mainTable,Dictionary<Table,string> SQLFields, Dictionary<Table,string> SQLSelects)
        {
            HashSet<string> allFieldKeys = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ").Append(Environment.NewLine);

            #region 主表select列
            // Registering the main table's names first is what makes any later table with the same
            // name take a suffixed alias.
            string[] fields = SQLFields[mainTable].Split(',');
            sb.Append("\t");
            foreach (string field in fields)
            {
                sb.Append(string.Format("{0}.{1}", mainTable.GetAlias(), field)).Append(",");
                allFieldKeys.Add(field);
            }
            //主表设置 
            this.SetFieldAlis(mainTable, SQLSelects[mainTable]);
            #endregion

            #region 辅表
            // Iteration follows the dictionary, whose order of insertion matches the table order
            // in BuildSql.
            foreach (var item in SQLFields)
            {
                if (item.Key != mainTable)
                {
                    Table table = item.Key;
                    string notSysFld = SQLFields[table];
                    string[] fieldNames = notSysFld.Split(',');
                    sb.Append("\t");
                    // Resets this table's field aliases from its own select list before any
                    // renaming below.
                    this.SetFieldAlis(table, SQLSelects[table]);
                    foreach (string field in fieldNames)
                    {
                        string alias = "";
                        string fldName = "";
                        if (allFieldKeys.Contains(field))//有同名字段
                        {
                            // A repeated name that an arrow joins on both sides holds the same
                            // value, so it is left out and the field's alias is cleared to an
                            // empty string.
                            if (doubleArrowKeys.Contains(field))
                            {
                                this.SetFieldAlis(table, SQLSelects[table], field, "");
                                continue;
                            }
                            // The name is cut to 30 characters: "FMATERIALID_T2" stays whole, but
                            // a 35-character result keeps only its first 30.
                            fldName = string.Format("{0}_{1}", field, table.GetAlias());
                            if (fldName.Length > 30)
                            {
                                fldName = fldName.Substring(0, 30);
                            }
                            alias = string.Format(" As {0}", fldName);
                        }
                        sb.Append(string.Format("{0}.{1}{2}", table.GetAlias(), field, alias)).Append(",");
                        // Registered so that a third table with the same name is renamed too.
                        allFieldKeys.Add(field);
                        if (!string.IsNullOrEmpty(fldName))
                        {
                            // The field remembers its new outer name so that later code can find
                            // its column under it.
                            this.SetFieldAlis(table, SQLSelects[table], field, fldName);
                        }
                    }
                }
            }
            #endregion

            // Removes the trailing comma left by the last column; the final Trim also removes a
            // leading one.
            if (sb.ToString().EndsWith(","))
            {
                sb.Remove(sb.Length - 1, 1);
            }
            return sb.ToString().Trim().Trim(',');
        }

        /// <summary>
        /// Splits a select list on commas and each item on an AS keyword, keeps the last dotted
        /// part on both sides, and stores the alias, upper-cased, on the first matching field of
        /// the table. Given a fieldname, only items containing it are used and alis replaces the
        /// alias. Example: "t0.FNumber AS FNumber" gives name FNumber and alias FNUMBER.
        /// </summary>
        private void SetFieldAlis(Table table,string SQLSelect,string fieldname = null, string alis = null)
        {
            var selectItems = SQLSelect.Split(',');
            if(!string.IsNullOrEmpty(fieldname))
            {
                // This filter is by substring; the exact comparison of the name comes further
                // down.
                selectItems = selectItems.Where(s => s.Contains(fieldname)).ToArray();
            }
            foreach (var s in selectItems)
            {
                var parts = s.Split(new[] { " as ", " As ", " AS ", "aS" }, StringSplitOptions.RemoveEmptyEntries);
                string name = "";
                string aliasname = "";
                // An item with one part keeps its name as alias; items that split into more than
                // two parts are skipped.
                if (parts.Length == 2)
                {
                    name = parts[0];
                    aliasname = parts[1];
                }
                else if (parts.Length == 1)
                {
                    name = parts[0];
                    aliasname = parts[0];
                }
                else { continue; }
                var nameparts = name.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                name = nameparts[nameparts.Length - 1];
                var aliasnameparts = aliasname.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                aliasname = aliasnameparts[aliasnameparts.Length - 1];
                if (string.IsNullOrEmpty(fieldname) || string.Compare(fieldname, name, true) == 0)
                {
                    if (!string.IsNullOrEmpty(fieldname))
                    {
                        aliasname = alis;
                    }
                    foreach (CheckedListBoxItem item in table._tableList.Items)
                    {
                        var oMeta = (WNField)item.GetTag(table.ItemTags);
                        if (oMeta != null)
                        {
                            // A field matches by its FieldName against the name or the whole item,
                            // or, for the two element types tested here, by its key against the
                            // alias (the second with dots turned into underscores and compared as
                            // a prefix).
                            if (string.Compare(oMeta.FieldName, name, true) == 0 || string.Compare(oMeta.FieldName, s, true) == 0 || (oMeta.ElementType == 60523 && oMeta.Key == aliasname || oMeta.ElementType == 6052300 && oMeta.Key.Replace('.', '_').ToUpper().StartsWith(aliasname.ToUpper())))
                            {
                                // Only the first matching field takes the alias.
                                oMeta.FieldAlis = aliasname.ToUpper();
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据箭头，组装SQL
        /// </summary>
        /// <param name="arrow"></param>
        /// <returns></returns>
        private string Arrow2Sql(Arrow arrow)
        {

            // Writes "(" origin placeholder ") originAlias", the join keyword, "(" destination
            // placeholder ") destAlias ON originAlias.col op destAlias.col". BuildFromClause cuts
            // this text at the join keyword and at " ON ", and only at its end are the
            // placeholders swapped for the real subqueries.
            string auxCol = arrow.Origin.GetColumnAlias(arrow.OriginIndex);
            string mainCol = arrow.Destination.GetColumnAlias(arrow.DestinationIndex);
            StringBuilder strbuild = new StringBuilder();
            strbuild.Append(" (").Append(Environment.NewLine);
            strbuild.Append(" \t").Append(arrow.Origin.GetTablePlaceholder()).Append(Environment.NewLine);
            strbuild.Append(" ) ").Append(arrow.Origin.GetAlias()).Append(Environment.NewLine);
            strbuild.Append(ArrayJoin[0][arrow.linkIndex]).Append(" (").Append(Environment.NewLine);
            strbuild.Append(" \t").Append(arrow.Destination.GetTablePlaceholder()).Append(Environment.NewLine);
            strbuild.Append(" ) ").Append(arrow.Destination.GetAlias());
            strbuild.Append(" ON ");
            strbuild.Append(arrow.Origin.GetAlias() + "." + auxCol);
            strbuild.Append(ArrayJoin[1][arrow.equalIndex]);
            strbuild.Append(arrow.Destination.GetAlias() + "." + mainCol).Append(Environment.NewLine);
            // A join on the same column name on both sides is recorded so BuildSelectClause lists
            // that name once; for T1.FID = T2.FID, FID is recorded and T2's FID is omitted when
            // FID is already listed.
            if (string.Compare(auxCol, mainCol, true) == 0 && !doubleArrowKeys.Contains(auxCol))
            {
                doubleArrowKeys.Add(auxCol);
            }
            return strbuild.ToString();
        }

        /// <summary>
        /// 获取一张表SQL的【SELECT字段】部分
        /// </summary>
        /// <param name="table"></param>
        /// <param name="meta"></param>
        /// <returns></returns>
        private string GetSelectedFieldKeys(Table table, out string notNeedTransFieldNames, out string notNeedTransFieldAlis, FormMetadata meta,
            Dictionary<string, string> selectKeysToReplace = null, Dictionary<string, List<SelectField>> selFldMap = null)
        {
            // Builds the comma list of field keys for one table's query from its ticked list
            // items, and may add replacement expressions for selectKeysToReplace.
            StringBuilder sb = new StringBuilder();
            StringBuilder sbFldNames = new StringBuilder();
            StringBuilder sbFldAlias = new StringBuilder();
            List<string> transitionFieldNames = new List<string>();
            var oTableMeta = (WNTable)table.Tag;

            WNField oField;
            foreach (CheckedListBoxItem item in table._tableList.Items)
            {
                oField = (WNField)item.GetTag(table.ItemTags);
                if (oField != null)
                {
                    // IsSelected follows the tick, but a column used by an arrow, and on the main
                    // table any main-org field, is ticked by force so that it is always in the
                    // subquery.
                    oField.IsSelected = item.CheckState == CheckState.Checked;
                    if (!oField.IsSelected && IsArrowNode(oField, table))
                    {
                        item.CheckState = CheckState.Checked;
                        oField.IsSelected = true;
                    }
                    if (oTableMeta.IsMain && oField.IsMainOrgField)
                    {
                        item.CheckState = CheckState.Checked;
                        oField.IsSelected = true;
                    }
                    if (item.CheckState == CheckState.Checked)
                    {
                        //转换字段处理
                        if (oField.ElementType == 60523 && selFldMap.ContainsKey(oField.Key))
                        {
                            // For fields of the element type tested here that have an entry in
                            // selFldMap, each display property other than FOPCODE is added as "Key
                            // As Key_with_underscores", cut to 30 characters, and its select name
                            // joins one expression concatenated with " || ';' || ". That
                            // expression, under the field's own key, later replaces the field's
                            // own select expression.
                            var oFlexKey = oField.Key;
                            var oSelectFlds = selFldMap[oField.Key];
                            var appendFields = "";
                            var fGap = " || ';' || ";
                            var beReplaceField = oField.Key;
                            foreach (var oSelectProperty in oSelectFlds)
                            {
                                // The property whose FieldName equals the field's key supplies the
                                // select expression that is replaced.
                                if (string.Compare(oSelectProperty.FieldName, oField.Key, true) != 0)
                                {
                                    if (oSelectProperty is SelectFlexField && (oSelectProperty as SelectFlexField).IsDisplayProperty
                                        && string.Compare((oSelectProperty as SelectFlexField).DispalyFieldName, "FOPCODE", true) != 0)
                                    {
                                        var oNewKey = oSelectProperty.Key.Replace('.', '_');
                                        if (oNewKey.Length > 30)
                                        {
                                            oNewKey = oNewKey.Substring(0, 30);
                                        }
                                        var selectName = string.Format("{0} As {1}", oSelectProperty.Key, oNewKey);
                                        // Skips a property already added, so the same select item
                                        // is not listed twice.
                                        if (!oFlexKey.ContainsEx(selectName))
                                        {
                                            oFlexKey = oFlexKey + "," + selectName;
                                            appendFields = appendFields + fGap + " " + oSelectProperty.GetSelectFieldNameNoAs() + " ";
                                        }
                                    }
                                }
                                else
                                {
                                    beReplaceField = oSelectProperty.GetSelectFieldName();
                                }
                            }
                            if (!string.IsNullOrEmpty(appendFields))
                            {
                                // The Substring drops the separator in front of the first
                                // expression, so " || ';' ||  a  || ';' ||  b " starts at " a".
                                appendFields = string.Format("{0} As {1}", appendFields.Substring(fGap.Length), oField.Key);
                                if (selectKeysToReplace != null)
                                {
                                    selectKeysToReplace.Add(beReplaceField, appendFields);
                                }
                            }
                            if (sb.Length > 0)
                                sb.Append(",");
                            sb.Append(oFlexKey);
                        }
                        // The comma in front matches whole select items only, so a key such as
                        // Qty is not taken for one already listed because FQty is.
                        else if (!("," + sb).ContainsEx("," + oField.Key))
                        {
                            // Plain fields are added once each, keeping the order of the list
                            // items.
                            if (sb.Length > 0)
                                sb.Append(",");
                            sb.Append(oField.Key);
                            transitionFieldNames.Add(oField.Key);
                        }
                    }
                }
            }
            notNeedTransFieldNames = sbFldNames.ToString();
            notNeedTransFieldAlis = sbFldAlias.ToString();
            return sb.ToString();
        }

        /// <summary>
        /// Applies the same forced ticking as GetSelectedFieldKeys, for join columns and main-org
        /// fields of the main table, but returns the ticked field objects for DoGroupFieldTable.
        /// </summary>
        private List<WNField> GetSelectedFieldsForGroupField(Table table)
        {
            List<WNField> flds = new List<WNField>();
            var oTableMeta = (WNTable)table.Tag;
            foreach (CheckedListBoxItem item in table._tableList.Items)
            {
                var oField = (WNField)item.GetTag(table.ItemTags);
                if (oField != null)
                {
                    oField.IsSelected = item.CheckState == CheckState.Checked;
                    if (!oField.IsSelected && IsArrowNode(oField, table))
                    {
                        item.CheckState = CheckState.Checked;
                        oField.IsSelected = true;
                    }
                    if (oTableMeta.IsMain && oField.IsMainOrgField)
                    {
                        item.CheckState = CheckState.Checked;
                        oField.IsSelected = true;
                    }
                    if (item.CheckState == CheckState.Checked)
                    {
                        flds.Add(oField);
                    }
                }
            }
            return flds;
        }

        /// <summary>
        /// 判断该行是否是箭头用的列(在不同表的箭头中作为关系节点)
        /// 【勾选强制勾选，否则没法生成SQL语句】
        /// </summary>
        /// <param name="wnfield"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        private bool IsArrowNode(WNField wnfield, Table table)
        {
            // True when the field's key equals, case-sensitively, the column key at either end of
            // any arrow that touches this table.
            if (Arrows.Count > 0)
            {
                foreach (Arrow arrow in Arrows)
                {
                    if (table == arrow.Origin)
                    {
                        var key = arrow.Origin.GetColumnKey(arrow.OriginIndex);
                        if (string.Compare(wnfield.Key, key) != 0)
                            continue;
                        return true;
                    }
                    else if (table == arrow.Destination)
                    {
                        string key = arrow.Destination.GetColumnKey(arrow.DestinationIndex);
                        if (string.Compare(wnfield.Key, key) == 0)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 按连接顺序排列箭头
        /// Each arrow touches a table that the main table or an arrow before it has already brought
        /// into the FROM clause. Arrows with a table that has no query are left out, and so are
        /// arrows that no chain of arrows links to the main table.
        /// </summary>
        private List<Arrow> OrderedArrows(Table mainTable, Dictionary<Table, string> querySqls)
        {
            // Arrows touching the main table go first; all others wait in rest. Arrows whose
            // tables have no query are dropped at once.
            List<Arrow> ordered = new List<Arrow>();
            List<Arrow> rest = new List<Arrow>();
            foreach (Arrow arrow in Arrows)
            {
                if (!querySqls.ContainsKey(arrow.Origin) || !querySqls.ContainsKey(arrow.Destination))
                    continue;
                if (arrow.Origin == mainTable || arrow.Destination == mainTable)
                    ordered.Add(arrow);
                else
                    rest.Add(arrow);
            }
            // An arrow that shares a table with an ordered arrow touches a table already joined.
            for (int i = 0; i < ordered.Count; i++)
            {
                // The bound grows as arrows are appended, so each new arrow is searched from in
                // turn. Example: main M with arrows M–A, A–B, B–C and D–E gives M–A, then A–B,
                // then B–C; D–E stays in rest and is dropped.
                List<Arrow> next = rest.FindAll(arrow => comparArrow(ordered[i], arrow) >= 0);
                ordered.AddRange(next);
                rest.RemoveAll(next.Contains);
            }
            return ordered;
        }

        /// <summary>
        /// 获取SQL的【FROM】部分
        /// The main table, then one join for each other table, cut from the text that Arrow2Sql
        /// writes for the arrow that reaches it. A further arrow between two tables already joined
        /// adds its condition to the ON of the later one's join. Returns "" when a table with a
        /// query is not linked to the main table.
        /// </summary>
        private string BuildFromClause(Table mainTable, Dictionary<Table, string> querySqls)
        {
            // joinedTables records the order in which tables enter the FROM clause, and joins
            // holds the join text for each table other than the main one.
            List<Table> joinedTables = new List<Table>();
            Dictionary<Table, StringBuilder> joins = new Dictionary<Table, StringBuilder>();
            joinedTables.Add(mainTable);
            foreach (Arrow arrow in OrderedArrows(mainTable, querySqls))
            {
                // Arrow2Sql writes the origin's subquery, then the join type with the
                // destination's subquery, then " ON " and the condition.
                string arrowSql = Arrow2Sql(arrow);
                // The text still holds placeholders, not subqueries, so the first join keyword and
                // the first " ON " after it are the ones Arrow2Sql wrote.
                int joinPos = arrowSql.IndexOf(ArrayJoin[0][arrow.linkIndex]);
                int onPos = arrowSql.IndexOf(" ON ", joinPos);
                int originPos = joinedTables.IndexOf(arrow.Origin);
                int destinationPos = joinedTables.IndexOf(arrow.Destination);
                // With both ends already joined the arrow adds its condition to the later table's
                // join, e.g. "ON A.FID = M.FID AND A.FORG = M.FORG".
                if (originPos >= 0 && destinationPos >= 0)
                {
                    Table later = originPos > destinationPos ? arrow.Origin : arrow.Destination;
                    joins[later].Append(" AND ").Append(arrowSql.Substring(onPos + " ON ".Length).TrimEnd());
                }
                else if (originPos >= 0)
                {
                    // The origin is joined, so the text from the join keyword on, "LEFT JOIN (
                    // dest ) D ON ...", joins the destination as written.
                    joinedTables.Add(arrow.Destination);
                    joins.Add(arrow.Destination, new StringBuilder(arrowSql.Substring(joinPos).TrimEnd()));
                }
                else
                {
                    // The origin joins the destination: LEFT and RIGHT swap, so that the join
                    // keeps the rows that the arrow's join type keeps.
                    int linkIndex = arrow.linkIndex == 1 ? 2 : arrow.linkIndex == 2 ? 1 : arrow.linkIndex;
                    // The arrow order guarantees that one end is joined, so here the destination
                    // is. For an arrow A LEFT JOIN M with M joined, the text becomes "RIGHT JOIN (
                    // A ) A ON ...", and both keep every row of A.
                    joinedTables.Add(arrow.Origin);
                    joins.Add(arrow.Origin, new StringBuilder(ArrayJoin[0][linkIndex])
                        .Append(arrowSql.Substring(0, joinPos).TrimEnd())
                        .Append(arrowSql.Substring(onPos).TrimEnd()));
                }
            }
            // Three tables with queries and one arrow join only two, so the FROM part is empty.
            if (joinedTables.Count < querySqls.Count)
                return "";

            StringBuilder strbuild = new StringBuilder();
            strbuild.Append("FROM").Append(" (").Append(Environment.NewLine);
            strbuild.Append(" \t").Append(mainTable.GetTablePlaceholder()).Append(Environment.NewLine);
            strbuild.Append(" ) ").Append(mainTable.GetAlias());
            // Joins follow the order in which tables were reached, so each ON refers only to
            // tables already in the clause.
            foreach (Table table in joinedTables)
            {
                if (table != mainTable)
                    strbuild.Append(Environment.NewLine).Append(joins[table]);
            }
            foreach (var item in querySqls)
            {
                // Every placeholder, the main table's included, is swapped for that table's
                // subquery at the end.
                strbuild.Replace(item.Key.GetTablePlaceholder(), item.Value);
            }
            return strbuild.ToString();
        }

        /// <summary>
        /// Uses the field's key when the list item carries a field, otherwise the Name of the first
        /// column whose Text equals text, and an empty string when nothing matches.
        /// </summary>
        private string GetColumnName(Table table, string text, CheckedListBoxItem field)
        {
            if (field != null)
            {
                var wnField = (WNField)field.GetTag(table.ItemTags);
                if (wnField != null)
                    return wnField.Key;
            }
            foreach (Column col in table.Columns)
            {
                if (col.Text == text)
                    return col.Name;
            }
            return "";
        }

        private void SetColAliasName(Table table, string text, string aliasName, CheckedListBoxItem field)
        {
            
        }

        /// <summary>
        /// Returns -1 when the arrows share no table, 0 when they link the same pair of tables in
        /// either direction, and 1 when they share exactly one table.
        /// </summary>
        private int comparArrow(Arrow arrow1, Arrow arrow2)
        {
            if (arrow1.Origin != arrow2.Origin && arrow1.Destination != arrow2.Destination
                && arrow1.Origin != arrow2.Destination && arrow1.Destination != arrow2.Origin)
            {
                return -1;
            }
            else if ((arrow1.Origin == arrow2.Origin && arrow1.Destination == arrow2.Destination)
                || (arrow1.Origin == arrow2.Destination && arrow1.Destination == arrow2.Origin))
            {
                return 0;
            }
            return 1;
        }

        #region Overridden Methods
        /// <summary>
        /// Arrows are painted by the canvas, not hosted as controls, so after each scroll their
        /// positions are recomputed and the canvas repainted.
        /// </summary>
        private void ERDesigner_Scroll(object sender, XtraScrollEventArgs e)
        {
            foreach (Arrow arrow in Arrows)
                arrow.RecalcPos();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // The white fill clears the whole client area first, then every arrow is drawn;
            // base.OnPaint runs last, so Paint handlers draw over the arrows.
            pe.Graphics.FillRectangle(Brushes.White, ClientRectangle);

            foreach (Arrow arrow in Arrows)
                arrow.DoDraw(pe.Graphics);

            base.OnPaint(pe);
        }

        protected override void OnMouseEnter(EventArgs e) 
        {
            base.OnMouseEnter(e);
            // Taking focus on enter lets the Delete key reach OnKeyDown without a click first.
            Focus();
        }
        #endregion

        #region Popup menu
        private void PopMenu2_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Repaints so that hover marks drawn while the menu was open are refreshed.
            Invalidate();
        }
        
        private void mnuLinkOption_Click(object sender, EventArgs e)
        {
            // Edits the arrow under the pointer; SQLChanged fires only when the dialog reports a
            // change.
            if (editArrow != null)
            {
                frmOption opt = new frmOption(editArrow);
                opt.ShowDialog();
                if (opt.IsChanged)
                    fireSQLChanged();
            }
        }

        private void mnuDeleteLink_Click(object sender, EventArgs e)
        {
            // Deletes the arrow under the pointer, then raises SQLChanged whether or not one was
            // removed.
            if (editArrow != null)
                RemoveArrow(editArrow);
            fireSQLChanged();
        }
        
        private void mnuDeleteObj_Click(object sender, EventArgs e)
        {
            DelCurrObject();
        }
        #endregion

        #region Mouse&Key Hander
        protected override void OnMouseClick(MouseEventArgs e)
        {
			// A left click selects every arrow whose hit test covers the point; a right click
			// picks the arrow menu when an arrow is under the pointer and the delete menu
			// otherwise.
			if (e.Button == MouseButtons.Left)
			{
                for (int i = 0; i < Arrows.Count; i++)
                {
                    if (Arrows[i].HitTest(e.Location))
                    {
                        Arrows[i].SetSelected(true);
                    }
                }
            }
			else if (e.Button == MouseButtons.Right)
			{
				if(this.editArrow!=null)
					PopMenu2.Show(Control.MousePosition);
				else
					PopMenuDel.Show(Control.MousePosition);
			}
            base.OnMouseClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
			// Opens the link option dialog for the arrow under the pointer; a double-click
			// elsewhere only reaches the base handler.
			if(editArrow!=null)
			{
				frmOption opt= new frmOption(editArrow);
				opt.ShowDialog();
                if (opt.IsChanged)
                    fireSQLChanged();
			}
			base.OnMouseDoubleClick (e);
		}

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // this is needed to ensure the ERDesigner gets the Key Down Focus
            Focus();
            base.OnMouseDown(e);
            // A left press on empty canvas drops the table selection and its red border.
            if (currentTablePanel != null && e.Button == MouseButtons.Left)
            {
                currentTablePanel.Appearance.BorderColor = Color.Empty;
                currentTablePanel = null;
            }
       }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            bool redraw = false;
            bool hitflag = true;

            // A Graphics is made only to convert the mouse point into document coordinates and is
            // disposed at once.
            Graphics g = CreateGraphics();
            PointF docPt = Tools.deviceToDoc(g, e.X, e.Y);
            g.Dispose();
            foreach (Arrow arrow in Arrows)
            {
                bool isPrev = arrow.mouseHover;
                bool isHit = arrow.HitTest(Point.Ceiling(docPt));
                if (isHit)
                {
                    hitflag = false;
                }
                // Only a change in hover state causes a repaint; the arrow just entered becomes
                // editArrow, and leaving the current one clears it.
                if (isPrev != isHit)
                {
                    redraw = true;
                    if (isHit)
                    {
                        editArrow = arrow;
                    }
                    else if (arrow == editArrow)
                    {
                        editArrow = null;
                    }
                }
            }
            // With no arrow under the pointer editArrow is cleared, so the right-click menu and
            // double-click act on nothing.
            if (hitflag)
            {
                editArrow = null;
            }
            if (redraw)
                this.Invalidate();
            this.Cursor = curArrow;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // A disabled designer ignores keys after the base handler has run.
            if (!Enabled)
                return;
            switch (e.KeyCode)
            {
                case Keys.Delete: DelCurrObject();
                // Delete removes the current arrow or table and empties tableRelationInfo.
                tableRelationInfo.Clear();
                break;
            }
        }
        #endregion


        internal void DelCurrObject()
        {
            // A selected arrow wins over a selected table; with neither selected nothing happens.
            if (currentArrow != null)
            {
                RemoveArrow(currentArrow);
            }
            else if (currentTablePanel != null)
            {
                RemoveTable(currentTablePanel);
            }
        }


        #region Event definitions
        public event ArrowInformation ArrowSelected;

        public event TablePanelInformation TablePanelSelected;

        public event TableSelectedIndexChanged TableSelectedChanged;

        public event TableItemCheck TableCheckChanged;

        /// <summary>
        /// Raised by fireSQLChanged after any change that affects the generated SQL, such as adding
        /// or removing tables or arrows.
        /// </summary>
        public event EventHandler SQLChanged;

        public event RemoveTableHandler RemovedTable;

        public event RemoveArrowHandler RemovedArrow;

        public event BeforeAddArrowHandler BeforeAddArrow;

        public event BeforeRemoveTableHandler BeforeRemoveTable;
        #endregion

        #region Event implement
        /// <summary>
        /// Called by RemoveTableArrow before the table's arrows are removed.
        /// </summary>
        internal void fireRemovedTable(Table table)
        {
            if (RemovedTable != null)
            {
                TablePanelInformationArgs args = new TablePanelInformationArgs(table);
                RemovedTable(this, args);
            }
        }

        internal void fireRemovedArrow(Arrow arrow)
        {
            if (RemovedArrow != null)
            {
                // The args carry the arrow and the whole collection it is still in.
                ArrowInformationArgs args = new ArrowInformationArgs(arrow, arrows);
                RemovedArrow(this, args);
            }
        }

        internal void fireSQLChanged()
        {
            if (SQLChanged != null)
            {
                SQLChanged(this, EventArgs.Empty);
            }
        }

        internal void fireTableSelectedChanged(Table table)
        {
            if (TableSelectedChanged != null)
            {
                TablePanelInformationArgs args = new TablePanelInformationArgs(table);
                TableSelectedChanged(this, args);
            }
        }

        internal void fireTableCheckChanged(Table table, DevExpress.XtraEditors.Controls.ItemCheckEventArgs eventArgs)
        {
            if (TableCheckChanged != null)
            {
                // Copies the item index and new check state out of the list's own event args.
                TableItemCheckEventArgs args = new TableItemCheckEventArgs(table, eventArgs.Index, eventArgs.State);
                TableCheckChanged(this, args);
            }
        }
        #endregion
        #region Select Event

        internal void fireArrowSelect(Arrow arrow)
        {
            // The table that was selected loses its red border with the selection.
            if (currentTablePanel != null)
            {
                currentTablePanel.Appearance.BorderColor = Color.Empty;
                currentTablePanel = null;
            }
            // Selecting the current arrow again returns with no event and no repaint; switching
            // arrows deselects the old one first.
            if (currentArrow == null)
            {
                currentArrow = arrow;
            }
            else if (currentArrow == arrow)
            {
                return;
            }
            else
            {
                currentArrow.SetSelected(false);
                currentArrow = arrow;
            }
            if (ArrowSelected != null)
            {
                ArrowInformationArgs args = new ArrowInformationArgs(arrow, arrows);
                ArrowSelected(this ,args);
            }
            Invalidate();
        }
        
        public void fireTablePanelSelect(Table table)
        {
            // Selecting a table deselects any arrow; the same table again returns early, while a
            // new one moves the red border from the old table to it.
            if (currentArrow != null)
            {
                currentArrow.SetSelected(false);
                currentArrow = null;
            }
            if (currentTablePanel == null)
            {
                currentTablePanel = table;
            }
            else if (currentTablePanel == table)
            {
                return;
            }
            else
            {
                CurrentTablePanel.Appearance.BorderColor = Color.Empty;
                currentTablePanel = table;
            }
            currentTablePanel.Appearance.BorderColor = Color.Red;
            if (TablePanelSelected != null)
            {
                TablePanelInformationArgs args = new TablePanelInformationArgs(table);
                TablePanelSelected(this, args);
            }
        }
	    #endregion

        #region UpdatePanelArrow&RemoveTableArrow
        internal void UpdatePanelArrow(Table table)
        {
            // Recalculates only arrows with an end on the given table and repaints only when one
            // was found.
            if (loading)
                return;
            bool doinvalidate = false;
            foreach (Arrow arrow in Arrows)
            {
                if (arrow.Origin == table || arrow.Destination == table)
                {
                    doinvalidate = true;
                    arrow.RecalcPos();
                }
            }
            if (doinvalidate)
                Invalidate();
        }

        internal void RemoveTableArrow(Table table)
        {
            fireRemovedTable(table);
            // Walks backwards because arrows are removed inside the loop; RemovedTable fires
            // first, then RemovedArrow for each arrow before it leaves.
            for(int i=Arrows.Count-1;i>=0;i--)
            {
                Arrow arrow = Arrows[i];
                if (arrow.Origin == table || arrow.Destination == table)
                {
                    if (arrow == currentArrow)
                        currentArrow = null;
                    fireRemovedArrow(arrow);
                    Arrows.Remove(arrow);
                }
            }
            Invalidate();
        }
        #endregion

        #region Properties definition


		/// <summary>
		/// The getter reports whether a horizontal bar exists. Setting true throws away both bars
		/// and creates new ones docked right and bottom and wired to ScrollEvent; setting false
		/// removes them.
		/// </summary>
		[Description("Specifies whether scrollbars are visible."),
		 Browsable(false), DefaultValue(true), Category("Appearance")]
		internal bool ShowScrollbars
		{
            get { return hScrollBar != null; }
			set
			{                
				if (value)
				{
                    
					if (hScrollBar != null) 
                        Controls.Remove(hScrollBar);
					if (vScrollBar != null) 
                        Controls.Remove(vScrollBar);

					vScrollBar = new DevExpress.XtraEditors.VScrollBar();
					vScrollBar.Dock = DockStyle.Right;
                    vScrollBar.Scroll += new ScrollEventHandler(ScrollEvent);
					Controls.Add(vScrollBar);
					hScrollBar = new DevExpress.XtraEditors.HScrollBar();
					hScrollBar.Dock = DockStyle.Bottom;
                    hScrollBar.Scroll += new ScrollEventHandler(ScrollEvent);
					Controls.Add(hScrollBar);
                    vScrollBar.BringToFront();
                    hScrollBar.BringToFront();
				}
				else
				{
                    if (hScrollBar != null) 
                        Controls.Remove(hScrollBar);
					if (vScrollBar != null) 
                        Controls.Remove(vScrollBar);

					hScrollBar = null;
					vScrollBar = null;                    
				}
			}
        }

        private void resetScrollbars()
        {
        }

        private float valueInScrollRange(float value, DevExpress.XtraEditors.ScrollBarBase scrollBar)
        {
            // Clamps into the bar's range: with minimum 0 and maximum 100, 130 gives 100 and -5
            // gives 0.
            return Math.Min(Math.Max(value, scrollBar.Minimum), scrollBar.Maximum);
        }

        private void ScrollEvent(object sender, ScrollEventArgs e)
        {
            // Routes each bar's new value to the matching scroll coordinate.
            if (sender == hScrollBar)
                setScrollX(e.NewValue);
            if (sender == vScrollBar)
                setScrollY(e.NewValue);
        }

        #region Transform coordinates
        // 在当前Graphics画布上doc点的坐标
        public Point DocToClient(PointF docPt)
		{
			// Each conversion takes a Graphics of the control for Tools and disposes it before
			// returning.
			Graphics g = CreateGraphics();
			Point ret = Tools.docToDevice(g, docPt);
			g.Dispose();

			return ret;
		}
		
        // 在当前Graphics画布上rectangle的坐标
        public Rectangle DocToClient(RectangleF docRect)
		    {
			    Graphics g = CreateGraphics();
			    Rectangle ret = Tools.docToDevice(g, docRect);
			    g.Dispose();

			    return ret;
		    }

        public PointF ClientToDoc(Point clientPt)
        {
			Graphics g = CreateGraphics();
            PointF ret = Tools.deviceToDoc(g, clientPt.X, clientPt.Y);
		    g.Dispose();

		    return ret;
        }

        public RectangleF ClientToDoc(Rectangle clientRect)
		    {
			    Graphics g = CreateGraphics();
			    RectangleF ret = Tools.deviceToDoc(g, clientRect);
			    g.Dispose();

			    return ret;
		    }

        /// <summary>
        /// Helper function that returns a document rectange for a rectangle on the device
        /// </summary>
        /// <param name="rcDev"></param>
        /// <returns></returns>
        internal RectangleF getDocRect(Rectangle rcDev) 
        {
            Graphics g = CreateGraphics();
            RectangleF ret = Tools.deviceToDoc(g, rcDev);
            g.Dispose();

            return ret;
        }
		#endregion

        private void setScrollX(float scr)
        {
            scrollX = scr;
        }

        private void setScrollY(float scr)
        {
            scrollY = scr;
        }
        #endregion

		#region Save & Load
        #region Save
        public void SaveTo(Stream stream)
        {
            // Write order: header, Ver, AutoScroll, scroll X and Y, showCheckBox, tables, arrows,
            // referenced objects, then LCID. LoadFrom reads in exactly this order.
            PersistContext context = new PersistContext(stream, this);
            context.writeHeader();
            context.writer.Write(Ver);
            context.writer.Write(AutoScroll);
            context.writer.Write(AutoScrollPosition.X);
            context.writer.Write(AutoScrollPosition.Y);

            context.writer.Write(showCheckBox);

            // Tables are written before the arrows, and references between objects are written
            // afterwards by writeReferencedObjects.
            context.saveObject(tablePanels);
            context.saveObject(arrows);
            context.writeReferencedObjects();
            // LCID is written last; LoadFrom keeps the current value when reading it fails.
            context.writer.Write(LCID);
        }
        #endregion

        #region Load
        public void LoadFrom(Stream stream)
        {
            try
            {
                // The loading flag stops arrow recalculation and layout is suspended until the
                // finally block restores both, even if reading throws.
                loading = true;
                SuspendLayout();
                // The current collections are emptied before the stream's own ones replace them.
                ClearAll();
                PersistContext context = new PersistContext(stream, this);
                context.readHeader();
                streamVer = context.reader.ReadDouble();

                // read and ignore obsolete field
                AutoScroll = context.reader.ReadBoolean();
                // The stored scroll position is read to keep the stream in step but not applied;
                // the view returns to the origin.
                int xvalue = context.reader.ReadInt32();
                int yvalue = context.reader.ReadInt32();
                base.AutoScrollPosition = new Point(0, 0);

                // Read through the property, so the setter runs against the collection that is
                // current at this point.
                ShowCheckBox = context.reader.ReadBoolean();
                tablePanels = (TablePanelCollection)context.loadObject();
                arrows = (ArrowCollection)context.loadObject();

                // Remaining objects are read before references are set, so every referenced object
                // exists by then.
                context.loadRemainingObjects();
                context.setReferences();
                var tempLcid = LCID;
                try
                {
                    // A stream that ends before LCID leaves the value set before the load.
                    LCID = context.reader.ReadInt32();
                }
                catch (Exception)
                {
                    LCID = tempLcid;
                }
                Invalidate();

            }
            finally
            {
                loading = false;
                ResumeLayout(true);
            }

        }

        public virtual IPersists createObj(int clsId)
        {
            // Maps the class ids stored in the stream to new empty objects owned by this designer;
            // an unknown id throws.
            switch (clsId)
            {
                case 1:
                    return new ArrowCollection(this);
                case 2:
                    return new TablePanelCollection(this);
                case 3:
                    return new Table(this);
                case (int)ClassId.Column:
                    return new Column();
                case 5:
                    return new Arrow(this);
                default:
                    throw new Exception("shouldn't get here");
            }
        }
        #endregion
        #endregion
        #region Key event handler
        private void ERDesigner_KeyUp(object sender, KeyEventArgs e)
        {
            KeyHander(e);
        }

        private void KeyHander(KeyEventArgs e)
        {
        }

        private void ERDesigner_KeyDown(object sender, KeyEventArgs e)
        {
            KeyHander(e);
        }
        #endregion

        public ArrowCollection GetArrows()
        {
            // Returns the same collection as the Arrows property.
            return arrows;
        }

        /// <summary>
        /// Drag state shared by BeginDragTable, DragTableing and EndDragTable: the handle picks
        /// which edges move, and both points are in screen coordinates.
        /// </summary>
        private int _handle;
        private Point _ptFirst;
        private Table _selectTable;
        private Point _ptPrevious;
        private int offset;

        [Browsable(false)]
        public Cursor CurrentCursor
        {
            get { return this.Cursor; }
            set { this.Cursor = value; }
        }

        /// <summary>
        /// Cursor: vert resize
        /// </summary>
        [Category("Mouse cursors"), Description("Indicates that an object would be resized vertically.")]
        public Cursor CurVertResize
        {
            get { return curVertResize; }
            set { curVertResize = value; }
        }

        /// <summary>
        /// Cursor: horz resize
        /// </summary>
        [Category("Mouse cursors"), Description("Indicates that an object would be resized horizontally.")]
        public Cursor CurHorzResize
        {
            get { return curHorzResize; }
            set { curHorzResize = value; }
        }

        /// <summary>
        /// Cursor: move
        /// </summary>
        [Category("Mouse cursors"), Description("Cursor displayed when an object can be move.")]
        public Cursor CurMove
        {
            get { return curMove; }
            set { curMove = value; }
        }

        /// <summary>
        /// Cursor: Nomal
        /// </summary>
        [Category("Mouse cursors"), Description("Cursor displayed when an object Nomal")]
        public Cursor CurArrow
        {
            get { return curArrow; }
            set { curArrow = value; }
        }

        /// <summary>
        /// Cursor: Main diagonal resize
        /// </summary>
        [Category("Mouse cursors"), Description("Indicates that an object would be resized in both directions.")]
        public Cursor CurMainDgnlResize
        {
            get { return curMainDgnlResize; }
            set { curMainDgnlResize = value; }
        }

        /// <summary>
        /// Cursor: second diagonal resize
        /// </summary>
        [Category("Mouse cursors"), Description("Indicates that an object would be resized in both directions.")]
        public Cursor CurSecDgnlResize
        {
            get { return curSecDgnlResize; }
            set { curSecDgnlResize = value; }
        }

        internal void BeginDragTable(Table table, int handle, Point ptCurr)
        {
            // Records the start point and draws the first reversible frame over the table's screen
            // rectangle, which DrawReversibleFrame expects in screen coordinates.
            _selectTable = table;
            _handle = handle;
            _ptFirst = ptCurr;
            Point pt = this.PointToScreen(table.Location);
            Rectangle rCurr = new Rectangle(pt, table.Size);
            ControlPaint.DrawReversibleFrame(rCurr, Color.Black, FrameStyle.Thick);
            _ptPrevious = ptCurr;
        }

        internal void DragTableing(Table table, Point ptCurr)
        {
            Point p = this.PointToScreen(table.Location);
            // A pointer outside the client area is pulled back to the last point and nothing is
            // drawn.
            if (!this.ClientRectangle.Contains(this.PointToClient(ptCurr)))
            {
                System.Windows.Forms.Cursor.Position = _ptPrevious;
                return;
            }
            Rectangle rPrev = new Rectangle(p, table.Size);
            int nx = rPrev.Left;
            int ny = rPrev.Top;
            int cx = rPrev.Width;
            int cy = rPrev.Height;
            int _nx = rPrev.Left;
            int _ny = rPrev.Top;
            int _cx = rPrev.Width;
            int _cy = rPrev.Height;
            // Handles 1 to 9 go top-left, top, top-right, right, bottom-right, bottom,
            // bottom-left, left, then 9 moves without resizing. Example, handle 4 with width 150
            // and a start X of 500: at X 520 the new width is 170.
            switch (_handle)
            {
                case 1:
                    nx = rPrev.Left + _ptPrevious.X - _ptFirst.X;
                    ny = rPrev.Top + _ptPrevious.Y - _ptFirst.Y;
                    cx = rPrev.Width + _ptFirst.X - _ptPrevious.X;
                    cy = rPrev.Height + _ptFirst.Y - _ptPrevious.Y;
                    _nx = rPrev.Left + (ptCurr.X - _ptFirst.X);
                    _ny = rPrev.Top + (ptCurr.Y - _ptFirst.Y);
                    _cx = rPrev.Width + _ptFirst.X - ptCurr.X;
                    _cy = rPrev.Height + _ptFirst.Y - ptCurr.Y;
                    break;
                case 2:
                    ny = rPrev.Top + _ptPrevious.Y - _ptFirst.Y;
                    cy = rPrev.Height + _ptFirst.Y - _ptPrevious.Y;
                    _ny = rPrev.Top + (ptCurr.Y - _ptFirst.Y);
                    _cy = rPrev.Height + _ptFirst.Y - ptCurr.Y;
                    break;
                case 3:
                    ny = rPrev.Top + _ptPrevious.Y - _ptFirst.Y;
                    cx = rPrev.Width + _ptPrevious.X - _ptFirst.X;
                    cy = rPrev.Height + _ptFirst.Y - _ptPrevious.Y;
                    _ny = rPrev.Top + (ptCurr.Y - _ptFirst.Y);
                    _cx = rPrev.Width + (ptCurr.X - _ptFirst.X);
                    _cy = rPrev.Height + _ptFirst.Y - ptCurr.Y;
                    break;
                case 4:
                    cx = rPrev.Width + _ptPrevious.X - _ptFirst.X;
                    _cx = rPrev.Width + (ptCurr.X - _ptFirst.X);
                    break;
                case 5:
                    cx = rPrev.Width + _ptPrevious.X - _ptFirst.X;
                    cy = rPrev.Height + _ptPrevious.Y - _ptFirst.Y;
                    _cx = rPrev.Width + (ptCurr.X - _ptFirst.X);
                    _cy = rPrev.Height + (ptCurr.Y - _ptFirst.Y);
                    break;
                case 6:
                    cy = rPrev.Height + _ptPrevious.Y - _ptFirst.Y;
                    _cy = rPrev.Height + (ptCurr.Y - _ptFirst.Y);
                    break;
                case 7:
                    nx = rPrev.Left + _ptPrevious.X - _ptFirst.X;
                    cx = rPrev.Width + _ptFirst.X - _ptPrevious.X;
                    cy = rPrev.Height + _ptPrevious.Y - _ptFirst.Y;
                    _nx = rPrev.Left + (ptCurr.X - _ptFirst.X);
                    _cx = rPrev.Width + _ptFirst.X - ptCurr.X;
                    _cy = rPrev.Height + (ptCurr.Y - _ptFirst.Y);
                    break;
                case 8:
                    nx = rPrev.Left + _ptPrevious.X - _ptFirst.X;
                    _nx = rPrev.Left + (ptCurr.X - _ptFirst.X);
                    cx = rPrev.Width + _ptFirst.X - _ptPrevious.X;
                    _cx = rPrev.Width + _ptFirst.X - ptCurr.X;
                    break;
                case 9:
                    nx = rPrev.Left + _ptPrevious.X - _ptFirst.X;
                    ny = rPrev.Top + _ptPrevious.Y - _ptFirst.Y;
                    _nx = rPrev.Left + (ptCurr.X - _ptFirst.X);
                    _ny = rPrev.Top + (ptCurr.Y - _ptFirst.Y);
                    break;
            }
            Rectangle r = new Rectangle(nx, ny, cx, cy);
            Rectangle r2 = new Rectangle(_nx, _ny, _cx, _cy);
            // Drawing the previous frame again erases it, and the second call draws the frame for
            // the current point.
            ControlPaint.DrawReversibleFrame(r, Color.Black, FrameStyle.Thick);
            ControlPaint.DrawReversibleFrame(r2, Color.Black, FrameStyle.Thick);
            _ptPrevious = ptCurr;
        }

        internal void EndDragTable(Table table, Point ptCurr)
        {
            // Redraws the last frame to erase it, then applies the rectangle from the last dragged
            // point, converting its corner back to client coordinates.
            Point pt = this.PointToScreen(table.Location);
            Rectangle rTl = new Rectangle(pt, table.Size);
            int cx = rTl.Width, cy = rTl.Height, nx = rTl.Left, ny = rTl.Top;
            switch (_handle)
            {
                case 1:
                    nx = rTl.Left + _ptPrevious.X - _ptFirst.X;
                    ny = rTl.Top + _ptPrevious.Y - _ptFirst.Y;
                    cx = rTl.Width + _ptFirst.X - _ptPrevious.X;
                    cy = rTl.Height + _ptFirst.Y - _ptPrevious.Y;
                    break;
                case 2:
                    ny = rTl.Top + _ptPrevious.Y - _ptFirst.Y;
                    cy = rTl.Height + _ptFirst.Y - _ptPrevious.Y;
                    break;
                case 3:
                    ny = rTl.Top + _ptPrevious.Y - _ptFirst.Y;
                    cx = rTl.Width + _ptPrevious.X - _ptFirst.X;
                    cy = rTl.Height + _ptFirst.Y - _ptPrevious.Y;
                    break;
                case 4:
                    cx = rTl.Width + _ptPrevious.X - _ptFirst.X;
                    break;
                case 5:
                    cx = rTl.Width + _ptPrevious.X - _ptFirst.X;
                    cy = rTl.Height + _ptPrevious.Y - _ptFirst.Y;
                    break;
                case 6:
                    cy = rTl.Height + _ptPrevious.Y - _ptFirst.Y;
                    break;
                case 7:
                    nx = rTl.Left + _ptPrevious.X - _ptFirst.X;
                    cx = rTl.Width + _ptFirst.X - _ptPrevious.X;
                    cy = rTl.Height + _ptPrevious.Y - _ptFirst.Y;
                    break;
                case 8:
                    nx = rTl.Left + _ptPrevious.X - _ptFirst.X;
                    cx = rTl.Width + _ptFirst.X - _ptPrevious.X;
                    break;
                case 9:
                    nx = rTl.Left + _ptPrevious.X - _ptFirst.X;
                    ny = rTl.Top + _ptPrevious.Y - _ptFirst.Y;
                    break;
            }
            Rectangle r = new Rectangle(nx, ny, cx, cy);
            ControlPaint.DrawReversibleFrame(r, Color.Black, FrameStyle.Thick);
            Point _pt = new Point(nx, ny);
            _pt = this.PointToClient(_pt);
            table.Location = _pt;
            table.Size = new Size(r.Width, r.Height);
            // Arrows touching the table follow its new bounds, and the table becomes the selected
            // one.
            UpdatePanelArrow(table);
            fireTablePanelSelect(table);
        }

        public void AutoJoin()
        {
            // Existing arrows are cleared without RemovedArrow events. Every table pair, earlier
            // one first, gets an arrow for each pair of columns with the same Text, and AddArrow
            // still lets BeforeAddArrow veto each.
            Arrows.Clear();
            string linkedColNames = "";
            string colNameKey = "";
            for (int i = 0; i < TablePanels.Count - 1; i++)
            {
                Table table1 = TablePanels[i];
                for (int j = i + 1; j < TablePanels.Count; j++)
                {
                    Table table2 = TablePanels[j];
                    for (int k = 0; k < table1.Columns.Count; k++)
                    {
                        Column column1 = table1.Columns[k];
                        for (int l = 0; l < table2.Columns.Count; l++)
                        {
                            Column column2 = table2.Columns[l];
                            if (column1.Text == column2.Text)
                            {
                                // A column of table2 is linked at most once; with table1 A.ID and
                                // table2 B.ID, ";B_ID;" is recorded and later matches of B.ID are
                                // skipped. The leading ';' keeps "SAL_Order_ID;" from matching
                                // Order.ID.
                                colNameKey = ";" + table2.Title + "_" + column2.Text + ";";
                                if (!linkedColNames.Contains(colNameKey))
                                {
                                    linkedColNames += colNameKey;
                                    AddArrow(table1, k, table2, l);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void AutoArrange()
        {
            // Example with a control 400 wide and tables 150 by 250: the first sits at (10,10),
            // the second at (180,10), and the third would end at 500, so it wraps to (10,280).
            int w = 20;
            int x = 10;
            int y = 10;
            int h = 0;
            for (int i = 0; i < TablePanels.Count; i++)
            {
                Table table = TablePanels[i];
                // Tables flow left to right and wrap to a new row when the control width is
                // reached, using the height of the row's tallest table for the row step.
                if (Width < x + table.Width)
                {
                    x = 10;
                    y = y + h + w;
                    h = 0;
                }
                table.Location = new Point(x, y);
                x = x + table.Width + w;
                h = Math.Max(h, table.Height);
            }
            // Arrows are recalculated once after all tables have moved.
            foreach(Arrow item in Arrows)
            {
                item.RecalcPos();
            }
            Invalidate();
        }

        #region 清空
        public void ClearAll()
        {
            // Empties both collections without raising any removal or SQLChanged event.
            tablePanels.Clear();
            arrows.Clear();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns both context menus.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both context menus from resources and wires the Closed event of each to
        /// PopMenu2_Closed, which repaints the canvas.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ERDesigner));
            this.PopMenu2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuLinkOption = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDeleteLink = new System.Windows.Forms.ToolStripMenuItem();
            this.PopMenuDel = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuDeleteObj = new System.Windows.Forms.ToolStripMenuItem();
            this.PopMenu2.SuspendLayout();
            this.PopMenuDel.SuspendLayout();
            this.SuspendLayout();
            // 
            // PopMenu2
            // 
            this.PopMenu2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuLinkOption,
            this.mnuSeparator,
            this.mnuDeleteLink});
            this.PopMenu2.Name = "PopMenu2";
            this.PopMenu2.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.PopMenu2.ShowImageMargin = false;
            resources.ApplyResources(this.PopMenu2, "PopMenu2");
            this.PopMenu2.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.PopMenu2_Closed);
            // 
            // mnuLinkOption
            // 
            this.mnuLinkOption.Name = "mnuLinkOption";
            resources.ApplyResources(this.mnuLinkOption, "mnuLinkOption");
            this.mnuLinkOption.Click += new System.EventHandler(this.mnuLinkOption_Click);
            // 
            // mnuSeparator
            // 
            this.mnuSeparator.Name = "mnuSeparator";
            resources.ApplyResources(this.mnuSeparator, "mnuSeparator");
            // 
            // mnuDeleteLink
            // 
            this.mnuDeleteLink.Name = "mnuDeleteLink";
            resources.ApplyResources(this.mnuDeleteLink, "mnuDeleteLink");
            this.mnuDeleteLink.Click += new System.EventHandler(this.mnuDeleteLink_Click);
            // 
            // PopMenuDel
            // 
            this.PopMenuDel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDeleteObj});
            this.PopMenuDel.Name = "PopMenuDel";
            this.PopMenuDel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.PopMenuDel.ShowImageMargin = false;
            resources.ApplyResources(this.PopMenuDel, "PopMenuDel");
            this.PopMenuDel.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.PopMenu2_Closed);
            // 
            // mnuDeleteObj
            // 
            this.mnuDeleteObj.Name = "mnuDeleteObj";
            resources.ApplyResources(this.mnuDeleteObj, "mnuDeleteObj");
            this.mnuDeleteObj.Click += new System.EventHandler(this.mnuDeleteObj_Click);
            // 
            // ERDesigner
            // 
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ERDesigner_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ERDesigner_KeyDown);
            this.PopMenu2.ResumeLayout(false);
            this.PopMenuDel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
