/*
 * Registers metadata for three forms in MetadataServiceProxy.Forms, then opens a window with an
 * ERDesigner above a read-only text box that shows the designer's SQL after each SQLChanged.
 * AddTable builds each table's columns from the fields AddForm registered, so each form must be
 * added before its table. The order form is the only table marked main, and after AutoArrange one
 * arrow joins the order and customer tables.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.WNReport.DS;
using Kingdee.BOS.ServiceFacade.KDServiceClient.Metadata;
using Kingdee.BOS.SQLDesigner;

namespace Designer
{
    /// <summary>
    /// Example host program: puts three forms into the platform stand-in's metadata service, shows
    /// an ERDesigner with one table per form, links one pair of columns and shows the SQL of the
    /// diagram at every SQLChanged.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // The first key becomes the form's primary key field name in capitals: FBILLNO,
            // FCUSTID and FMATERIALID here.
            AddForm("SAL_Order", "T_SAL_ORDER", "FBillNo", "FCustId", "FMaterialId", "FQty");
            AddForm("BD_Customer", "T_BD_CUSTOMER", "FCustId", "FNumber", "FName");
            AddForm("BD_Material", "T_BD_MATERIAL", "FMaterialId", "FNumber", "FName");

            Form form = new Form();
            form.Text = "ERDesigner example";
            form.Size = new Size(900, 700);
            ERDesigner designer = new ERDesigner();
            designer.Dock = DockStyle.Fill;
            TextBox sql = new TextBox();
            sql.Multiline = true;
            sql.ReadOnly = true;
            sql.ScrollBars = ScrollBars.Both;
            sql.Dock = DockStyle.Bottom;
            sql.Height = 220;
            // The Fill control is added first because WinForms docks from the last added control
            // back: the text box takes the bottom 220 pixels and the designer fills the rest.
            form.Controls.Add(designer);
            form.Controls.Add(sql);
            // Subscribed before the tables and the arrow are added, so any SQLChanged they raise
            // already fills the box.
            designer.SQLChanged += delegate { sql.Text = designer.BuildSql(() => ""); };

            Table order = AddTable(designer, "SAL_Order", "t1", true);
            Table customer = AddTable(designer, "BD_Customer", "t2", false);
            AddTable(designer, "BD_Material", "t3", false);
            designer.AutoArrange();
            // Column 1 of the order table's collection is FCustId, since FBillNo is 0. Column 0 of
            // the customer table's collection is also FCustId.
            designer.AddArrow(order, 1, customer, 0);
            Application.Run(form);
        }

        /// <summary>
        /// A form whose fields are kept in one table, a column each, named as the key in capitals.
        /// </summary>
        static void AddForm(string formId, string tableName, params string[] keys)
        {
            // With no keys, keys[0] throws IndexOutOfRangeException.
            BusinessInfo info = new BusinessInfo(new Kingdee.BOS.Core.Metadata.FormElement.Form { Id = formId, PkFieldName = keys[0].ToUpper() });
            Entity entity = new Entity { Key = "FBillHead", TableName = tableName };
            info.Entrys.Add(entity);
            foreach (string key in keys)
                info.Fields.Add(new Field { Key = key, FieldName = key.ToUpper(), Entity = entity });
            MetadataServiceProxy.Forms[formId] = new FormMetadata { BusinessInfo = info };
        }

        static Table AddTable(ERDesigner designer, string formId, string alias, bool isMain)
        {
            ColumnCollection columns = new ColumnCollection(null);
            // The form must already be in MetadataServiceProxy.Forms. Columns follow the order of
            // its keys in AddForm.
            foreach (Field field in MetadataServiceProxy.Forms[formId].BusinessInfo.Fields)
            {
                Column column = new Column();
                column.Name = field.Key;
                column.Text = field.Key;
                column.TableID = formId;
                column.Tag = new WNField { Key = field.Key, FieldName = field.FieldName };
                columns.Add(column);
            }
            Table table = designer.AddTable(columns, formId);
            table.TableID = formId;
            table.Tag = new WNTable { SourceFormId = formId, TableAlias = alias, IsMain = isMain };
            return table;
        }
    }
}
