/*
 * Drives the monitor screen's Entrusts tab over stub-server data. Rows are read from the gvEntrust
 * GridView by row handle, while column names, formatting and displayed text come from the first
 * DataGridView inside the panel. Radios are switched by setting Checked, and hidden buttons and
 * menu items are clicked by raising OnClick through reflection. The cache-filter tests write a
 * changed copy of sample-data.xml, start the stub services on it, and call the private spot
 * EntrustCacheFilter on orders fetched from the client cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using AMF.BizControlWF.GridControls;
using AMF.Cache.EquityCache;
using AMF.GlobalContext;
using AMF.ThemeWF.Skin;
using DevExpress.XtraGrid.Views.Grid;
using O.BizControl.Spot;
using O.Menu.Trade.Package.Panel;
using O.Menu.Trade.StrategyMonitor;
using Stubs.Server;
using Xunit;

namespace StrategyMonitor.Tests
{
    /// <summary>The Entrusts tab (strategy click, status filter, sum mode, query, pending layout, refresh) and the cache filter they rest on.</summary>
    public class EntrustPanelTests
    {
        /// <summary>
        /// Strategy 1001 must bring its 10 spot orders, 9 deals on orders 6, 7 and 8, and parameter
        /// rows of its own. Margin strategy 1004 must switch the grid to RzrqEntrustEntity rows
        /// numbered 31 to 40, with deals on orders 36, 37 and 38.
        /// </summary>
        [Fact]
        public void ClickedStrategyShowsItsOrdersDealsAndParametersAndMarginSwitchesCaches()
        {
            using (Screen screen = Screen.Open())
            {
                GridView grid = Grid(screen);
                screen.ClickStrategy("1001");
                Assert.True(Screen.WaitFor(() => grid.DataRowCount == 10));
                Assert.All(Rows(grid), r => Assert.Equal("1001", ((EntrustEntity)r).CacheItem.SchemeCode));
                AssertDealsAndParameters(screen, "1001", new[] { "6", "7", "8" });

                // AssertDealsAndParameters leaves the parameter tab selected, so the Entrusts tab
                // is selected again before the next click.
                screen.Panel.SrategyTabControl.SelectedIndex = 0;
                screen.ClickStrategy("1004");
                Assert.True(Screen.WaitFor(() => grid.DataRowCount == 10 && grid.GetRow(0) is RzrqEntrustEntity));
                // The order numbers are sorted before comparing, so the grid's row order does not
                // matter.
                Assert.Equal(Enumerable.Range(31, 10), Rows(grid).Cast<RzrqEntrustEntity>().Select(r => r.EntrustNo).OrderBy(n => n));
                AssertDealsAndParameters(screen, "1004", new[] { "36", "37", "38" });
            }
        }

        /// <summary>
        /// After spot strategies 1001 to 1003 and then margin strategy 1004 are clicked, the grid
        /// must keep the 10 margin rows while timers run. A later spot click must bring back the
        /// rows of 1002 only.
        /// </summary>
        [Fact]
        public void MarginOrdersStayBoundAfterSpotStrategiesWereClicked()
        {
            using (Screen screen = Screen.Open())
            {
                GridView grid = Grid(screen);
                foreach (string scheme in new[] { "1001", "1002", "1003", "1004" })
                {
                    screen.ClickStrategy(scheme);
                }
                Screen.Pump(2500); // the controllers' timers run
                Assert.Equal(10, grid.DataRowCount);
                Assert.All(Rows(grid), r => Assert.IsType<RzrqEntrustEntity>(r));

                screen.ClickStrategy("1002");
                Screen.Pump(1500);
                Assert.Equal(10, grid.DataRowCount);
                Assert.All(Rows(grid), r => Assert.Equal("1002", ((EntrustEntity)r).CacheItem.SchemeCode));
            }
        }

        /// <summary>
        /// Each row pairs a status radio with the sorted distinct statuses it must leave in the
        /// grid for strategy 1001.
        /// </summary>
        [Theory]
        [InlineData("rbtAll", "123456789a")]
        [InlineData("rbtUnfinish", "12346")]
        [InlineData("rbtFinish", "7")]
        [InlineData("rbtCancel", "9")]
        [InlineData("rbtAbolish", "5")]
        public void StatusRadioShowsOnlyItsStatuses(string radio, string statuses)
        {
            using (Screen screen = Screen.Open())
            {
                screen.ClickStrategy("1001");
                Screen.Get<RadioButton>(screen.Entrusts, "rbtUnfinish").Checked = true; // start away from the default
                Screen.Get<RadioButton>(screen.Entrusts, radio).Checked = true;
                Screen.Pump(100);
                Assert.Equal(statuses, Statuses(Grid(screen)));
            }
        }

        /// <summary>
        /// Checking rbtCancel must set StatusFilter and leave only the single margin order in
        /// status '9'.
        /// </summary>
        [Fact]
        public void StatusRadioFiltersTheMarginView()
        {
            using (Screen screen = Screen.Open())
            {
                screen.ClickStrategy("1004");
                GridView grid = Grid(screen);
                Assert.True(Screen.WaitFor(() => grid.DataRowCount == 10 && grid.GetRow(0) is RzrqEntrustEntity));
                Screen.Get<RadioButton>(screen.Entrusts, "rbtCancel").Checked = true;
                Assert.Equal(EntustStatusFilter.Cancel, screen.Entrusts.StatusFilter);
                Assert.Equal(new[] { '9' }, Rows(grid).Select(r => ((RzrqEntrustEntity)r).EntrustStatus));
            }
        }

        /// <summary>
        /// rbtSum replaces the rows with EntrustStrategySumEntity, one for each code and direction,
        /// which gives 6 for the 10 orders of 1001. rbtNoSum restores the 10 order rows.
        /// </summary>
        [Fact]
        public void SumModeGroupsByCodeAndDirectionAndBackToDetail()
        {
            using (Screen screen = Screen.Open())
            {
                screen.ClickStrategy("1001");
                GridView grid = Grid(screen);
                Screen.Get<RadioButton>(screen.Entrusts, "rbtSum").Checked = true;
                Assert.True(Screen.WaitFor(() => grid.DataRowCount == 6 && grid.GetRow(0) is EntrustStrategySumEntity));
                var sums = Rows(grid).Cast<EntrustStrategySumEntity>().ToList();
                EntrustStrategySumEntity sell600002 = sums.Single(s => s.ReportCode == "600002" && s.EntrustDirect == 2);
                Assert.Equal(2, sell600002.Detail.Count);      // orders 2 ('2') and 8 ('8')
                Assert.Equal(400, sell600002.DealNum);         // 0 + 400
                Assert.Equal(400, sell600002.EntrustNum);      // '2' not counted, '8' counts its filled 400
                Assert.Equal(700, sums.Single(s => s.ReportCode == "600001").EntrustNum); // '1' not counted, '7' 700

                Screen.Get<RadioButton>(screen.Entrusts, "rbtNoSum").Checked = true;
                Assert.True(Screen.WaitFor(() => grid.DataRowCount == 10 && grid.GetRow(0) is EntrustEntity));
            }
        }

        /// <summary>
        /// Switching to sums and back must not bring back columns hidden in the detail view:
        /// EntrustNo is shown, while InsNo and EntrustBalance stay hidden.
        /// </summary>
        [Fact]
        public void ColumnsThePanelHidesStayHiddenAfterSumModeAndBack()
        {
            using (Screen screen = Screen.Open())
            {
                screen.ClickStrategy("1001");
                Screen.Get<RadioButton>(screen.Entrusts, "rbtSum").Checked = true;
                Screen.Get<RadioButton>(screen.Entrusts, "rbtNoSum").Checked = true;
                Assert.True(Screen.WaitFor(() => Grid(screen).GetRow(0) is EntrustEntity));
                List<string> shown = Screen.Controls<DataGridView>(screen.Entrusts).First().Columns.Cast<DataGridViewColumn>().Select(c => c.Name).ToList();
                Assert.Contains("EntrustNo", shown);
                Assert.DoesNotContain("InsNo", shown);
                Assert.DoesNotContain("EntrustBalance", shown);
            }
        }

        /// <summary>
        /// Code 600002 with direction 2 must keep only orders 2 and 8, and the reset menu item
        /// brings back all 10.
        /// </summary>
        [Fact]
        public void QueryKeepsMatchingOrdersAndResetShowsAll()
        {
            using (Screen screen = Screen.Open())
            {
                screen.ClickStrategy("1001");
                GridView grid = Grid(screen);
                // Button and reset item are hidden in this screen (designer): their clicks are raised directly.
                Button query = Screen.Get<Button>(screen.Entrusts, "btnQuery");
                // Modal.Run raises the click and answers the QueryPending dialog with Yes once its
                // fields are set.
                Modal modal = Modal.Run(() => Screen.Invoke(query, "OnClick", EventArgs.Empty), form =>
                {
                    QueryPending p = (QueryPending)form;
                    p.ReportCode = "600002";
                    p.EntrustDirection = "2";
                    return Modal.Yes(form);
                });
                Assert.Single(modal.Seen);
                Assert.Equal(new[] { 2, 8 }, Rows(grid).Cast<EntrustEntity>().Select(r => r.EntrustNo).OrderBy(n => n));

                // The reset item is found by its name and raised through OnClick, like the query
                // button.
                Screen.Invoke(Screen.Get<ToolStripMenuItem>(screen.Entrusts, "重置查询ToolStripMenuItem"), "OnClick", EventArgs.Empty);
                Assert.Equal(10, grid.DataRowCount);
            }
        }

        /// <summary>
        /// StatusCellColour runs the grid's formatting handler for a status cell and reads the
        /// colour it sets, and each of '1', '7' and '5' must get its matching skin colour. With
        /// ShowPendingField set, the next strategy click must lay the grid out for pending orders:
        /// PendingNum is shown, SchemeNo and rbtAll are hidden, and only statuses 1, 2, 3, 4, 6 and
        /// a remain.
        /// </summary>
        [Fact]
        public void RowsAreColouredByStatusAndPendingLayoutShowsPendingColumnAndOpenStatuses()
        {
            using (Screen screen = Screen.Open())
            {
                screen.ClickStrategy("1001");
                GridView grid = Grid(screen);
                DataGridView surface = Screen.Controls<DataGridView>(screen.Entrusts).First();
                Assert.Equal(OSkinManager.ColorAdapter.交易状态文字_正在进行中, StatusCellColour(grid, surface, '1'));
                Assert.Equal(OSkinManager.ColorAdapter.交易状态文字_完成, StatusCellColour(grid, surface, '7'));
                Assert.Equal(OSkinManager.ColorAdapter.交易状态文字_停用拒绝, StatusCellColour(grid, surface, '5'));
                Assert.DoesNotContain("PendingNum", surface.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));

                screen.Entrusts.ShowPendingField = true;
                screen.ClickStrategy("1002");
                List<string> shown = surface.Columns.Cast<DataGridViewColumn>().Select(c => c.Name).ToList();
                Assert.Contains("PendingNum", shown);
                Assert.DoesNotContain("SchemeNo", shown);
                Assert.False(Screen.Get<RadioButton>(screen.Entrusts, "rbtAll").Visible);
                Assert.Equal("12346a", Statuses(grid));
            }
        }

        /// <summary>
        /// Order 4 is cancelled on the server. After the host's RefreshData, both the row entity
        /// and the drawn cell must show the cancelled status.
        /// </summary>
        [Fact]
        public void HostRefreshReloadsChangedOrderFromServer()
        {
            using (Screen screen = Screen.Open())
            {
                screen.ClickStrategy("1001");
                GridView grid = Grid(screen);
                // Cancel must return null here; a non-null result fails the test before the
                // refresh.
                Assert.Null(TradingServer.Current.Cancel("SpotEntrust", 4));
                screen.View.RefreshData();
                DataGridView surface = Screen.Controls<DataGridView>(screen.Entrusts).First();
                Assert.True(Screen.WaitFor(() =>
                {
                    // The row handle is looked up again on each poll, because the row may move
                    // when the data reloads.
                    int h = Enumerable.Range(0, grid.DataRowCount).First(i => ((EntrustEntity)grid.GetRow(i)).EntrustNo == 4);
                    return ((EntrustEntity)grid.GetRow(h)).EntrustStatus == '9'
                        && Convert.ToString(surface.Rows[h].Cells["EntrustStatus"].FormattedValue).Contains("已撤");
                }));
            }
        }

        /// <summary>
        /// Three extra copies of order 1 each differ in one field, and the filter must reject each
        /// for its own reason. Order 11 must be rejected because it belongs to strategy 1002.
        /// </summary>
        [Fact]
        public void CacheFilterWithTradeRightsChecksRightsStatusMenuSchemeAndMarket()
        {
            using (Screen screen = OpenWith(doc =>
            {
                AddOrder(doc, 901, "EntrustStatus", "0");
                AddOrder(doc, 902, "AssetId", "31");
                AddOrder(doc, 903, "TradeInterfaceType", "62");
            }))
            {
                screen.ClickStrategy("1001");
                EntrustStrategyPanel panel = screen.Entrusts;
                Assert.True(Filter(panel, 1));
                Assert.False(Filter(panel, 901));   // status '0' (not yet reportable) is hidden
                Assert.False(Filter(panel, 902));   // no right on asset 31
                Assert.False(Filter(panel, 903));   // trade interface not in the menu list
                Assert.False(Filter(panel, 11));    // strategy 1002
                panel.MenuIdList = "62";            // the panel adds its own menu number after a comma
                Assert.True(Filter(panel, 903));
                Assert.True(Filter(panel, 1));
                panel.MarketNo = 2;
                Assert.False(Filter(panel, 1));     // market 1
                Assert.True(Filter(panel, 4));      // market 2
            }
        }

        /// <summary>
        /// With OpenTradeCommonRights false on the operator row, the filter skips the asset-rights
        /// check but still hides orders of another operator.
        /// </summary>
        [Fact]
        public void CacheFilterWithoutTradeRightsChecksOperator()
        {
            using (Screen screen = OpenWith(doc =>
            {
                doc.Root.Element("Operator").SetAttributeValue("OpenTradeCommonRights", "false");
                AddOrder(doc, 902, "AssetId", "31");
                AddOrder(doc, 904, "OperatorNo", "2002");
            }))
            {
                screen.ClickStrategy("1001");
                EntrustStrategyPanel panel = screen.Entrusts;
                panel.MenuIdList = "61"; // without trade rights the panel does not add its own menu number
                Assert.True(Filter(panel, 902));    // rights are not asked
                Assert.False(Filter(panel, 904));   // another operator's order
            }
        }

        private static GridView Grid(Screen screen)
        {
            return Screen.Get<GridView>(screen.Entrusts, "gvEntrust");
        }

        /// <summary>
        /// Row handles 0 to DataRowCount - 1 give the rows in the grid's current order.
        /// </summary>
        private static List<object> Rows(GridView grid)
        {
            return Enumerable.Range(0, grid.DataRowCount).Select(grid.GetRow).ToList();
        }

        /// <summary>
        /// The distinct statuses as one string, sorted by char, so digits come before 'a'.
        /// </summary>
        private static string Statuses(GridView grid)
        {
            return new string(Rows(grid).Select(r => ((EntrustEntity)r).EntrustStatus).Distinct().OrderBy(c => c).ToArray());
        }

        /// <summary>
        /// Checks the Deals tab (index 1) and the parameter tab (index 2) for the clicked strategy.
        /// Spot and margin deal rows are both mapped to their order numbers, and group rows drop
        /// out as null. A null DataSource counts as empty until the tree is filled. The order
        /// numbers are sorted as strings, and every parameter row must name the strategy in its
        /// first cell.
        /// </summary>
        private static void AssertDealsAndParameters(Screen screen, string scheme, string[] entrustNos)
        {
            screen.Panel.SrategyTabControl.SelectedIndex = 1;
            OTreeList tree = Screen.Get<OTreeList>(screen.Deals, "tlsEntrust");
            Func<List<string>> deals = () => ((IEnumerable)tree.DataSource ?? new object[0]).Cast<object>()
                .Select(d => d is DealViewEntity ? ((DealViewEntity)d).EntrustNo : d is RzrqDealViewEntity ? ((RzrqDealViewEntity)d).EntrustNo : null)
                .Where(n => n != null).ToList();
            Assert.True(Screen.WaitFor(() => deals().Count == 9));
            Assert.Equal(entrustNos, deals().Distinct().OrderBy(n => n));

            screen.Panel.SrategyTabControl.SelectedIndex = 2;
            Screen.Pump(100);
            DataGridView param = Screen.Controls<DataGridView>(Screen.Get<PackageStrategyParamPanel>(screen.Panel, "strategyParamPanel1")).First();
            Assert.NotEmpty(param.Rows);
            Assert.All(param.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(scheme, Convert.ToString(r.Cells[0].Value)));
        }

        /// <summary>The colour the grid draws the status cell of a row in this status with.</summary>
        private static System.Drawing.Color StatusCellColour(GridView grid, DataGridView surface, char status)
        {
            // The grid row handle is used as the surface row index. The handler writes its colour
            // into the new style passed in, which is then read back.
            int row = Enumerable.Range(0, grid.DataRowCount).First(h => ((EntrustEntity)grid.GetRow(h)).EntrustStatus == status);
            int column = surface.Columns["EntrustStatus"].Index;
            var args = new DataGridViewCellFormattingEventArgs(column, row, status, typeof(string), new DataGridViewCellStyle());
            Screen.Invoke(surface, "OnCellFormatting", args);
            return args.CellStyle.ForeColor;
        }

        /// <summary>The spot overload (Screen.Invoke may pick the margin one).</summary>
        private static bool Filter(EntrustStrategyPanel panel, int entrustNo)
        {
            // Reads the order from the client cache and fails if it is missing. The explicit
            // parameter type selects the spot overload.
            ISpotEntrustCache record = GContext.Get<IClientCacheReader>().SpotEntrust.GetPK(entrustNo, false);
            Assert.False(record.IsNull());
            MethodInfo m = typeof(EntrustStrategyPanel).GetMethod("EntrustCacheFilter", BindingFlags.Instance | BindingFlags.NonPublic,
                null, new[] { typeof(ISpotEntrustCache) }, null);
            return (bool)m.Invoke(panel, new object[] { record });
        }

        /// <summary>Opens the screen over the sample data changed by edit.</summary>
        private static Screen OpenWith(Action<XDocument> edit)
        {
            // A server is started first, and then the stub services are started on the edited file
            // at a unique temporary path. newServer false keeps that server when the screen opens.
            Screen.StartServer();
            XDocument doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.xml"));
            edit(doc);
            string file = Path.Combine(Path.GetTempPath(), "smtest-" + Guid.NewGuid().ToString("N") + ".xml");
            doc.Save(file);
            StubServices.Start(file);
            return Screen.Open(newServer: false);
        }

        /// <summary>A copy of order 1 (strategy 1001) under a new number with one field changed.</summary>
        private static void AddOrder(XDocument doc, int entrustNo, string field, string value)
        {
            // First throws if the sample has no order 1, so every copy carries the other fields of
            // that order.
            XElement copy = new XElement(doc.Root.Elements("SpotEntrust").First(e => (string)e.Attribute("EntrustSerialNo") == "1"));
            copy.SetAttributeValue("EntrustSerialNo", entrustNo);
            copy.SetAttributeValue(field, value);
            doc.Root.Add(copy);
        }
    }
}
