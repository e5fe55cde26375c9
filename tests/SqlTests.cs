/*
 * Builds SQL from designer canvases with BuildSql and runs it against an in-memory SQLite
 * database, then compares the column names and rows it returns. The constructor registers the form
 * metadata that BuildSql reads, and xUnit creates a new instance for each test, so every test
 * starts from the same forms. Run creates and fills the tables on each call, so every query sees
 * the same twelve rows. Tables are placed with Host.AddTable and linked with AddArrow; a leading +
 * ticks a column for the select list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.WNReport.DS;
using Kingdee.BOS.ServiceFacade.KDServiceClient.Metadata;
using Mono.Data.Sqlite;
using Xunit;

namespace Kingdee.BOS.SQLDesigner.Tests
{
    /// <summary>
    /// BuildSql over forms held by the platform stand-in; the SQL it returns is run in SQLite, over
    /// the tables that the forms' metadata names.
    /// </summary>
    public class SqlTests
    {
        public SqlTests()
        {
            Host.AddForm("SAL_Order", "T_SAL_ORDER", "FID", "FBillNo", "FCustId", "FMaterialId", "FQty");
            Host.AddForm("BD_Customer", "T_BD_CUSTOMER", "FCustId", "FNumber", "FName");
            BusinessInfo material = Host.AddForm("BD_Material", "T_BD_MATERIAL", "FMaterialId", "FNumber", "FName", "FGroupId");
            // BD_Material gets a flex field whose base value is FAUXPROPID and whose two display
            // properties read FF100001 and FF100002.
            FlexField flex = new FlexField { Key = "FAuxPropId", FieldName = "FAUXPROPID", Entity = material.Entrys[0] };
            flex.SelectFields.Add(new SelectField { Key = "FAuxPropId", FieldName = "FAuxPropId", Expression = "t0.FAUXPROPID" });
            flex.SelectFields.Add(new SelectFlexField { Key = "FAuxPropId.FF100001", FieldName = "FF100001", Expression = "t0.FF100001", IsDisplayProperty = true, DispalyFieldName = "FNUMBER" });
            flex.SelectFields.Add(new SelectFlexField { Key = "FAuxPropId.FF100002", FieldName = "FF100002", Expression = "t0.FF100002", IsDisplayProperty = true, DispalyFieldName = "FNAME" });
            material.Fields.Add(flex);
            BusinessInfo group = Host.AddForm("BOS_FORMGROUP", "T_BAS_GROUP", "FID", "FNumber");
            group.Fields.Add(new MultiLangTextField { Key = "FName", FieldName = "FNAME", Entity = group.Entrys[0] });
            // RPT_Sales is registered directly as a system report form with one table and one
            // field; a canvas whose main table comes from it yields no SQL.
            MetadataServiceProxy.Forms["RPT_Sales"] = new FormMetadata { BusinessInfo = new BusinessInfo(new Kingdee.BOS.Core.Metadata.FormElement.SysReportForm { Id = "RPT_Sales" }) };
            MetadataServiceProxy.Forms["RPT_Sales"].BusinessInfo.Entrys.Add(new Entity { Key = "FBillHead", TableName = "T_RPT" });
            MetadataServiceProxy.Forms["RPT_Sales"].BusinessInfo.Fields.Add(new Field { Key = "FID", FieldName = "FID" });
        }

        [Fact]
        public void LinkedForms_JoinWithFiltersAndDropTheRepeatedJoinColumn()
        {
            ERDesigner designer = new ERDesigner();
            Table order = Host.AddTable(designer, "SAL_Order", "t1", true, "+FBillNo", "FCustId", "FQty");
            Table customer = Host.AddTable(designer, "BD_Customer", "t2", false, "FCustId", "+FName");
            designer.AddArrow(order, 1, customer, 0);

            // The first lambda gives the WHERE clause and the second gives a filter per table. The
            // order filter is written against alias t0, not the canvas alias t1.
            string sql = designer.BuildSql(() => "WHERE t2.FName IS NOT NULL", table => table.SourceFormId == "SAL_Order" ? "t0.FQTY < 10" : "");

            Assert.Contains(" INNER JOIN ", sql);
            List<string[]> rows = Run(sql);
            Assert.Equal(new[] { "FBillNo", "FCustId", "FName" }, rows[0]);
            Assert.Equal(new[] { "SO1", "10", "Alpha" }, rows[1]);
            // Trace: SO1 has quantity 5 and customer 10 (Alpha), so it stays. SO2 fails FQTY < 10
            // with 20. SO3 passes with 1, but customer 12 has no row and the inner join drops it.
            // The header plus one row gives 2, and FCustId appears once.
            Assert.Equal(2, rows.Count);

            // Built again, with the aliases that the first build wrote onto the fields.
            Assert.Equal(rows, Run(designer.BuildSql(() => "WHERE t2.FName IS NOT NULL", table => table.SourceFormId == "SAL_Order" ? "t0.FQTY < 10" : "")));
        }

        [Fact]
        public void LinkMadeAfterABuild_JoinsOnTheTablesOwnColumn()
        {
            ERDesigner designer = new ERDesigner();
            Table order = Host.AddTable(designer, "SAL_Order", "t1", true, "+FBillNo", "+FMaterialId");
            Table material = Host.AddTable(designer, "BD_Material", "t2", false, "+FMaterialId", "+FName");
            // This build runs while the tables are unlinked, and the link made afterwards must
            // still join on each table's own FMaterialId.
            designer.BuildSql(() => "");
            designer.AddArrow(order, 1, material, 0);

            string sql = designer.BuildSql(() => "");

            // Upper-casing makes the check ignore the case of column names, and the replacements
            // restore the aliases t1. and t2. The NewLine shows that the condition ends its line.
            Assert.Contains("ON t1.FMATERIALID = t2.FMATERIALID" + Environment.NewLine, sql.ToUpper().Replace("T1.", "t1.").Replace("T2.", "t2."));
            List<string[]> rows = Run(sql);
            Assert.Equal(new[] { "FBillNo", "FMaterialId", "FName" }, rows[0]);
            Assert.Equal(new[] { "SO1", "100", "Bolt" }, rows[1]);
            // Materials 100, 101 and 102 all exist, so all three orders come back: the header plus
            // three rows.
            Assert.Equal(4, rows.Count);
        }

        [Fact]
        public void MainTableAlone_SelectsItsTickedColumns()
        {
            ERDesigner designer = new ERDesigner();
            Host.AddTable(designer, "SAL_Order", "t1", true, "+FBillNo", "FCustId", "+FQty");

            List<string[]> rows = Run(designer.BuildSql(() => ""));

            Assert.Equal(new[] { "FBillNo", "FQty" }, rows[0]);
            // FCustId is unticked, so the header lists FBillNo and FQty. The three orders plus the
            // header make 4.
            Assert.Equal(4, rows.Count);

            // A key that ends another ticked key is selected too.
            ERDesigner stock = new ERDesigner();
            Host.AddForm("STK_Stock", "T_STK_STOCK", "FID", "FQty", "Qty");
            Host.AddTable(stock, "STK_Stock", "t1", true, "+FQty", "+Qty");
            // Qty is the end of FQty, yet both appear in the select list, in canvas order.
            Assert.StartsWith("SELECT " + Environment.NewLine + "\tt1.FQty,t1.Qty" + Environment.NewLine, stock.BuildSql(() => ""));
        }

        [Fact]
        public void ChainWithArrowIntoJoinedTable_SwapsLeftJoinSoItsRowsStay()
        {
            ERDesigner designer = new ERDesigner();
            Table order = Host.AddTable(designer, "SAL_Order", "t1", true, "+FBillNo", "FCustId");
            Table customer = Host.AddTable(designer, "BD_Customer", "t2", false, "FCustId", "FNumber");
            Table material = Host.AddTable(designer, "BD_Material", "t3", false, "FNumber", "+FName");
            designer.AddArrow(order, 1, customer, 0);
            // The second link runs from material into customer, which the first link already
            // joins, with join type 1 and operator 0.
            Host.SetJoin(designer.AddArrow(material, 0, customer, 1), 1, 0);

            string sql = designer.BuildSql(() => "");

            Assert.Contains(" RIGHT JOIN ", sql);
            List<string[]> rows = Run(sql);
            Assert.Equal(new[] { "FBillNo", "FCustId", "FNumber", "FName" }, rows[0]);
            Assert.Equal(4, rows.Count);
            Assert.Contains(rows, row => row[0] == "SO1" && row[3] == "Bolt");
            // SO1's customer 10 has number C10, which is also Bolt's number. Screw's M102 matches
            // no customer, so Screw comes back with an empty FBillNo, which shows that the
            // material rows are kept.
            Assert.Contains(rows, row => row[0] == "" && row[3] == "Screw");
        }

        [Fact]
        public void TwoArrowsBetweenTheSameTables_JoinOnBothConditions()
        {
            ERDesigner designer = new ERDesigner();
            Table order = Host.AddTable(designer, "SAL_Order", "t1", true, "+FBillNo", "FCustId", "FQty");
            Table customer = Host.AddTable(designer, "BD_Customer", "t2", false, "FCustId", "+FName");
            designer.AddArrow(order, 1, customer, 0);
            // The second link compares FQty with FCustId using operator index 2, which the SQL
            // shows as >=.
            Host.SetJoin(designer.AddArrow(order, 2, customer, 0), 0, 2);

            string sql = designer.BuildSql(() => "");

            Assert.Contains(" AND t1.FQTY >= t2.FCUSTID", sql.ToUpper().Replace("T1.", "t1.").Replace("T2.", "t2."));
            List<string[]> rows = Run(sql);
            Assert.Equal(2, rows.Count);
            // Trace: SO1 has customer 10, but 5 >= 10 fails. SO2 has customer 11 and 20 >= 11
            // holds, giving Beta. SO3's customer 12 has no row. The header plus SO2 gives 2.
            Assert.Equal("SO2", rows[1][0]);
        }

        [Fact]
        public void UnfinishedCanvas_GivesNoSql()
        {
            ERDesigner designer = new ERDesigner();
            Table order = Host.AddTable(designer, "SAL_Order", "t1", true, "FBillNo", "FCustId");
            Table customer = Host.AddTable(designer, "BD_Customer", "t2", false, "FCustId", "+FName");
            // Neither this build nor the next gives SQL: this one has nothing ticked on the main
            // table, and the next has FBillNo ticked while customer is still unlinked.
            Assert.Equal("", designer.BuildSql(() => ""));

            order._tableList.Items[0].CheckState = System.Windows.Forms.CheckState.Checked;
            Assert.Equal("", designer.BuildSql(() => ""));

            ((WNTable)order.Tag).IsMain = false;
            // With no table marked as main, the build returns text, but not a SELECT statement.
            Assert.NotEqual("", designer.BuildSql(() => ""));
            Assert.DoesNotContain("SELECT", designer.BuildSql(() => ""));

            ERDesigner report = new ERDesigner();
            Host.AddTable(report, "RPT_Sales", "t1", true, "+FID");
            Assert.Equal("", report.BuildSql(() => ""));
        }

        [Fact]
        public void GroupFieldTable_ReadsTheGroupTableAndItsNames()
        {
            ERDesigner designer = new ERDesigner();
            Table material = Host.AddTable(designer, "BD_Material", "t1", true, "+FName", "FGroupId");
            // The form id here is a table name with no registered form. The table is marked as a
            // group field table and linked from FGroupId to its FID.
            Table group = Host.AddTable(designer, "T_BD_MATERIALGROUP", "t2", false, "FID", "+FNumber", "+FName");
            ((WNTable)group.Tag).IsGroupField = true;
            designer.AddArrow(material, 1, group, 0);

            string sql = designer.BuildSql(() => "");

            Assert.Contains("T_BD_MATERIALGROUP_L", sql);
            List<string[]> rows = Run(sql);
            Assert.Equal(new[] { "FName", "FGroupId", "FID", "FNUMBER", "FNAME_t2" }, rows[0]);
            // The header shows the group's FNAME as FNAME_t2 beside the material's FName. Screw
            // has group 1001, whose number is G2 and whose name row is Wood.
            Assert.Contains(rows, row => row[0] == "Screw" && row[3] == "G2" && row[4] == "Wood");
        }

        [Fact]
        public void FlexField_ShowsItsDisplayPropertiesAsOneValue()
        {
            ERDesigner designer = new ERDesigner();
            Table material = Host.AddTable(designer, "BD_Material", "t1", true, "+FNumber", "+FAuxPropId");
            ((WNField)material.Columns[1].Tag).ElementType = 60523;

            List<string[]> rows = Run(designer.BuildSql(() => ""));

            // The header is compared upper-cased: the base column, then one column per display
            // property named FAUXPROPID_ plus the property's field name.
            Assert.Equal(new[] { "FNUMBER", "FAUXPROPID", "FAUXPROPID_FF100001", "FAUXPROPID_FF100002" }, Array.ConvertAll(rows[0], name => name.ToUpper()));
            // For Bolt, the base column shows the display values Red and Big joined by a semicolon
            // instead of the stored 7.
            Assert.Equal(new[] { "C10", "Red;Big", "Red", "Big" }, rows[1]);
        }

        /// <summary>
        /// Runs the SQL over the forms' tables and gives its column names, then its rows.
        /// </summary>
        private static List<string[]> Run(string sql)
        {
            // Each call opens a new in-memory database, so a query sees only the rows inserted
            // below; the database goes away when the connection is disposed.
            using (SqliteConnection db = new SqliteConnection("Data Source=:memory:"))
            {
                db.Open();
                // The first insert for each table lists its columns, and that list creates the
                // table.
                Insert(db, "T_SAL_ORDER (FID, FBILLNO, FCUSTID, FMATERIALID, FQTY)", 1, "SO1", 10, 100, 5);
                Insert(db, "T_SAL_ORDER", 2, "SO2", 11, 101, 20);
                Insert(db, "T_SAL_ORDER", 3, "SO3", 12, 102, 1);
                Insert(db, "T_BD_CUSTOMER (FCUSTID, FNUMBER, FNAME)", 10, "C10", "Alpha");
                Insert(db, "T_BD_CUSTOMER", 11, "C11", "Beta");
                Insert(db, "T_BD_MATERIAL (FMATERIALID, FNUMBER, FNAME, FGROUPID, FAUXPROPID, FF100001, FF100002)", 100, "C10", "Bolt", 1000, 7, "Red", "Big");
                Insert(db, "T_BD_MATERIAL", 101, "M101", "Nut", 1000, 8, "Blue", "Small");
                Insert(db, "T_BD_MATERIAL", 102, "M102", "Screw", 1001, 9, "Green", "Tiny");
                Insert(db, "T_BD_MATERIALGROUP (FID, FNUMBER)", 1000, "G1");
                Insert(db, "T_BD_MATERIALGROUP", 1001, "G2");
                // Both name rows carry the LCID of the culture the tests run under.
                Insert(db, "T_BD_MATERIALGROUP_L (FID, FNAME, FLOCALEID)", 1000, "Metal", CultureInfo.CurrentCulture.LCID);
                Insert(db, "T_BD_MATERIALGROUP_L", 1001, "Wood", CultureInfo.CurrentCulture.LCID);
                List<string[]> rows = new List<string[]>();
                using (SqliteCommand command = new SqliteCommand(sql, db))
                using (IDataReader reader = command.ExecuteReader())
                {
                    // The first list entry is the header, so rows.Count is one more than the
                    // number of result rows.
                    string[] names = new string[reader.FieldCount];
                    for (int i = 0; i < names.Length; i++)
                        names[i] = reader.GetName(i);
                    rows.Add(names);
                    while (reader.Read())
                    {
                        string[] row = new string[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = Convert.ToString(reader.GetValue(i));
                        rows.Add(row);
                    }
                }
                return rows;
            }
        }

        /// <summary>
        /// Adds a row; a table named with its columns is created first.
        /// </summary>
        private static void Insert(SqliteConnection db, string table, params object[] values)
        {
            // The table name is the text before the first space, so the INSERT leaves the column
            // list out.
            string name = table.Split(' ')[0];
            if (table.Contains("("))
                new SqliteCommand("CREATE TABLE " + table, db).ExecuteNonQuery();
            using (SqliteCommand command = new SqliteCommand(db))
            {
                string[] names = new string[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    names[i] = "@p" + i;
                    command.Parameters.AddWithValue(names[i], values[i]);
                }
                // Values are bound as @p0, @p1 and so on, in column order, so their count must
                // match the table's columns.
                command.CommandText = "INSERT INTO " + name + " VALUES (" + string.Join(", ", names) + ")";
                command.ExecuteNonQuery();
            }
        }
    }
}
