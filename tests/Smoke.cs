using Xunit;
using Kingdee.BOS.SQLDesigner;
public class Smoke { [Fact] public void Creates() { using (var d = new ERDesigner()) Assert.Equal(0, d.TablePanels.Count); } }
