/*
 * Exercises the designer canvas end to end. Each fact builds an ERDesigner and fills it through
 * Host.AddTable, which strips a leading '+' from each key and ticks that row. It then drives the
 * designer either through public calls or through the controls' protected input handlers, reached
 * by Host.Raise, and checks the tables, arrows, events and drawn pixels that result. Facts that
 * need real layout, screen coordinates or painting first place the designer in an 800 by 600
 * window with Host.Show and pump messages with Application.DoEvents. The other facts work on a
 * designer that is never shown. Snapshot and DarkPixels turn painted output into pixel counts for
 * the drawing checks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Kingdee.BOS.SQLDesigner.Tests
{
    /// <summary>
    /// The canvas jobs, run through ERDesigner and the tables it creates as a host uses them.
    /// </summary>
    public class DesignerTests
    {
        [Fact]
        public void AddTable_ListsColumnsAndNamesTables()
        {
            ERDesigner designer = new ERDesigner();
            // The keys "+FID" and "FName" become two rows, and only the first is ticked because of
            // its '+' prefix.
            Table orders = Host.AddTable(designer, "Orders", "t1", true, "+FID", "FName");

            Assert.Equal(2, orders._tableList.Items.Count);
            Assert.Equal("FID", orders._tableList.GetItemText(0));
            Assert.Equal(CheckState.Checked, orders._tableList.Items[0].CheckState);
            Assert.Equal(CheckState.Unchecked, orders._tableList.Items[1].CheckState);
            // The new table is expected to be a child control of the designer, not only an entry
            // in its table list.
            Assert.True(designer.Controls.Contains(orders));

            // A second table of the same form id gets the alias Orders_1, and its full name pairs
            // the form id with that alias.
            Table again = Host.AddTable(designer, "Orders", "t2", false, "FID");
            Assert.Equal("Orders_1", again.AliasName);
            Assert.Equal("Orders AS Orders_1", again.GetFullName());

            // With no form id given, the table is expected to carry the generated title Table2 at
            // this point.
            Table unnamed = designer.AddTable(new ColumnCollection(null));
            Assert.Equal("Table2", unnamed.Title);
        }

        [Fact]
        public void RemoveTable_TakesItsArrowsAndCanBeCancelled()
        {
            ERDesigner designer = new ERDesigner();
            Table t1 = Host.AddTable(designer, "A", "t1", true, "FID");
            Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");
            Table t3 = Host.AddTable(designer, "C", "t3", false, "FID");
            // The two arrows form a chain A to B to C, so removing A should take only the first
            // arrow and leave the B to C link.
            Arrow arrow = designer.AddArrow(t1, 0, t2, 0);
            designer.AddArrow(t2, 0, t3, 0);
            // Both handlers append to one list, so its order shows that the table's removal is
            // reported before its arrow's.
            List<object> removed = new List<object>();
            designer.RemovedTable += (s, e) => removed.Add(e.TablePanel);
            designer.RemovedArrow += (s, e) => removed.Add(e.Arrow);

            // Setting Cancel makes RemoveTable return false and leaves the tables, the arrows and
            // the removed list untouched.
            BeforeRemoveTableHandler cancel = (s, e) => e.Cancel = true;
            designer.BeforeRemoveTable += cancel;
            Assert.False(designer.RemoveTable(t1));
            Assert.Equal(3, designer.TablePanels.Count);
            Assert.Empty(removed);

            // Only unhooking this same delegate instance lets the next removal through; removing a
            // new lambda would match nothing.
            designer.BeforeRemoveTable -= cancel;
            Assert.True(designer.RemoveTable(t1));
            Assert.Equal(new object[] { t1, arrow }, removed);
            Assert.Equal(1, designer.Arrows.Count);
            Assert.False(designer.Controls.Contains(t1));

            // The Delete key removes the selected table.
            designer.fireTablePanelSelect(t3);
            // t3 was made current through fireTablePanelSelect, so Delete sent to the designer's
            // OnKeyDown removes it together with the B to C arrow, leaving only B.
            Host.Raise(designer, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal(1, designer.TablePanels.Count);
            Assert.Same(t2, designer.TablePanels[0]);
            Assert.Equal(0, designer.Arrows.Count);
        }

        [Fact]
        public void AddArrow_RefusesDuplicatesBadRowsAndCancelled()
        {
            ERDesigner designer = new ERDesigner();
            Table t1 = Host.AddTable(designer, "A", "t1", true, "FID", "FName");
            Table t2 = Host.AddTable(designer, "B", "t2", false, "FID", "FName");
            Assert.NotNull(designer.AddArrow(t1, 0, t2, 0));

            // A link identical to the existing one is refused with null, and so is the same pair
            // of rows in the reverse direction.
            Assert.Null(designer.AddArrow(t1, 0, t2, 0));
            Assert.Null(designer.AddArrow(t2, 0, t1, 0));
            // A negative origin row is refused even though the destination row exists.
            Assert.Null(designer.AddArrow(t1, -1, t2, 1));
            // The handler cancels only links that start at row 1, so the next call, otherwise
            // valid, returns null and the count stays at one.
            designer.BeforeAddArrow += (s, e) => e.Cancel = e.Arrow.OriginIndex == 1;
            Assert.Null(designer.AddArrow(t1, 1, t2, 1));
            Assert.Equal(1, designer.Arrows.Count);
        }

        [Fact]
        public void DroppingARowOnAnotherTablesRow_LinksTheTwoRows()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                Table t1 = Host.AddTable(designer, "A", "t1", true, "FID", "FName");
                Table t2 = Host.AddTable(designer, "B", "t2", false, "FID", "FName", "FNumber");
                // AutoArrange and DoEvents give the tables real positions and laid-out rows, which
                // GetItemRectangle and PointToScreen below depend on.
                designer.AutoArrange();
                Application.DoEvents();
                int changes = 0;
                // The counter is hooked after setup, so only the link made by the drop is counted.
                designer.SQLChanged += delegate { changes++; };

                // The dragged row is the origin list's selected row, and the data object carries
                // the origin Table itself.
                t1._tableList.SelectedIndex = 1;
                // The drop point sits two pixels below the top of t2's row 2 (FNumber) and is
                // converted to screen coordinates, because DragEventArgs carries screen positions.
                Rectangle row = t2._tableList.GetItemRectangle(2);
                Point drop = t2._tableList.PointToScreen(new Point(20, row.Y + 2));
                DataObject data = new DataObject(t1);
                // DragOver comes before DragDrop with the Link effect, as in a real drag, and the
                // result must be one arrow from t1 row 1 to t2 row 2 with a single SQLChanged.
                Host.Raise(t2._tableList, "OnDragOver", new DragEventArgs(data, 0, drop.X, drop.Y, DragDropEffects.All, DragDropEffects.None));
                Host.Raise(t2._tableList, "OnDragDrop", new DragEventArgs(data, 0, drop.X, drop.Y, DragDropEffects.All, DragDropEffects.Link));

                Arrow arrow = designer.Arrows[0];
                Assert.Equal(new object[] { t1, 1, t2, 2 }, new object[] { arrow.Origin, arrow.OriginIndex, arrow.Destination, arrow.DestinationIndex });
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void ClickAndRemoveArrow_SelectsThenClearsIt()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                Table t1 = Host.AddTable(designer, "A", "t1", true, "FID");
                Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");
                Table t3 = Host.AddTable(designer, "C", "t3", false, "FID");
                designer.AutoArrange();
                // All three tables share one row after AutoArrange and each link uses row 0, which
                // is the layout Host.ArrowPoint needs: the midpoint between the origin's right
                // edge and the destination's left edge, at the row's middle height.
                Arrow arrow = designer.AddArrow(t1, 0, t2, 0);
                Arrow other = designer.AddArrow(t2, 0, t3, 0);
                // t1 starts selected so that the click can be shown to clear the table selection
                // and its border colour.
                designer.fireTablePanelSelect(t1);
                List<Arrow> events = new List<Arrow>();
                designer.ArrowSelected += (s, e) => events.Add(e.Arrow);
                designer.RemovedArrow += (s, e) => events.Add(e.Arrow);

                // A left click on the arrow's midpoint is expected to select it, make it current
                // and leave no current table.
                Host.Raise(designer, "OnMouseClick", Host.Mouse(MouseButtons.Left, Host.ArrowPoint(arrow)));
                Assert.Same(arrow, designer.CurrentArrow);
                Assert.True(arrow.Selected);
                Assert.Null(designer.CurrentTablePanel);
                Assert.Equal(Color.Empty, t1.Appearance.BorderColor);

                // The events list then holds the arrow twice, first from ArrowSelected and then
                // from RemovedArrow.
                Assert.True(designer.RemoveArrow(arrow));
                Assert.Null(designer.CurrentArrow);
                Assert.Equal(new[] { arrow, arrow }, events);

                // The Delete key removes the selected arrow and leaves the tables.
                Host.Raise(designer, "OnMouseClick", Host.Mouse(MouseButtons.Left, Host.ArrowPoint(other)));
                // With the other arrow clicked, Delete removes that arrow alone; all three tables
                // remain.
                Host.Raise(designer, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal(0, designer.Arrows.Count);
                Assert.Equal(3, designer.TablePanels.Count);
            }
        }

        [Fact]
        public void SelectingTables_MovesTheRedBorder()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                Table t1 = Host.AddTable(designer, "A", "t1", true, "FID");
                Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");
                List<Table> selected = new List<Table>();
                designer.TablePanelSelected += (s, e) => selected.Add(e.TablePanel);

                // A press inside t1's list selects t1 through the list's own handler, and then t2
                // is selected in code.
                Host.Raise(t1._tableList, "OnMouseDown", Host.Mouse(MouseButtons.Left, new Point(60, 200)));
                designer.fireTablePanelSelect(t2);
                // Gives pending layout and paint messages a turn before any pixels are read.
                Application.DoEvents();

                Assert.Equal(new[] { t1, t2 }, selected);
                Assert.Equal(Color.Empty, t1.Appearance.BorderColor);
                Assert.Equal(Color.Red, t2.Appearance.BorderColor);
                // The pixel one in from the left edge at mid height lies on the border, so it is
                // red only for the selected t2.
                Assert.Equal(Color.Red.ToArgb(), Snapshot(t2).GetPixel(1, t2.Height / 2).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), Snapshot(t1).GetPixel(1, t1.Height / 2).ToArgb());
            }
        }

        [Fact]
        public void Rows_ShowGlyphAndText()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                Table table = Host.AddTable(designer, "A", "t1", true, "+FID", "FName");
                Application.DoEvents();
                // Both rows are measured in one snapshot of the list; row 0 is ticked and row 1 is
                // not.
                Bitmap list = Snapshot(table._tableList);
                Rectangle checkedRow = table._tableList.GetItemRectangle(0);
                Rectangle uncheckedRow = table._tableList.GetItemRectangle(1);

                // The 9 by 8 area starting 4 pixels in and 3 below a row's top covers the check
                // glyph, so the ticked row should hold more dark pixels.
                Assert.True(DarkPixels(list, new Rectangle(4, checkedRow.Y + 3, 9, 8)) > DarkPixels(list, new Rectangle(4, uncheckedRow.Y + 3, 9, 8)));
                // From x 18, across 40 pixels, lies the row's text, which must paint at least one
                // dark pixel.
                Assert.True(DarkPixels(list, new Rectangle(18, checkedRow.Y, 40, checkedRow.Height)) > 0);
            }
        }

        [Fact]
        public void GlyphClicks_ToggleOnceAndReportTheCheck()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                Table table = Host.AddTable(designer, "A", "t1", true, "FID", "FName");
                Application.DoEvents();
                List<string> events = new List<string>();
                designer.TableCheckChanged += (s, e) => events.Add("check " + e.Index + " " + e.CheckState);
                designer.SQLChanged += delegate { events.Add("sql"); };
                // Row 1 (FName) starts unticked and unselected; the glyph point is 8 pixels in at
                // the row's middle height.
                Rectangle row = table._tableList.GetItemRectangle(1);
                Point glyph = new Point(8, row.Y + row.Height / 2);

                // The glyph of a row that is not selected: Table toggles it.
                Host.Raise(table._tableList, "OnMouseDown", Host.Mouse(MouseButtons.Left, glyph));
                // This first press both ticks and selects row 1, reporting one check followed by
                // two SQLChanged.
                Assert.Equal(CheckState.Checked, table._tableList.Items[1].CheckState);
                Assert.Equal(1, table._tableList.SelectedIndex);
                Assert.Equal(new[] { "check 1 Checked", "sql", "sql" }, events);

                // The glyph of the selected row: the list toggles it.
                Host.Raise(table._tableList, "OnMouseDown", Host.Mouse(MouseButtons.Left, glyph));
                // The second press, on the now selected row, unticks it and clears the column's
                // Selected, adding one check and one sql event.
                Assert.Equal(CheckState.Unchecked, table._tableList.Items[1].CheckState);
                Assert.False(table.Columns[1].Selected);
                Assert.Equal(new[] { "check 1 Checked", "sql", "sql", "check 1 Unchecked", "sql" }, events);

                // A press on the text only selects.
                Host.Raise(table._tableList, "OnMouseDown", Host.Mouse(MouseButtons.Left, new Point(40, row.Y + 2)));
                // A press at x 40, on the text, leaves the tick as it was.
                Assert.Equal(CheckState.Unchecked, table._tableList.Items[1].CheckState);
            }
        }

        [Fact]
        public void HeaderCheckBoxAndSelectedRow_ReachTheColumnsAndEvents()
        {
            ERDesigner designer = new ERDesigner();
            Table table = Host.AddTable(designer, "A", "t1", true, "+FID", "FName");
            int sqlChanges = 0;
            List<string> checks = new List<string>();
            List<Table> rowSelections = new List<Table>();
            designer.SQLChanged += delegate { sqlChanges++; };
            designer.TableCheckChanged += (s, e) => checks.Add(e.Index + " " + e.CheckState);
            designer.TableSelectedChanged += (s, e) => rowSelections.Add(e.TablePanel);
            // checkBox1 is the header check box, searched for among all of the table's
            // descendants.
            CheckBox header = Host.Find<CheckBox>(table, "checkBox1");

            // Only the rows whose state changes report it.
            header.Checked = true;
            // Row 0 was already ticked through its '+' key, so ticking all reports only row 1,
            // while unticking all later reports both rows.
            Assert.True(table.Columns[0].Selected && table.Columns[1].Selected);
            Assert.Equal(new[] { "1 Checked" }, checks);
            header.Checked = false;
            Assert.False(table.Columns[0].Selected || table.Columns[1].Selected);
            Assert.Equal(new[] { "1 Checked", "0 Unchecked", "1 Unchecked" }, checks);
            // The two header changes are expected to raise SQLChanged five times in total.
            Assert.Equal(5, sqlChanges);

            // Selecting a row raises TableSelectedChanged once with the table, and the table's
            // SelectedIndex follows the list.
            table._tableList.SelectedIndex = 1;
            Assert.Equal(new[] { table }, rowSelections);
            Assert.Equal(1, table.SelectedIndex);
        }

        [Fact]
        public void Column_StaysInStepWithItsRow()
        {
            ERDesigner designer = new ERDesigner();
            Table table = Host.AddTable(designer, "A", "t1", true, "FID");
            Column column = table.Columns[0];

            // A Column's Text and Selected are mirrored into its list item, and the item's
            // CheckState is mirrored back into Selected.
            column.Text = "Id";
            Assert.Equal("Id", table._tableList.Items[0].Value);
            column.Selected = true;
            Assert.Equal(CheckState.Checked, table._tableList.Items[0].CheckState);
            table._tableList.Items[0].CheckState = CheckState.Unchecked;
            Assert.False(column.Selected);

            // The user's check outlives a new text, and code can still undo it.
            column.Text = "Identifier";
            // After the user unticks the row, a new text must not tick it again from an older
            // state.
            Assert.False(column.Selected);
            // Ticking the item and then setting Selected to false in code must end with the column
            // unticked.
            table._tableList.Items[0].CheckState = CheckState.Checked;
            column.Selected = false;
            Assert.False(column.Selected);
        }

        [Fact]
        public void DraggingTitleAndBorder_MovesAndResizesWithArrows()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                Table t1 = Host.AddTable(designer, "A", "t1", true, "FID");
                Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");
                designer.AutoArrange();
                Arrow arrow = designer.AddArrow(t1, 0, t2, 0);
                Point location = t2.Location;
                // Dragging the title label from (10, 5) to (40, 45) moves the whole table 30 right
                // and 40 down.
                Label title = Host.Find<Label>(t2, "_title");

                Host.Raise(title, "OnMouseDown", Host.Mouse(MouseButtons.Left, new Point(10, 5)));
                Host.Raise(title, "OnMouseMove", Host.Mouse(MouseButtons.Left, new Point(40, 45)));
                Host.Raise(title, "OnMouseUp", Host.Mouse(MouseButtons.Left, new Point(40, 45)));
                Assert.Equal(new Point(location.X + 30, location.Y + 40), t2.Location);
                // The arrow's second stored point is expected to sit on t2's new left edge.
                Assert.Equal(t2.Left, ((Point[])Host.Field(arrow, "points"))[1].X);

                Size size = t2.Size;
                // A press at x 0 on the panel grabs its left border, and moving 20 left widens it
                // by 20 while keeping the right edge, so Left ends at 30 minus 20, that is 10
                // right of the start.
                Host.Raise(t2, "OnMouseDown", Host.Mouse(MouseButtons.Left, new Point(0, 100)));
                Host.Raise(t2, "OnMouseMove", Host.Mouse(MouseButtons.Left, new Point(-20, 100)));
                Host.Raise(t2, "OnMouseUp", Host.Mouse(MouseButtons.Left, new Point(-20, 100)));
                Assert.Equal(new Size(size.Width + 20, size.Height), t2.Size);
                Assert.Equal(location.X + 10, t2.Left);
                Assert.Equal(t2.Left, ((Point[])Host.Field(arrow, "points"))[1].X);
            }
        }

        [Fact]
        public void ScrollingTheDesigner_RaisesScrollAndArrowsFollow()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                Table t1 = Host.AddTable(designer, "A", "t1", true, "FID");
                Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");
                designer.AutoArrange();
                Arrow arrow = designer.AddArrow(t1, 0, t2, 0);
                // The midpoint before scrolling is kept to show that the arrow is no longer drawn
                // there afterwards.
                Point before = Host.ArrowPoint(arrow);
                int scrolls = 0;
                designer.Scroll += delegate { scrolls++; };

                // A wheel delta of -120, one notch downward, scrolls the canvas, so t1, laid out
                // at top 10, should end higher up.
                Host.Raise(designer, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 400, 300, -120));

                Assert.True(scrolls > 0);
                Assert.True(t1.Top < 10);
                Assert.False(arrow.HitTest(before));
                // ArrowPoint, recomputed from the moved tables, finds the arrow again, so arrows
                // follow the scroll.
                Assert.True(arrow.HitTest(Host.ArrowPoint(arrow)));
            }
        }

        [Fact]
        public void RowOutOfView_EndsArrowAtThePanelsEdge()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                // Thirty rows are more than t1 shows at once, so row 29 is out of view and
                // GetItemRectangle returns an empty rectangle for it.
                string[] keys = new string[30];
                for (int i = 0; i < keys.Length; i++)
                    keys[i] = "F" + i;
                Table t1 = Host.AddTable(designer, "A", "t1", true, keys);
                Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");
                designer.AutoArrange();
                Application.DoEvents();

                Assert.True(t1._tableList.GetItemRectangle(29).IsEmpty);
                Assert.False(t1._tableList.GetItemRectangle(0).IsEmpty);
                // Linking the hidden row starts the arrow at t1's bottom-right corner; the y is
                // Bottom - 1 because Bottom is one past the last pixel row.
                Arrow arrow = designer.AddArrow(t1, 29, t2, 0);
                Point[] points = (Point[])Host.Field(arrow, "points");
                Assert.Equal(new Point(t1.Right, t1.Bottom - 1), points[0]);
            }
        }

        [Fact]
        public void AutoJoin_LinksSharedCaptionsOncePerLaterColumn()
        {
            ERDesigner designer = new ERDesigner();
            Table t1 = Host.AddTable(designer, "A", "t1", true, "FID", "FName");
            Table t2 = Host.AddTable(designer, "B", "t2", false, "FCode", "FID");
            Table t3 = Host.AddTable(designer, "C", "t3", false, "FID");
            designer.AddArrow(t1, 1, t2, 0);

            designer.AutoJoin();

            // Only two FID links remain: A's row 0 to B's row 1, and A's row 0 to C's row 0; the
            // manual FName to FCode link is not among them.
            Assert.Equal(2, designer.Arrows.Count);
            Assert.Equal(new object[] { t1, 0, t2, 1 }, new object[] { designer.Arrows[0].Origin, designer.Arrows[0].OriginIndex, designer.Arrows[0].Destination, designer.Arrows[0].DestinationIndex });
            Assert.Equal(new object[] { t1, 0, t3, 0 }, new object[] { designer.Arrows[1].Origin, designer.Arrows[1].OriginIndex, designer.Arrows[1].Destination, designer.Arrows[1].DestinationIndex });
        }

        [Fact]
        public void AutoArrange_PlacesTablesInRowsThatWrapAtTheWidth()
        {
            ERDesigner designer = new ERDesigner();
            // A 400-pixel-wide canvas fits two tables per row, so t2 lands 170 pixels right of t1
            // and t3 wraps to a second row 270 pixels down, both at the 10-pixel margin.
            designer.Size = new Size(400, 600);
            Table t1 = Host.AddTable(designer, "A", "t1", true, "FID");
            Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");
            Table t3 = Host.AddTable(designer, "C", "t3", false, "FID");

            designer.AutoArrange();

            Assert.Equal(new Point(10, 10), t1.Location);
            Assert.Equal(new Point(180, 10), t2.Location);
            Assert.Equal(new Point(10, 280), t3.Location);
        }

        [Fact]
        public void MoveFirstTable_PutsTheNamedTableFirst()
        {
            ERDesigner designer = new ERDesigner();
            Table t1 = Host.AddTable(designer, "A", "t1", true, "FID");
            Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");
            designer.AddArrow(t1, 0, t2, 0);
            int sqlChanges = 0;
            designer.SQLChanged += delegate { sqlChanges++; };

            // The name is matched without regard to case, so "b" moves form B to the front with
            // one SQLChanged and keeps the arrow.
            designer.MoveFirstTable("b");
            Assert.Same(t2, designer.TablePanels[0]);
            Assert.Equal(1, sqlChanges);
            Assert.Equal(1, designer.Arrows.Count);

            // Naming the table already first, or an unknown name, changes nothing and raises no
            // SQLChanged.
            designer.MoveFirstTable("B");
            designer.MoveFirstTable("none");
            Assert.Same(t2, designer.TablePanels[0]);
            Assert.Equal(1, sqlChanges);
        }

        [Fact]
        public void ShowCheckBox_HidesAndShowsEveryHeaderCheckBox()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                Table t1 = Host.AddTable(designer, "A", "t1", true, "FID");
                Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");

                designer.ShowCheckBox = false;
                Assert.False(Host.Find<CheckBox>(t1, "checkBox1").Visible || Host.Find<CheckBox>(t2, "checkBox1").Visible);
                // With the check boxes hidden, the title label is expected to start at x 3.
                Assert.Equal(3, Host.Find<Label>(t1, "_title").Left);

                designer.ShowCheckBox = true;
                Assert.True(Host.Find<CheckBox>(t1, "checkBox1").Visible && Host.Find<CheckBox>(t2, "checkBox1").Visible);
            }
        }

        [Fact]
        public void ClearAll_EmptiesTheCanvas()
        {
            ERDesigner designer = new ERDesigner();
            Table t1 = Host.AddTable(designer, "A", "t1", true, "FID");
            Table t2 = Host.AddTable(designer, "B", "t2", false, "FID");
            designer.AddArrow(t1, 0, t2, 0);

            designer.ClearAll();

            Assert.Equal(0, designer.TablePanels.Count);
            Assert.Equal(0, designer.Arrows.Count);
            // Controls is emptied too, so no table panel stays on the designer.
            Assert.Equal(0, designer.Controls.Count);
        }

        [Fact]
        public void DocAndClientCoordinates_ConvertBothWays()
        {
            ERDesigner designer = new ERDesigner();
            using (Form form = Host.Show(designer))
            {
                // Converting a point or a rectangle to document coordinates and back must return
                // it unchanged.
                Assert.Equal(new Point(30, 40), designer.DocToClient(designer.ClientToDoc(new Point(30, 40))));
                Assert.Equal(new Rectangle(5, 6, 70, 80), designer.DocToClient(designer.ClientToDoc(new Rectangle(5, 6, 70, 80))));
            }
        }

        [Fact]
        public void TableExtend_ColumnAliasAndContainsEx()
        {
            ERDesigner designer = new ERDesigner();
            Table table = Host.AddTable(designer, "A", "t1", true, "FID", "FName");
            ((Kingdee.BOS.Core.Metadata.WNReport.DS.WNField)table.Columns[1].Tag).FieldAlis = "FNAME_T1";
            ((Kingdee.BOS.Core.Metadata.WNReport.DS.WNField)table.Columns[0].Tag).FieldAlis = " ";

            // Row 0's alias is a single space and still yields FID, row 1 returns its set alias,
            // and row 2, past the last row, gives an empty string.
            Assert.Equal("FID", table.GetColumnAlias(0));
            Assert.Equal("FNAME_T1", table.GetColumnAlias(1));
            Assert.Equal("", table.GetColumnAlias(2));
            // The placeholder wraps the table alias t1 from the WNTable tag in '#' and '$'.
            Assert.Equal("#t1$", table.GetTablePlaceholder());

            // ContainsEx matches FID as a whole word after a dot, before a comma or before a
            // space, but not inside FIDX, and not when it is absent as in FName.
            Assert.True("t0.FID".ContainsEx("FID"));
            Assert.True("FID,FName".ContainsEx("FID"));
            Assert.True("FID As X".ContainsEx("FID"));
            Assert.False("FIDX".ContainsEx("FID"));
            Assert.False("FName".ContainsEx("FID"));
        }

        /// <summary>
        /// Paints the control into a new bitmap of its own size through DrawToBitmap, so tests can
        /// read exactly what it draws; the caller owns the bitmap.
        /// </summary>
        internal static Bitmap Snapshot(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        /// <summary>
        /// Counts the pixels in the area whose HSL brightness is below 0.4; the area must lie
        /// inside the bitmap, or GetPixel throws.
        /// </summary>
        private static int DarkPixels(Bitmap bitmap, Rectangle area)
        {
            int count = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.4f)
                        count++;
            return count;
        }
    }
}
