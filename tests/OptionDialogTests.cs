/*
 * Drives the link dialog and the two context menus with the mouse events a user produces, raised
 * on a designer hosted in a shown form. A callback given to Host.WhenDialogShows runs while the
 * modal dialog is up, reads and changes its controls, and closes it. It must therefore be
 * registered before the event that opens the dialog. SQLChanged is counted to show that a
 * confirmed dialog reports a change and a cancelled one does not.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Kingdee.BOS.SQLDesigner.Tests
{
    /// <summary>
    /// The link dialog and the designer's menus, opened the way a person opens them.
    /// </summary>
    public class OptionDialogTests
    {
        [Fact]
        public void DoubleClickOnLink_ShowsItAndOkChangesJoinTypeAndOperator()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                Table t1 = Host.AddTable(designer, "A", "t1", true, "FID", "FName");
                Table t2 = Host.AddTable(designer, "B", "t2", false, "FID", "FName");
                designer.AutoArrange();
                // Links column 1 of each table, FName to FName, which gives the dialog text
                // A.FName --> B.FName.
                Arrow arrow = designer.AddArrow(t1, 1, t2, 1);
                int changes = 0;
                designer.SQLChanged += delegate { changes++; };
                string title = null, text = null;
                bool shownChecked = false;
                // Radio button N in each group maps to the value N. The dialog opens on 0 and 0,
                // and picking 1 and 2 here shows up as LinkType 1 and equalIndex 2.
                Host.WhenDialogShows(dialog =>
                {
                    title = dialog.Text;
                    text = Host.Find<TextBox>(dialog, "txtOutput").Text;
                    shownChecked = Host.Find<RadioButton>(dialog, "radioLinks0").Checked && Host.Find<RadioButton>(dialog, "radioEqual0").Checked;
                    Host.Find<RadioButton>(dialog, "radioLinks1").Checked = true;
                    Host.Find<RadioButton>(dialog, "radioEqual2").Checked = true;
                    Host.Find<Button>(dialog, "btnConfirm").PerformClick();
                });

                Point point = Host.ArrowPoint(arrow);
                // The move is raised first at the same point, so the pointer is over the arrow
                // when the double-click arrives.
                Host.Raise(designer, "OnMouseMove", Host.Mouse(MouseButtons.None, point));
                Host.Raise(designer, "OnMouseDoubleClick", Host.Mouse(MouseButtons.Left, point, 2));

                Assert.Equal("Link options", title);
                Assert.Equal("A.FName --> B.FName", text);
                Assert.True(shownChecked);
                Assert.Equal(1, arrow.LinkType);
                Assert.Equal(2, Host.Field(arrow, "equalIndex"));
                // The confirmed dialog raises SQLChanged exactly once.
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void LinkMenu_OptionsCancelKeepsTheLinkAndDeleteLinkRemovesIt()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                Table t1 = Host.AddTable(designer, "A", "t1", true, "FID");
                Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");
                designer.AutoArrange();
                Arrow arrow = designer.AddArrow(t1, 0, t2, 0);
                int changes = 0;
                designer.SQLChanged += delegate { changes++; };
                // The private menus are read through Host.Field: PopMenu2 opens for a link and
                // PopMenuDel for the canvas.
                ContextMenuStrip linkMenu = (ContextMenuStrip)Host.Field(designer, "PopMenu2");
                ContextMenuStrip canvasMenu = (ContextMenuStrip)Host.Field(designer, "PopMenuDel");

                Point point = Host.ArrowPoint(arrow);
                Host.Raise(designer, "OnMouseMove", Host.Mouse(MouseButtons.None, point));
                Host.Raise(designer, "OnMouseClick", Host.Mouse(MouseButtons.Right, point));
                Assert.True(linkMenu.Visible);
                // Only items 0 and 2 are checked; the text of the item between them is not tested.
                Assert.Equal(new[] { "Link options...", "Delete link" }, new[] { linkMenu.Items[0].Text, linkMenu.Items[2].Text });

                // Cancel must discard the picked join type 3, so LinkType stays 0 and no change is
                // reported.
                Host.WhenDialogShows(dialog =>
                {
                    Host.Find<RadioButton>(dialog, "radioLinks3").Checked = true;
                    Host.Find<Button>(dialog, "btnCancel").PerformClick();
                });
                linkMenu.Items[0].PerformClick();
                Assert.Equal(0, arrow.LinkType);
                Assert.Equal(0, changes);

                linkMenu.Items[2].PerformClick();
                Assert.Equal(0, designer.Arrows.Count);
                linkMenu.Close();

                // (700, 500) is taken to be empty canvas away from the arranged tables, so a right
                // click there opens the canvas menu.
                Host.Raise(designer, "OnMouseMove", Host.Mouse(MouseButtons.None, new Point(700, 500)));
                Host.Raise(designer, "OnMouseClick", Host.Mouse(MouseButtons.Right, new Point(700, 500)));
                Assert.True(canvasMenu.Visible);
                Assert.Equal("Delete", canvasMenu.Items[0].Text);
                canvasMenu.Close();
            }
        }
    }
}
