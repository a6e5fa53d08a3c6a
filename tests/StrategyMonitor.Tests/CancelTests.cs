using System.Linq;
using System.Windows.Forms;
using AMF.Cache.EquityCache;
using AMF.GlobalContext;
using O.Menu.Trade.StrategyMonitor;
using Xunit;

namespace StrategyMonitor.Tests
{
    public class CancelTests
    {
        [Fact]
        public void CancelSelectedSpotOrderByButton()
        {
            using (Screen screen = Screen.Open())
            {
                screen.ClickStrategy("1001");
                var grid = Screen.Get<DevExpress.XtraGrid.Views.Grid.GridView>(screen.Entrusts, "gvEntrust");
                Assert.True(Screen.WaitFor(() => grid.DataRowCount > 0));
                int handle = Enumerable.Range(0, grid.DataRowCount).First(h => ((EntrustEntity)grid.GetRow(h)).EntrustStatus == '4');
                int no = ((EntrustEntity)grid.GetRow(handle)).EntrustNo;
                grid.FocusedRowHandle = handle;
                Modal modal = Modal.Run(() => Screen.Get<Button>(screen.Entrusts, "btnCancel").PerformClick(), Modal.Yes);
                Assert.NotEmpty(modal.Texts);
                System.Console.WriteLine(modal.AllText);
                ((AMF.Cache.ICacheInfo)GContext.Get<IClientCacheReader>().SpotEntrust).RefreshFromServer();
                Assert.Equal('9', GContext.Get<IClientCacheReader>().SpotEntrust.GetPK(no, false).EntrustStatus);
            }
        }
    }
}
