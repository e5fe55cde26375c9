/*
 * Round-trips a diagram through SaveTo and LoadFrom on a MemoryStream and compares tables,
 * columns, links and designer settings. It then shows the loaded designer to check that each link
 * is hit where it is drawn. A second test covers bytes that LoadFrom refuses and a table that
 * SaveTo cannot write.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Kingdee.BOS.SQLDesigner.Tests
{
    public class PersistenceTests
    {
        [Fact]
        public void SaveToAndLoadFrom_BringBackTheDiagram()
        {
            ERDesigner designer = new ERDesigner();
            designer.Size = new System.Drawing.Size(800, 600);
            // A leading + ticks a column. t1 holds FName twice, once ticked, so the round trip
            // must keep duplicate names and their own ticks apart.
            Table t1 = Host.AddTable(designer, "A", "t1", true, "+FID", "FName", "+FName");
            Table t2 = Host.AddTable(designer, "B", "t2", false, "FID", "+FCode");
            Table t3 = Host.AddTable(designer, "C", "t3", false, "FID", "FCode");
            designer.AutoArrange();
            // Resizing t3 after AutoArrange gives it bounds the layout would not produce, so the
            // Bounds comparison shows that the size itself is stored.
            t3.Size = new System.Drawing.Size(200, 180);
            Arrow a1 = designer.AddArrow(t1, 0, t2, 0);
            Arrow a2 = designer.AddArrow(t2, 1, t3, 1);
            // These joins differ from a new link's 0 and 0, so Describe can show whether they
            // survive the round trip.
            Host.SetJoin(a1, 2, 4);
            Host.SetJoin(a2, 1, 5);
            designer.ShowCheckBox = false;
            designer.LCID = 2052;
            MemoryStream stream = new MemoryStream();
            designer.SaveTo(stream);

            ERDesigner loaded = new ERDesigner();
            // The stream is rewound; otherwise reading would start at the end of what SaveTo
            // wrote.
            stream.Position = 0;
            loaded.LoadFrom(stream);

            Assert.Equal(3, loaded.TablePanels.Count);
            for (int i = 0; i < 3; i++)
            {
                Table saved = designer.TablePanels[i], back = loaded.TablePanels[i];
                Assert.Equal(new object[] { saved.Title, saved.Name, saved.TableID, saved.Bounds, saved.Columns.Count },
                    new object[] { back.Title, back.Name, back.TableID, back.Bounds, back.Columns.Count });
                for (int j = 0; j < saved.Columns.Count; j++)
                {
                    Assert.Equal(saved.Columns[j].Text, back._tableList.GetItemText(j));
                    Assert.Equal(saved.Columns[j].Selected, back.Columns[j].Selected);
                }
            }
            Assert.Equal(2, loaded.Arrows.Count);
            Assert.Equal(Describe(a1), Describe(loaded.Arrows[0]));
            Assert.Equal(Describe(a2), Describe(loaded.Arrows[1]));
            Assert.False(loaded.ShowCheckBox);
            Assert.Equal(2052, loaded.LCID);

            using (Form form = Host.Show(loaded))
            {
                // Pending window messages are processed so the shown designer has handled its
                // first layout and paint before the hit tests.
                Application.DoEvents();
                foreach (Arrow arrow in loaded.Arrows)
                    Assert.True(arrow.HitTest(Host.ArrowPoint(arrow)));
            }
        }

        [Fact]
        public void SaveToAndLoadFrom_RefuseWhatIsNotADiagram()
        {
            ERDesigner designer = new ERDesigner();
            Assert.Throws<InvalidDataException>(() => designer.LoadFrom(new MemoryStream(Encoding.ASCII.GetBytes("not a saved diagram, just bytes"))));

            // Only the TableID is cleared, so the exception comes from the missing id alone.
            Host.AddTable(designer, "A", "t1", true, "FID").TableID = null;
            Assert.Throws<ArgumentNullException>(() => designer.SaveTo(new MemoryStream()));
        }

        /// <summary>
        /// Tables are named by TableID rather than by reference, because the loaded diagram holds
        /// new Table objects. equalIndex is private and is read through Host.Field.
        /// </summary>
        private static string Describe(Arrow arrow)
        {
            return string.Format("{0}.{1} -> {2}.{3} {4} {5}", arrow.Origin.TableID, arrow.OriginIndex, arrow.Destination.TableID,
                arrow.DestinationIndex, arrow.LinkType, Host.Field(arrow, "equalIndex"));
        }
    }
}
