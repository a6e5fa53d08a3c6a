/*
 * Drives the monitor screen's Deals tab over stub-server data and checks what its tree holds.
 * Screen opens the window, clicks strategies and pumps messages. The tree's DataSource is read as
 * one flat list, in which group rows and deal rows are told apart by type and linked by ParentKey.
 * Private members such as DealFilter are reached by reflection on a screen opened for each case,
 * while GroupEvent and SetValue are called directly. Tests that need other data write a changed
 * copy of sample-data.xml, start the stub services on it, and then open the screen with newServer:
 * false so that server is kept.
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
using O.BizControl.Spot;
using O.Menu.Trade.StrategyMonitor;
using Stubs.Cache;
using Xunit;

namespace StrategyMonitor.Tests
{
    /// <summary>The Deals tab (grouping, algo-order checkbox, query, paging) and the rules they rest on.</summary>
    public class DealTreePanelTests
    {
        /// <summary>
        /// Key under which the panel's saved choices are read back through DealTreeParamConfig once
        /// the screen has been closed.
        /// </summary>
        private const string SettingsKey = "Menu/Guest/StrategyMonitor.Trade.StrategyMonitor.DealTreePanel";

        /// <summary>
        /// Each tuple is a radio name, the prefix every group key must carry, and the expected
        /// group count. The three order-based modes fold 9 deals into 3 groups, and rbtNone gives
        /// one group per deal. The second half restarts the server with its settings and expects
        /// the last choice, rbtNone, to come back.
        /// </summary>
        [Fact]
        public void GroupsDealsFiveWaysAndKeepsTheChoice()
        {
            // Strategy 1001: 9 deals on 3 orders (one code, direction and fund per order).
            var modes = new[]
            {
                ("rbtEntrustBatchNo", "委托批号:", 3),
                ("rbtReportCodeAndEntrustDirect", "证券:", 3),
                ("rbtFundIdAndReportCodeAndEntrustDirect", "基金:", 3),
                ("rbtEntrustSerialNo", "委托流水号:", 3),
                ("rbtNone", "成交流水号:", 9),
            };
            using (Screen screen = OpenDeals())
            {
                foreach (var mode in modes)
                {
                    Screen.Get<RadioButton>(screen.Deals, mode.Item1).PerformClick();
                    List<DealGroupViewEntity> groups = Groups(screen.Deals);
                    Assert.Equal(mode.Item3, groups.Count);
                    Assert.All(groups, g => Assert.StartsWith(mode.Item2, g.Groupkey));
                    // Every deal hangs under one of the groups: counting the leaves under each
                    // group key and summing must give all 9.
                    Assert.Equal(9, groups.Sum(g => Leaves(screen.Deals).Count(d => d.ParentKey == g.PrimaryKey)));
                }
            }
            // keepSettings leaves the saved grouping in place, and OpenDeals(newServer: false)
            // then opens over this server rather than starting another.
            Screen.StartServer(keepSettings: true);
            using (Screen screen = OpenDeals(newServer: false))
            {
                Assert.True(Screen.Get<RadioButton>(screen.Deals, "rbtNone").Checked);
                Assert.Equal(9, Groups(screen.Deals).Count);
            }
        }

        /// <summary>
        /// Here the strategy is clicked before the Deals tab is selected, so the tree is first
        /// filled when the tab shows. It must still use the checked radio, rbtEntrustSerialNo,
        /// giving 3 groups.
        /// </summary>
        [Fact]
        public void FirstShowingAfterAStrategyClickIsGroupedAsTheCheckedRadio()
        {
            using (Screen screen = Screen.Open())
            {
                screen.ClickStrategy("1001");
                screen.Panel.SrategyTabControl.SelectedIndex = 1;
                Screen.Pump(100);
                Assert.True(Screen.Get<RadioButton>(screen.Deals, "rbtEntrustSerialNo").Checked);
                Assert.Equal(3, Groups(screen.Deals).Count);
                Assert.All(Groups(screen.Deals), g => Assert.StartsWith("委托流水号:", g.Groupkey));
            }
        }

        /// <summary>
        /// Strategy 1004 is a margin strategy, so its groups are RzrqDealGroupViewEntity rows. The
        /// radios must regroup these as they do spot deals: 3 groups by order, 9 with rbtNone, and
        /// 3 again by code and direction.
        /// </summary>
        [Fact]
        public void MarginTreeRegroupsOnARadioChange()
        {
            using (Screen screen = OpenDeals())
            {
                screen.ClickStrategy("1004");
                // Read anew on each call so that every assert sees the tree after the latest
                // click.
                Func<List<RzrqDealGroupViewEntity>> groups = () => Rows(screen.Deals).OfType<RzrqDealGroupViewEntity>().ToList();
                Assert.Equal(3, groups().Count);
                Screen.Get<RadioButton>(screen.Deals, "rbtNone").PerformClick();
                Assert.Equal(9, groups().Count);
                Screen.Get<RadioButton>(screen.Deals, "rbtReportCodeAndEntrustDirect").PerformClick();
                Assert.Equal(3, groups().Count);
                Assert.All(groups(), g => Assert.StartsWith("证券:", g.Groupkey));
            }
        }

        /// <summary>
        /// Three clicks leave the box in the same state as one click, which is the state that shows
        /// all 9 deals. After the screen is disposed, that state must read back as AllAlgo true.
        /// </summary>
        [Fact]
        public void AlgoCheckboxShowsAlgoDealsAndIsSaved()
        {
            using (Screen screen = OpenDeals())
            {
                // The monitor screen builds the panel with the box hidden; a caller that shows it:
                screen.Deals.IsShowChkAlgo = true;
                CheckBox chkAlgo = Screen.Get<CheckBox>(screen.Deals, "chkAlgo");
                chkAlgo.Visible = true;
                // CheckBox has no PerformClick, so its protected OnClick is raised through
                // Screen.Invoke.
                Screen.Invoke(chkAlgo, "OnClick", EventArgs.Empty);
                Assert.Equal(9, Leaves(screen.Deals).Count);
                Screen.Invoke(chkAlgo, "OnClick", EventArgs.Empty);
                Assert.Empty(Leaves(screen.Deals)); // every deal of a strategy carries its scheme code
                Screen.Invoke(chkAlgo, "OnClick", EventArgs.Empty);
                Assert.Equal(9, Leaves(screen.Deals).Count);
            }
            Assert.True(new DealTreeParamConfig().Read(SettingsKey).AllAlgo);
        }

        /// <summary>
        /// Each row is a code, a market number, a direction and the code of the only order whose
        /// three deals should remain: 600002 by code alone, 300006 by market 2, and 600001 by
        /// direction 1 in market 1.
        /// </summary>
        [Theory]
        [InlineData("600002", 0, "", "600002")]
        [InlineData("", 2, "", "300006")]
        [InlineData("", 1, "1", "600001")]
        public void QueryShowsOnlyMatchingDealsAndResetShowsAll(string code, int market, string direction, string shownCode)
        {
            using (Screen screen = OpenDeals())
            {
                // The right-click Query item opens a QueryDeal dialog. The callback fills it in
                // and answers Yes, so the query is applied when the dialog returns.
                Modal modal = Modal.Run(() => Screen.Get<ToolStripMenuItem>(screen.Deals, "btnRightQuery").PerformClick(), form =>
                {
                    QueryDeal query = (QueryDeal)form;
                    query.ReportCode = code;
                    query.MarketNo = market;
                    query.EntrustDirection = direction;
                    return Modal.Yes(form);
                });
                // Exactly one dialog must have come up.
                Assert.Single(modal.Seen);
                Assert.Equal(new[] { shownCode, shownCode, shownCode }, Leaves(screen.Deals).Select(d => d.StockCode));
                // Reset must drop the query and bring back all 9 deals.
                Screen.Get<ToolStripMenuItem>(screen.Deals, "btnReset").PerformClick();
                Assert.Equal(9, Leaves(screen.Deals).Count);
            }
        }

        /// <summary>
        /// With 1004 groups and 1000 groups to a page, the pager shows two pages: 1000 groups on
        /// page 1 and 4 on page 2. Each move goes through Page, which waits for the page label to
        /// change.
        /// </summary>
        [Fact]
        public void PagesPastAThousandGroups()
        {
            StartWithTwoPages();
            using (Screen screen = OpenDeals(newServer: false))
            {
                PageControl pager = Screen.Get<PageControl>(screen.Deals, "pageControl1");
                // Polled rather than read at once, until the pager is visible and reports two
                // pages.
                Assert.True(Screen.WaitFor(() => pager.Visible && pager.PageCount == "共2页"));
                Assert.Equal("第1页", pager.PageCurrent);
                Assert.Equal(1000, Groups(screen.Deals).Count);

                Page(pager, "_right", "第2页");
                Assert.Equal(4, Groups(screen.Deals).Count);
                Page(pager, "_right", "第2页"); // stops at the last page
                Page(pager, "_left", "第1页");
                // _tail jumps to the last page and _head to the first, whichever page is current.
                Page(pager, "_tail", "第2页");
                Page(pager, "_head", "第1页");
                Assert.Equal(1000, Groups(screen.Deals).Count);
            }
        }

        /// <summary>
        /// Clicking margin strategy 1004 must hide the pager, and clicking spot strategy 1001 again
        /// must bring it back with the same two pages.
        /// </summary>
        [Fact]
        public void PagerHidesWhileAMarginStrategyIsShown()
        {
            StartWithTwoPages();
            using (Screen screen = OpenDeals(newServer: false))
            {
                PageControl pager = Screen.Get<PageControl>(screen.Deals, "pageControl1");
                Assert.True(Screen.WaitFor(() => pager.Visible));
                screen.ClickStrategy("1004"); // margin: the spot tree and its pages are gone
                Assert.False(pager.Visible);
                screen.ClickStrategy("1001");
                Assert.True(Screen.WaitFor(() => pager.Visible && pager.PageCount == "共2页"));
            }
        }

        /// <summary>
        /// DealAvgPrice divides the summed fill balance by the summed filled amount of the orders
        /// behind the deals, counting each order once. Order 6 gives 56148 for 300 although three
        /// of its deals are listed, and order 7 gives 7096 for 700 although only one is, so (56148
        /// + 7096) / 1000 = 63.244.
        /// </summary>
        [Fact]
        public void SumRowAveragesEachOrdersFillsOnce()
        {
            Screen.StartServer();
            // Deals 1-3 are all of order 6 (300 for 56148.00), deal 4 is one of order 7's three
            // (700 for 7096.00 in all).
            DetailSumEntity sum = new DetailSumEntity
            {
                Detail = GContext.Get<IClientCacheReader>().SpotRealdeal.GetAll().Where(d => d.RealdealSerialNo <= 4).ToList()
            };
            Assert.Equal((56148 + 7096) / 1000.0, sum.DealAvgPrice, 6);
        }

        /// <summary>
        /// Each case turns IsFixOrder on, sets a menu list and runs DealFilter on one deal of the
        /// given trade interface type and direction. The list is split into whole tokens, so only
        /// an exact number matches.
        /// </summary>
        [Theory]
        [InlineData("162", 62, 2, false)]    // whole tokens: "162" does not name 62
        [InlineData("61,62", 62, 2, true)]
        [InlineData("61", 73, 2, false)]     // type 73 shows only when listed
        [InlineData("73", 73, 2, true)]
        [InlineData("73", 73, 12, false)]    // ... and never with direction 12
        [InlineData("62,167", 62, 2, false)] // 167 listed: nothing until an instruction list
        public void MenuListIsMatchedByWholeTokens(string menuIds, int tradeInterface, int direction, bool shown)
        {
            // IsFixOrder keeps the list as given (no 62 appended).
            Assert.Equal(shown, Shown(d => { d.IsFixOrder = true; d.MenuIdList = menuIds; }, Deal(tradeInterface: tradeInterface, direction: direction)));
        }

        /// <summary>
        /// A listedIns of 0 means a null instruction list. Filter_NotIns hides a deal with
        /// instruction 200. Filter_HasIns shows a deal only when its instruction is in the list, so
        /// a null list or a list holding 201 hides it.
        /// </summary>
        [Theory]
        [InlineData(InsFilter.Filter_NotIns, 0, 200, false)]
        [InlineData(InsFilter.Filter_HasIns, 0, 0, false)]
        [InlineData(InsFilter.Filter_HasIns, 201, 200, false)]
        [InlineData(InsFilter.Filter_HasIns, 200, 200, true)]
        public void InstructionFilter(InsFilter filter, int listedIns, int dealIns, bool shown)
        {
            Assert.Equal(shown, Shown(d =>
            {
                d.InsFilter = filter;
                d.InsIdList = listedIns == 0 ? null : new List<int> { listedIns };
            }, Deal(insId: dealIns)));
        }

        /// <summary>
        /// The deal is in market 1 with direction 2. The market list is comma-separated and the
        /// direction list is split on '|'; an empty list does not hide the deal.
        /// </summary>
        [Theory]
        [InlineData("2", "", false)]
        [InlineData("1,2", "", true)]
        [InlineData("", "1|2", true)]
        [InlineData("", "12", false)] // "12" is one direction token, not 1 and 2
        public void MarketListAndDirectionTokens(string marketNos, string directions, bool shown)
        {
            Assert.Equal(shown, Shown(d => { d.MarketNoList = marketNos; d.EntrustDirect = directions; }, Deal(market: 1, direction: 2)));
        }

        /// <summary>
        /// The default deal has order 6, batch 1006, fund 1, code 600002, direction 2 and deal
        /// serial 1. GroupEvent takes the mode's name and builds the key from the matching fields.
        /// </summary>
        [Theory]
        [InlineData(EntrustSumMode.EntrustSerialNo, "委托流水号:6")]
        [InlineData(EntrustSumMode.EntrustBatchNo, "委托批号:1006")]
        [InlineData(EntrustSumMode.ReportCodeAndEntrustDirect, "证券:600002 方向:2")]
        [InlineData(EntrustSumMode.FundIdAndReportCodeAndEntrustDirect, "基金:1 证券:600002 方向:2")]
        [InlineData(EntrustSumMode.Strategy, "成交流水号:1")] // any other mode: one group a deal
        public void GroupKeys(EntrustSumMode mode, string key)
        {
            // The panel is created on its own here, outside any screen, after a server is started.
            Screen.StartServer();
            using (DealTreePanel panel = new DealTreePanel())
            {
                Assert.Equal(key, panel.GroupEvent(mode.ToString(), Deal()));
            }
        }

        [Fact]
        public void GroupRowSumsItsDealsAndMarksWhatDiffers()
        {
            Screen.StartServer();
            // Two deals with different codes: 100 at 10 and 300 at 10.4 sum to 400 for 1000 + 3120
            // = 4120, so the price is 4120 / 400 = 10.3. The differing codes show as '-', while
            // the shared fund 1 keeps its name.
            DealGroupViewEntity mixed = Group(Deal(serial: 1, code: "600002", amount: 100, price: 10),
                Deal(serial: 2, code: "600001", amount: 300, price: 10.4));
            Assert.Equal("共2笔成交", mixed.DealNo);
            Assert.Equal(400, mixed.DealNum);
            Assert.Equal(4120, mixed.DealBalance, 6);
            Assert.Equal(10.3, mixed.DealPrice, 6);
            Assert.Equal("-", mixed.StockCode);
            Assert.Equal("示例产品一号", mixed.FundName);

            // A single deal keeps its code. Fund 9, unlike fund 1, gives no product name and shows
            // the fallback text.
            DealGroupViewEntity unknownFund = Group(Deal(fund: 9));
            Assert.Equal("600002", unknownFund.StockCode);
            Assert.Equal("多个", unknownFund.FundName);
        }

        /// <summary>
        /// Opens the screen, selects the Deals tab (index 1) and lets it show before clicking
        /// strategy 1001, so the click reaches a panel already on screen. newServer false keeps a
        /// server the test has already started.
        /// </summary>
        private static Screen OpenDeals(bool newServer = true)
        {
            Screen screen = Screen.Open(newServer);
            screen.Panel.SrategyTabControl.SelectedIndex = 1;
            Screen.Pump(100);
            screen.ClickStrategy("1001");
            return screen;
        }

        /// <summary>
        /// Group rows and deal rows share one flat DataSource; rows of any other type are dropped.
        /// </summary>
        private static List<IDealViewEntity> Rows(DealTreePanel deals)
        {
            return ((IEnumerable)Screen.Get<OTreeList>(deals, "tlsEntrust").DataSource).OfType<IDealViewEntity>().ToList();
        }

        private static List<DealGroupViewEntity> Groups(DealTreePanel deals)
        {
            return Rows(deals).OfType<DealGroupViewEntity>().ToList();
        }

        private static List<DealViewEntity> Leaves(DealTreePanel deals)
        {
            return Rows(deals).OfType<DealViewEntity>().ToList();
        }

        /// <summary>
        /// Clicks one pager part by name and waits for the page label to read expected. A LinkLabel
        /// has no click method, so OnLinkClicked is raised with its first link; any other part is
        /// taken to be a Button. The assert message names the part and the page reached.
        /// </summary>
        private static void Page(PageControl pager, string part, string expected)
        {
            Control control = Screen.Get<Control>(pager, part);
            LinkLabel link = control as LinkLabel;
            if (link != null)
            {
                Screen.Invoke(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
            }
            else
            {
                ((Button)control).PerformClick();
            }
            Assert.True(Screen.WaitFor(() => pager.PageCurrent == expected), part + ": " + pager.PageCurrent);
        }

        /// <summary>DealFilter of the screen's deals panel, set up as given, for one deal.</summary>
        private static bool Shown(Action<DealTreePanel> setUp, ISpotRealdealCache deal)
        {
            using (Screen screen = Screen.Open())
            {
                setUp(screen.Deals);
                // The parameter types pick the ISpotRealdealCache overload of the private method.
                // The screen is disposed after each call, so every case opens one of its own.
                return (bool)typeof(DealTreePanel).GetMethod("DealFilter", BindingFlags.Instance | BindingFlags.NonPublic,
                    null, new[] { typeof(ISpotRealdealCache) }, null).Invoke(screen.Deals, new object[] { deal });
            }
        }

        /// <summary>
        /// A deal of order 6, batch 1006 and strategy 1001. DealBalance is price times amount,
        /// which is 10 × 100 = 1000 by default.
        /// </summary>
        private static SpotRealdealCache Deal(int serial = 1, int tradeInterface = 62, int market = 1, string code = "600002",
            int direction = 2, int insId = 200, int fund = 1, double amount = 100, double price = 10)
        {
            return new SpotRealdealCache
            {
                RealdealSerialNo = serial, EntrustSerialNo = 6, BatchSerialNo = 1006, InsId = insId, SchemeCode = "1001",
                OperatorNo = 1001, TradeInterfaceType = tradeInterface, FundId = fund, AssetId = 11, CombiId = 111,
                MarketNo = market, ReportCode = code, EntrustDirection = direction, DealPrice = price, DealAmount = amount,
                DealBalance = price * amount, DealTime = 93000, TotalFee = 1,
            };
        }

        private static DealGroupViewEntity Group(params ISpotRealdealCache[] deals)
        {
            // The key is arbitrary. SetValue fills the sums and shared fields from Detail, so it
            // must follow the Detail assignment.
            DealGroupViewEntity group = new DealGroupViewEntity { Groupkey = "g", Detail = deals.ToList() };
            group.SetValue();
            return group;
        }

        /// <summary>1001 more deals of strategy 1001, each on an order of its own: 1004 groups.</summary>
        private static void StartWithTwoPages()
        {
            Stubs.Server.StubServices.Start(DataFile(doc =>
            {
                // Each copy of the first sample deal gets a new deal serial (1000 to 2000) and an
                // order serial of its own (10000 to 11000), so each one adds a group under order
                // grouping: 1001 new groups plus the 3 existing make 1004.
                XElement deal = doc.Root.Elements("SpotRealdeal").First();
                for (int i = 0; i < 1001; i++)
                {
                    XElement copy = new XElement(deal);
                    copy.SetAttributeValue("RealdealSerialNo", 1000 + i);
                    copy.SetAttributeValue("EntrustSerialNo", 10000 + i);
                    doc.Root.Add(copy);
                }
            }));
        }

        /// <summary>A data file changed from the sample, with a settings folder of its own.</summary>
        private static string DataFile(Action<XDocument> change)
        {
            // A new folder for each call keeps runs apart. The settings variable is set for the
            // whole process, so it stays in force after this call returns.
            string dir = Path.Combine(Path.GetTempPath(), "smtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("STRATEGYMONITOR_SETTINGS", Path.Combine(dir, "settings"));
            XDocument doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.xml"));
            change(doc);
            string path = Path.Combine(dir, "data.xml");
            doc.Save(path);
            return path;
        }
    }
}
