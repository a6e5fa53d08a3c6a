using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace StrategyMonitor.Tests
{
    public class OpenScreenTests
    {
        [Fact]
        public void OpensWithStrategyListAndThreeTabs()
        {
            using (Screen screen = Screen.Open())
            {
                DataGridView strategies = Screen.Controls<DataGridView>(screen.Panel.SpotstrategyMonitorPanel).First();
                Assert.Equal(4, strategies.Rows.Count);
                Assert.Equal(new[] { "Entrusts", "Deals", "Parameters" },
                    screen.Panel.SrategyTabControl.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray());
            }
        }
    }
}
