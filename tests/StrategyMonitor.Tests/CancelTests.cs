using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using AMF.Cache.EquityCache;
using AMF.GlobalContext;
using AMF.Service.EQ;
using DevExpress.XtraGrid.Views.Grid;
using O.Menu.Trade.StrategyMonitor;
using Stubs.Server;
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
                // Clicking strategy 1001 fills the entrust grid without blocking, hence the wait
                // for rows.
                screen.ClickStrategy("1001");
                var grid = Screen.Get<GridView>(screen.Entrusts, "gvEntrust");
                Assert.True(Screen.WaitFor(() => grid.DataRowCount > 0));
                // Picks the first row with status '4'; First throws if the strategy shows none.
                int handle = Enumerable.Range(0, grid.DataRowCount).First(h => ((EntrustEntity)grid.GetRow(h)).EntrustStatus == '4');
                int no = ((EntrustEntity)grid.GetRow(handle)).EntrustNo;
                grid.FocusedRowHandle = handle;
                Modal modal = Modal.Run(() => Screen.Get<Button>(screen.Entrusts, "btnCancel").PerformClick(), Modal.Yes);
                Assert.NotEmpty(modal.Texts);
                System.Console.WriteLine(modal.AllText);
                ((AMF.Cache.ICacheInfo)GContext.Get<IClientCacheReader>().SpotEntrust).RefreshFromServer();
                // The cache is refreshed from the server on the line above, so GetPK returns the
                // server's status, '9' once the order is cancelled.
                Assert.Equal('9', GContext.Get<IClientCacheReader>().SpotEntrust.GetPK(no, false).EntrustStatus);
            }
        }

        [Fact]
        public void CancelByMenuDeleteKeyAndDoubleClick()
        {
            using (Screen s = Open("1001"))
            {
                // Three entry points on three orders: the context menu item on 3, the Delete key
                // on 4 and a double-click on 6; each waits for its order to reach '8' or '9' after
                // two forms.
                Select(s, 3);
                Run(() => Screen.Get<ToolStripMenuItem>(s.Entrusts, "撤单ToolStripMenuItem").PerformClick(), Done("SpotEntrust", 3), 2);
                Select(s, 4);
                // 0x100 is WM_KEYDOWN; passing it through PreProcessMessage takes the path a real
                // Delete key press would take.
                Message key = Message.Create(Surface(s).Handle, 0x100, (IntPtr)(int)Keys.Delete, IntPtr.Zero);
                Run(() => Surface(s).PreProcessMessage(ref key), Done("SpotEntrust", 4), 2);
                // With DoubleCancelOrder off a double-click opens no dialog at all, so the empty
                // text list shows nothing was asked or sent.
                s.Entrusts.DoubleCancelOrder = false;
                Assert.Empty(Modal.Run(() => DoubleClick(s, 6), Modal.Yes).Texts);
                s.Entrusts.DoubleCancelOrder = true;
                // Turned back on, the same double-click confirms order 6 by its number.
                Assert.Contains("委托编号：6", Run(() => DoubleClick(s, 6), Done("SpotEntrust", 6), 2).AllText);
            }
        }

        [Fact]
        public void CancelMarginOrderConfirmsOnWorkerAndShowsResult()
        {
            using (Screen s = Open("1004"))
            {
                Select(s, 34);
                Modal m = Run(() => Click(s, "btnCancel"), Done("RzrqEntrust", 34), 2);
                // Line breaks are normalized to \n so the expected block matches whatever
                // Environment.NewLine is.
                string confirm = m.Texts[0].Replace(Environment.NewLine, "\n");
                Assert.Contains("委托序号:34\n证券代码:000004\n证券名称:示例地产\n买卖方向:融券卖出\n委托价格:8.71元\n委托数量:700股", confirm);
                // A zero error in a margin answer is shown as 撤单申请成功.
                Assert.Contains("撤单申请成功", m.Texts[1]);
            }
        }

        [Fact]
        public void CancelAllCancelsEveryCancellableShownOrder()
        {
            using (Screen s = Open("1001"))
            {
                // Cancel-all is confirmed once and its result reports a count of 3; Done waits on
                // order 6.
                Modal m = Run(() => Click(s, "btnCancelAll"), Done("SpotEntrust", 6), 2);
                Assert.Contains("委托撤单", m.Texts[0]);
                Assert.Contains("撤单结果信息", m.Texts[1]);
                Assert.Contains("数量: 3", m.Texts[1]);
                // Concatenated status characters: 3 and 4 end '9' and 6 ends '8', while 1, 2, 10,
                // 13 and 14 keep their statuses.
                Assert.Equal("998", Spot(3) + Spot(4) + Spot(6)); // 6 was partly filled
                Assert.Equal("12a", Spot(1) + Spot(2) + Spot(10));
                Assert.Equal("34", Spot(13) + Spot(14));
            }
        }

        [Fact]
        public void PartlyFilledOrderEndsPartlyCancelledWithTheRestAsCancelAmount()
        {
            using (Screen s = Open("1004"))
            {
                Select(s, 36); // 900 ordered, 400 filled
                Run(() => Click(s, "btnCancel"), Done("RzrqEntrust", 36), 2);
                Assert.Equal("8", Field("RzrqEntrust", 36));
                // CancelAmount is the unfilled rest: 900 ordered minus 400 filled gives 500.
                Assert.Equal("500", Field("RzrqEntrust", 36, "CancelAmount"));
            }
        }

        /// <summary>
        /// Each row gives the scheme, the table, the direction typed into the condition dialog, the
        /// order the condition must hit, and orders that must stay unchanged.
        /// </summary>
        [Theory]
        [InlineData("1001", "SpotEntrust", 2, 4, new[] { 6, 10, 26 })]
        [InlineData("1004", "RzrqEntrust", 0, 34, new[] { 36, 40 })]
        public void ConditionCancelCancelsOnlyMatchingOrders(string scheme, string table, int direct, int hit, int[] kept)
        {
            using (Screen s = Open(scheme))
            {
                var before = kept.Select(no => Field(table, no)).ToList();
                // Three forms: the condition dialog, filled through dynamic with stock 000004 and
                // the direction, then the confirm and the result.
                Run(() => Click(s, "btnCondition"), Done(table, hit), 3, f =>
                {
                    if (f.GetType().Name == "ConditionCancelOrder") { ((dynamic)f).StockCode = "000004"; ((dynamic)f).EntrustDirect = direct; }
                    return Modal.Yes(f);
                });
                Assert.Equal(before, kept.Select(no => Field(table, no)).ToList());
            }
        }

        [Fact]
        public void DontAskAgainIsSavedAndSkipsConfirmAfterReopening()
        {
            using (Screen s = Open("1001"))
            {
                // Two orders are picked; clearing NeedConfrim in the confirm dialog is what stores
                // the setting.
                Select(s, 3, 4);
                Run(() => Click(s, "btnCancel"), Done("SpotEntrust", 4), 2, f =>
                {
                    if (f.GetType().Name.StartsWith("ConfirmDialog")) ((dynamic)f).NeedConfrim = false;
                    return Modal.Yes(f);
                });
            }
            // Reading the stored config after the screen is disposed shows BeforeCancelOrder was
            // saved as false.
            Assert.False(new O.BizControl.Spot.ComSpotParamConfig().Read("StrategyMonitorView").BeforeCancelOrder);
            // After a restart with keepSettings: true, the reopened screen asks no confirm: only
            // one form, the result, comes up.
            Screen.StartServer(keepSettings: true);
            using (Screen s = Screen.Open(false))
            {
                s.ClickStrategy("1001");
                Select(s, 6);
                Modal m = Run(() => Click(s, "btnCancel"), Done("SpotEntrust", 6), 1);
                // No 委托编号 line means the confirm was skipped.
                Assert.DoesNotContain("委托编号", m.AllText);
                Assert.Contains("撤单结果信息", m.AllText);
            }
        }

        /// <summary>
        /// Status decides cancellability from the cached entity alone; the rows cover orders that
        /// can and cannot be cancelled in each of the three tables.
        /// </summary>
        [Theory]
        [InlineData("SpotEntrust", 4, true)]
        [InlineData("SpotEntrust", 2, false)]
        [InlineData("SpotEntrust", 999, false)]
        [InlineData("RzrqEntrust", 36, true)]
        [InlineData("RzrqEntrust", 40, false)]
        [InlineData("BulkEntrust", 42, true)]
        [InlineData("BulkEntrust", 43, false)]
        public void StatusTellsCancellableOrders(string table, int no, bool expected)
        {
            Screen.StartServer();
            // Status is called with no owner form.
            var com = new CancelEntrustCom(null);
            IClientCacheReader c = GContext.Get<IClientCacheReader>();
            Assert.Equal(expected, table == "SpotEntrust" ? com.Status(c.SpotEntrust.GetPK(no, false))
                : table == "RzrqEntrust" ? com.Status(c.RzrqEntrust.GetPK(no, false)) : com.Status(c.BulkEntrust.GetPK(no, false)));
        }

        [Fact]
        public void TipsWhenNothingCanBeCancelled()
        {
            using (Screen s = Open("1001"))
            {
                // Select with no numbers only clears the selection, which gives the no-selection
                // tip.
                Select(s);
                Assert.Contains("请选择委托！", Modal.Run(() => Click(s, "btnCancel"), Modal.Yes).AllText);
                Select(s, 7);
                Assert.Contains("该委托不支持撤单！", Modal.Run(() => Click(s, "btnCancel"), Modal.Yes).AllText);
                // Showing finished orders leaves nothing to cancel, both for cancel-all and for
                // the condition cancel with stock 000005.
                Screen.Get<RadioButton>(s.Entrusts, "rbtFinish").Checked = true;
                Assert.Contains("没有可撤销的委托！", Modal.Run(() => Click(s, "btnCancelAll"), Modal.Yes).AllText);
                Assert.Contains("没有满足条件的可撤销委托！", Modal.Run(() => Click(s, "btnCondition"), f =>
                {
                    if (f.GetType().Name == "ConditionCancelOrder") ((dynamic)f).StockCode = "000005";
                    return Modal.Yes(f);
                }).AllText);
            }
        }

        [Fact]
        public void MarginResultListsEachAnswerAndIsSkippedWhenAllSucceedWithoutTips()
        {
            using (Screen s = Open("1004"))
            {
                // The answer is built by hand to reach each branch: -1 shows 撤单异常 with its info, 7
                // shows 撤单失败, 0 shows 撤单申请成功.
                var output = new LSOUTPUT_融资融券公共_融资融券按委托序号撤单();
                foreach (var (no, err, info) in new[] { (33, -1, "E1"), (34, 7, "E2"), (36, 0, "") })
                {
                    output.QypubOsecupubcanentreturn.Add(new qypub_osecupubcanentreturn { EntrustSerialNo = no, ErrorNo = err, ErrorInfo = info });
                }
                string text = Modal.Run(() => s.Entrusts.CancelResult(output), Modal.Yes).AllText;
                Assert.Contains("撤单异常：E1", text);
                Assert.Contains("撤单失败：E2", text);
                Assert.Contains("撤单申请成功", text);
                // Removing the first two rows leaves only the success row; with
                // SuccessCanceOrderNeedTips off, no dialog is shown.
                output.QypubOsecupubcanentreturn.RemoveRange(0, 2);
                s.Entrusts.SuccessCanceOrderNeedTips = false;
                Assert.Empty(Modal.Run(() => s.Entrusts.CancelResult(output), Modal.Yes).Texts);
            }
        }

        [Fact]
        public void AmendOfStrategyOrdersTipsAndOpensNoDialog()
        {
            using (Screen s = Open("1001"))
            {
                // Orders 7 and 4 belong to strategy 1001, so each amend click only tips and opens
                // no amend dialog.
                int raised = 0;
                s.Entrusts.OneChangedClick += () => raised++;
                foreach (int no in new[] { 7, 4 })
                {
                    Select(s, no);
                    Modal m = Modal.Run(() => Click(s, "btnChange"), Modal.Yes);
                    Assert.Single(m.Texts);
                    Assert.Contains("所选委托不支持改单！", m.AllText);
                }
                Assert.Contains("所选委托不支持改单！", Modal.Run(() => Click(s, "btnChangeOne"), Modal.Yes).AllText);
                // OneChangedClick still fires once, for btnChangeOne, while order 4 keeps price
                // 8.71 and amount 400.
                Assert.Equal(1, raised);
                Assert.Equal("8.71|400", PriceAmount(4));
            }
        }

        // Amending: the screen hides the amend buttons and refuses strategy orders (SchemeNo set):
        // run on orders without a scheme (1003's made so), shown by the panel's all-orders entry.
        [Fact]
        public void AmendDialogChangesPriceAndAmount()
        {
            using (Screen s = OpenManual())
            {
                // The dialog's first grid row is edited to 1690.5 and 300 before it is answered
                // Yes.
                Select(s, 24);
                Run(() => Click(s, "btnChange"), () => Spot(24, "EntrustAmount") == "300", 2, f =>
                {
                    if (f.GetType().Name == "EntrustChangeDialog")
                    {
                        var row = Screen.Controls<DataGridView>(f).First().Rows[0];
                        row.Cells["EntrustPrice"].Value = "1690.5";
                        row.Cells["EntrustAmount"].Value = "300";
                    }
                    return Modal.Yes(f);
                });
                Assert.Equal("1690.5|300", PriceAmount(24));
            }
        }

        [Fact]
        public void QuoteAmendPricesBuysAtAskAndSellsAtBid()
        {
            using (Screen s = OpenManual())
            {
                Select(s, 23, 24);
                // One click amends both orders; the wait is on 24's price reaching 1680.49, and
                // 23's price and amount are checked afterwards.
                Run(() => Click(s, "btnQuoteChange"), () => Spot(24, "EntrustPrice") == "1680.49", 2);
                Assert.Equal("10.26|500", PriceAmount(23));
                Assert.Equal("1680.49", Spot(24, "EntrustPrice"));
            }
        }

        [Fact]
        public void OneClickAmendRaisesEventAndMovesPrices()
        {
            using (Screen s = OpenManual())
            {
                int raised = 0;
                s.Entrusts.OneChangedClick += () => raised++;
                Select(s, 23, 24);
                // Waits for 24's price to leave 1697.31; the asserts then require 23 to rise above
                // 10.15 and 24 to fall below 1697.31.
                Run(() => Click(s, "btnChangeOne"), () => Spot(24, "EntrustPrice") != "1697.31", 2);
                Assert.Equal(1, raised);
                Assert.True(double.Parse(Spot(23, "EntrustPrice")) > 10.15);
                Assert.True(double.Parse(Spot(24, "EntrustPrice")) < 1697.31);
            }
        }

        private static Screen Open(string scheme)
        {
            Screen s = Screen.Open();
            s.ClickStrategy(scheme);
            // The grid must have rows before any test selects them.
            Assert.True(Screen.WaitFor(() => Grid(s).DataRowCount > 0));
            return s;
        }

        private static Screen OpenManual()
        {
            string dir = Path.Combine(Path.GetTempPath(), "smtest-" + Guid.NewGuid().ToString("N")), data = Path.Combine(dir, "data.xml");
            Directory.CreateDirectory(dir);
            XDocument doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.xml"));
            // Clearing SchemeCode on the 1003 orders lets the amend paths accept them.
            doc.Root.Elements("SpotEntrust").Where(e => (string)e.Attribute("SchemeCode") == "1003").ToList().ForEach(e => e.SetAttributeValue("SchemeCode", ""));
            doc.Save(data);
            // Settings go to this run's temp folder, so saved screen settings do not carry over
            // between tests.
            Environment.SetEnvironmentVariable("STRATEGYMONITOR_SETTINGS", Path.Combine(dir, "settings"));
            StubServices.Start(data);
            Screen s = Screen.Open(false);
            // Loads all orders rather than one strategy's, since the orders without a scheme
            // belong to none.
            s.Entrusts.AsynInitAllEntrust();
            Assert.True(Screen.WaitFor(() => Grid(s).DataRowCount > 0));
            return s;
        }

        // Runs the action; asserts the condition holds, after that many forms were answered.
        private static Modal Run(Action action, Func<bool> until, int forms, Func<Form, DialogResult> answer = null)
        {
            // Forms are counted in the answer wrapper; the wait ends only when the condition holds
            // and at least that many forms were answered, or after 8 s.
            int answered = 0;
            return Modal.Run(() => { action(); Assert.True(Screen.WaitFor(() => until() && answered >= forms, 8000)); },
                f => { answered++; return (answer ?? Modal.Yes)(f); });
        }

        private static GridView Grid(Screen s) => Screen.Get<GridView>(s.Entrusts, "gvEntrust");

        /// <summary>
        /// The first DataGridView inside gcEntrust is the surface that the selection, key and
        /// double-click helpers work on.
        /// </summary>
        private static DataGridView Surface(Screen s) => Screen.Controls<DataGridView>(Screen.Get<Control>(s.Entrusts, "gcEntrust")).First();

        /// <summary>
        /// Maps a serial number to its grid row handle through dynamic; First throws when the order
        /// is not shown.
        /// </summary>
        private static int Handle(Screen s, int no) =>
            Enumerable.Range(0, Grid(s).DataRowCount).First(h => (int)((dynamic)Grid(s).GetRow(h)).EntrustNo == no);

        private static void Select(Screen s, params int[] nos)
        {
            Surface(s).ClearSelection();
            foreach (int no in nos)
            {
                // The grid's row handle indexes the surface's rows, so both must list the orders
                // in the same order.
                Surface(s).Rows[Handle(s, no)].Selected = true;
            }
        }

        /// <summary>
        /// Raises the control's OnClick by name rather than through PerformClick.
        /// </summary>
        private static void Click(Screen s, string button) => Screen.Invoke(Screen.Get<Control>(s.Entrusts, button), "OnClick", EventArgs.Empty);

        private static void DoubleClick(Screen s, int no)
        {
            Select(s, no);
            var cell = Surface(s).GetCellDisplayRectangle(0, Handle(s, no), false);
            // The cursor is put on the centre of the row's first cell before OnDoubleClick is
            // raised, so the double-click lands on this row.
            Cursor.Position = Surface(s).PointToScreen(new System.Drawing.Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2));
            Screen.Invoke(Surface(s), "OnDoubleClick", EventArgs.Empty);
        }

        /// <summary>
        /// Either '9' or '8' counts as done, since a partly filled order ends '8'.
        /// </summary>
        private static Func<bool> Done(string table, int no) => () => Field(table, no) == "9" || Field(table, no) == "8";

        private static string Spot(int no, string field = "EntrustStatus") => Field("SpotEntrust", no, field);

        private static string PriceAmount(int no) => Spot(no, "EntrustPrice") + "|" + Spot(no, "EntrustAmount");

        /// <summary>
        /// Serial numbers are compared as strings; First throws if the table has no such row.
        /// </summary>
        private static string Field(string table, int no, string field = "EntrustStatus") =>
            TradingServer.Current.GetRows(table).First(r => r["EntrustSerialNo"] == no.ToString())[field];
    }
}
