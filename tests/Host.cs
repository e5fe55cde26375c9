using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.WNReport.DS;
using Kingdee.BOS.ServiceFacade.KDServiceClient.Metadata;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kingdee.BOS.SQLDesigner.Tests
{
    /// <summary>
    /// Does a host program's part for the tests: forms in the metadata service, tables with
    /// WNTable/WNField tags, a window around the designer, and input through the controls' own
    /// handlers.
    /// </summary>
    internal static class Host
    {
        /// <summary>
        /// A form whose fields are kept in one table, a column each, named as the key in capitals.
        /// </summary>
        internal static BusinessInfo AddForm(string formId, string tableName, params string[] keys)
        {
            BusinessInfo info = new BusinessInfo(new Kingdee.BOS.Core.Metadata.FormElement.Form { Id = formId, PkFieldName = keys[0].ToUpper() });
            Entity entity = new Entity { Key = "FBillHead", TableName = tableName };
            info.Entrys.Add(entity);
            foreach (string key in keys)
                info.Fields.Add(new Field { Key = key, FieldName = key.ToUpper(), Entity = entity });
            MetadataServiceProxy.Forms[formId] = new FormMetadata { BusinessInfo = info };
            return info;
        }

        /// <summary>
        /// A table of tagged columns (a key each, ticked when it starts with '+').
        /// </summary>
        internal static Table AddTable(ERDesigner designer, string formId, string alias, bool isMain, params string[] keys)
        {
            ColumnCollection columns = new ColumnCollection(null);
            foreach (string each in keys)
            {
                string key = each.TrimStart('+');
                Column column = new Column();
                column.Name = key;
                column.Text = key;
                column.TableID = formId;
                column.Selected = each.StartsWith("+");
                column.Tag = new WNField { Key = key, FieldName = key.ToUpper() };
                columns.Add(column);
            }
            Table table = designer.AddTable(columns, formId);
            table.TableID = formId;
            table.Tag = new WNTable { SourceFormId = formId, TableAlias = alias, IsMain = isMain };
            return table;
        }

        internal static Form Show(ERDesigner designer)
        {
            Form form = new Form();
            form.ClientSize = new Size(800, 600);
            designer.Dock = DockStyle.Fill;
            form.Controls.Add(designer);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Calls a control's protected On... method, as its window does for input.
        /// </summary>
        internal static void Raise(Control control, string method, EventArgs args)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });
        }

        internal static object Field(object obj, string name)
        {
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return field.GetValue(obj);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// Sets a link's join type and operator, as the link dialog does.
        /// </summary>
        internal static void SetJoin(Arrow arrow, int linkIndex, int equalIndex)
        {
            typeof(Arrow).GetField("linkIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(arrow, linkIndex);
            typeof(Arrow).GetField("equalIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(arrow, equalIndex);
        }

        /// <summary>
        /// A point in the middle of an arrow between two rows at the same height: tables in one
        /// row (AutoArrange) linked at the same row index.
        /// </summary>
        internal static Point ArrowPoint(Arrow arrow)
        {
            Table table = arrow.Origin;
            Rectangle row = table._tableList.GetItemRectangle(arrow.OriginIndex);
            int y = row.Y + table._tableList.Top + table.Top + row.Height / 2;
            return new Point((table.Right + arrow.Destination.Left) / 2, y + 2);
        }

        internal static MouseEventArgs Mouse(MouseButtons button, Point point, int clicks = 1)
        {
            return new MouseEventArgs(button, clicks, point.X, point.Y, 0);
        }

        /// <summary>
        /// Acts on the link dialog once it shows (it is modal), from the dialog's own message loop.
        /// </summary>
        internal static void WhenDialogShows(Action<frmOption> act)
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is frmOption && form.Visible)
                    {
                        timer.Dispose();
                        act((frmOption)form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }
    }
}
