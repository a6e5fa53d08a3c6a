/*
 * Checks that a newly opened screen lists the sample strategies and has its three tabs in order.
 * It also checks that turning off the operation prompt from the strategy list's context menu
 * changes the panel's parameters and is read back under the "StrategyMonitorPanel" key. Each test
 * opens its own screen with a new server and settings folder.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using O.BizControl.Spot;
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

        [Fact]
        public void StrategyListPromptTurnedOffIsSavedUnderThePanelKey()
        {
            using (Screen screen = Screen.Open())
            {
                ContextMenuStrip menu = Screen.Controls<DataGridView>(screen.Panel.SpotstrategyMonitorPanel).First().ContextMenuStrip;
                // Single throws unless exactly one menu item has this text.
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "策略操作不再提示").PerformClick();

                Assert.False(screen.Panel.Param.StrategyOperateNeedTps);
                // A new ComSpotParamConfig is read rather than screen.Panel.Param, so the value is
                // checked outside the panel's own object.
                Assert.False(new ComSpotParamConfig().Read("StrategyMonitorPanel").StrategyOperateNeedTps);
            }
        }
    }
}
