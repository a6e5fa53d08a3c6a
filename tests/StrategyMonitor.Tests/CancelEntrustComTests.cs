using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using O.EquityCommon;
using O.Menu.Trade.StrategyMonitor;
using Stubs.Server;
using Xunit;

namespace StrategyMonitor.Tests
{
    /// <summary>CancelEntrustCom's public calls, as another screen calls them with its form.</summary>
    public class CancelEntrustComTests
    {
        /// <summary>
        /// Shared list argument of the Menu and Condition entries below.
        /// </summary>
        private static readonly List<int> Spot = new List<int> { 61 };

        // Each entry selects orders its own way and sends them by its own route.
        private static readonly Dictionary<string, Action<CancelEntrustCom>> Calls = new Dictionary<string, Action<CancelEntrustCom>>
        {
            { "InsNo SH/SZ", c => c.InsNoCancelEntrust(new List<int> { 200 }, false, "", true) },
            { "InsNo basket", c => c.InsNoCancelEntrust(new List<int> { 300 }, true, false) },
            { "InsNo margin", c => c.InsRzrqNoCancelEntrust(new List<int> { 203 }) },
            { "Menu advice", c => c.MenuNoCancelEntrust(1001, Spot, new List<int> { 201 }, true, false, "", true) },
            { "Condition spot", c => c.ConditionCancelEntrust(Spot, 1001, "601003", 1, "1001") },
            { "Condition bulk", c => c.ConditionCancelEntrust(Spot, 1001, "", 1, insId: 300) },
            { "Condition margin", c => c.ConditionRzrqCancelEntrust(Spot, 1001, "", 52, "1004") },
            { "EntrustNo basket advice", c => c.EntrustNoCancelEntrust(true, new List<int> { 4, 6, 7 }, Advice: true, isBasket: true) },
            { "EntrustNo bulk", c => c.EntrustNoCancelEntrust(true, new List<int> { 41, 42, 43 }, false, true) },
            { "EntrustNo bulk, no flags", c => c.EntrustNoCancelEntrust(true, new List<int> { 41, 42, 43 }, false, false) },
            { "EntrustNo margin", c => c.EntrustNoRzrqCancelEntrust(true, new List<int> { 33, 34, 37 }) },
        };

        /// <summary>
        /// Each row names a Calls entry, the table its orders sit in, the serial numbers that must
        /// end cancelled and those that must keep their status; for example "InsNo margin" must
        /// move 33, 34 and 36 to '8' or '9' in RzrqEntrust while 31 and 37 stay as they were.
        /// </summary>
        [Theory]
        [InlineData("InsNo SH/SZ", "SpotEntrust", new[] { 3, 4, 6 }, new[] { 1, 2, 7, 10, 14 })]
        [InlineData("InsNo basket", "BulkEntrust", new[] { 41, 42 }, new[] { 43 })]
        [InlineData("InsNo margin", "RzrqEntrust", new[] { 33, 34, 36 }, new[] { 31, 37 })]
        [InlineData("Menu advice", "SpotEntrust", new[] { 13, 14, 16 }, new[] { 3, 11, 17 })]
        [InlineData("Condition spot", "SpotEntrust", new[] { 3 }, new[] { 13, 23 })]
        [InlineData("Condition bulk", "BulkEntrust", new[] { 41, 42 }, new[] { 43 })]
        [InlineData("Condition margin", "RzrqEntrust", new[] { 34 }, new[] { 33 })]
        [InlineData("EntrustNo basket advice", "SpotEntrust", new[] { 4, 6 }, new[] { 7, 3 })]
        [InlineData("EntrustNo bulk", "BulkEntrust", new[] { 41, 42 }, new[] { 43 })]
        [InlineData("EntrustNo bulk, no flags", "BulkEntrust", new[] { 41, 42 }, new[] { 43 })]
        [InlineData("EntrustNo margin", "RzrqEntrust", new[] { 33, 34 }, new[] { 37, 36 })]
        public void ConfirmedCancelReachesTheServer(string call, string table, int[] cancelled, int[] untouched)
        {
            // Restarting from the sample data gives each case the same starting statuses, since
            // earlier cases cancel orders on the shared server.
            Screen.StartServer();
            // Taken before the call, so each untouched order is compared against its own prior
            // status.
            Dictionary<int, char> before = Statuses(table);
            // Modal.Yes answers both dialogs, the confirm and the result.
            Modal modal = Run(Calls[call], Modal.Yes);
            Assert.Equal(2, modal.Seen.Count); // confirm, then the result
            Assert.StartsWith("撤单结果信息", modal.Texts[1]);
            // A refused order puts 未成功 in the result, as the test of an order cancelled meanwhile
            // shows; no order may be refused here.
            Assert.DoesNotContain("未成功", modal.Texts[1]);
            Assert.All(cancelled, no => Assert.Contains(Statuses(table)[no], "89")); // '8' where part was filled
            Assert.All(untouched, no => Assert.Equal(before[no], Statuses(table)[no]));
        }

        [Fact]
        public void DeclinedConfirmSendsNothing()
        {
            Screen.StartServer();
            Dictionary<int, char> before = Statuses("SpotEntrust");
            // Answering the confirm with Cancel must stop the send: sent: false makes Run assert
            // that CancelEntrustOrder does not fire within 300 ms.
            Modal modal = Run(Calls["InsNo SH/SZ"], form => DialogResult.Cancel, sent: false);
            Assert.Single(modal.Seen);
            // Comparing the whole dictionaries checks every spot order, not only the one that was
            // picked.
            Assert.Equal(before, Statuses("SpotEntrust"));
        }

        [Fact]
        public void OrderCancelledMeanwhileComesBackRefusedInTheResult()
        {
            Screen.StartServer();
            // After this server-side cancel, OrderDesk still finds order 4, but server.Cancel
            // returns a reason, so the answer carries Refused (1002) with that reason.
            TradingServer.Current.Cancel("SpotEntrust", 4); // the client's cache still has it open
            Modal modal = Run(c => c.EntrustNoCancelEntrust(true, new List<int> { 4 }, false, false, "", true), Modal.Yes);
            // The refusal shows in the last dialog, the result, together with the server's reason
            // text.
            Assert.Contains("委托撤单未成功", modal.Texts.Last());
            Assert.Contains("不允许撤单", modal.Texts.Last());
        }

        /// <summary>
        /// The same order 7 gives a different tip depending only on whether the call is made as a
        /// cancel-all.
        /// </summary>
        [Theory]
        [InlineData(true, "没有可撤销的委托！")]
        [InlineData(false, "该委托不支持撤单！")]
        public void NothingCancellableShowsATip(bool isAllCancelOrders, string tip)
        {
            Screen.StartServer();
            // Nothing is sent, so Run waits only 300 ms for the after event and asserts that it
            // stays unraised.
            Modal modal = Run(c => c.EntrustNoCancelEntrust(isAllCancelOrders, new List<int> { 7 }, false, false, "", true), Modal.Yes, sent: false);
            Assert.Contains(tip, modal.AllText);
        }

        [Fact]
        public void NoOrderMatchingTheConditionShowsItsTip()
        {
            Screen.StartServer();
            // Stock code 999999 matches no order, so only the no-match tip comes up and nothing is
            // sent.
            Modal modal = Run(c => c.ConditionCancelEntrust(Spot, 1001, "999999", 0, ""), Modal.Yes, sent: false);
            Assert.Contains("没有满足条件的可撤销委托！", modal.AllText);
        }

        /// <summary>
        /// With result tips off, the SH/SZ basket call shows no result; the Hong Kong one (market
        /// 35, chosen from the order's market) always does.
        /// </summary>
        [Theory]
        [InlineData(50, true)]
        [InlineData(4, false)]
        public void BasketCancelGoesToTheHongKongCallByMarket(int order, bool resultShown)
        {
            // The data is the sample data plus a market-35 stock, a copy of the first
            // SpotCommBusiness rule moved to market 35, and a copy of spot order 4 renumbered 50
            // on market 35 with direction 1; order 4 itself stays on its own market.
            StubServices.Start(DataFile(doc =>
            {
                doc.Root.Add(new XElement("Stock", new XAttribute("MarketNo", 35), new XAttribute("ReportCode", "00700"),
                    new XAttribute("StockName", "示例港股"), new XAttribute("StockType", 1), new XAttribute("BoardType", 1)));
                XElement rule = new XElement(doc.Root.Elements("SpotCommBusiness").First());
                rule.SetAttributeValue("MarketNo", 35);
                doc.Root.Add(rule);
                XElement hk = new XElement(doc.Root.Elements("SpotEntrust").First(e => (string)e.Attribute("EntrustSerialNo") == "4"));
                hk.SetAttributeValue("EntrustSerialNo", 50);
                hk.SetAttributeValue("MarketNo", 35);
                hk.SetAttributeValue("ReportCode", "00700");
                hk.SetAttributeValue("EntrustDirection", 1);
                doc.Root.Add(hk);
            }));
            CommFunc.InitSpotParam(); // business rules of this server (market 35)
            Modal modal = Run(c =>
            {
                c.isShowTip = false;
                // With isShowTip off, order 4 goes through the SH/SZ call and shows only the
                // confirm, while 50 goes through the Hong Kong call and also shows its result: 2
                // forms against 1.
                c.EntrustNoCancelEntrust(true, new List<int> { order }, isBasket: true);
            }, Modal.Yes);
            Assert.Equal(resultShown ? 2 : 1, modal.Seen.Count);
            // Both routes end with the order cancelled on the server, since the Hong Kong call
            // also searches SpotTables.
            Assert.Equal('9', Statuses("SpotEntrust")[order]);
        }

        /// <summary>
        /// A first picked order that cannot be cancelled (market 35, no cancel allowed there) gives
        /// neither its units nor its Hong Kong route to the orders that are sent.
        /// </summary>
        [Theory]
        [InlineData("SpotEntrust")]
        [InlineData("BulkEntrust")]
        public void RejectedFirstOrderPicksNeitherUnitsNorRoute(string table)
        {
            // Here the market-35 rule refuses cancels, and a SpotTradeStockType row gives market
            // 35 the units 港元 and 股, so a unit taken from the refused order would show in the
            // confirm text.
            StubServices.Start(DataFile(doc =>
            {
                doc.Root.Add(new XElement("Stock", new XAttribute("MarketNo", 35), new XAttribute("ReportCode", "00700"),
                    new XAttribute("StockName", "示例港股"), new XAttribute("StockType", 1), new XAttribute("BoardType", 1)));
                XElement rule = new XElement(doc.Root.Elements("SpotCommBusiness").First());
                rule.SetAttributeValue("MarketNo", 35);
                rule.SetAttributeValue("SupportCancel", "false");
                doc.Root.Add(rule);
                doc.Root.Add(new XElement("SpotTradeStockType", new XAttribute("MarketNo", 35), new XAttribute("StockType", 1),
                    new XAttribute("PriceUnit", "港元"), new XAttribute("QuantityUnit", "股")));
                XElement first = doc.Root.Elements(table).First();
                XElement hk = new XElement(first);
                hk.SetAttributeValue("EntrustSerialNo", 50);
                hk.SetAttributeValue("MarketNo", 35);
                hk.SetAttributeValue("ReportCode", "00700");
                // AddBeforeSelf puts the copy ahead of the first row, so the refused order is
                // picked first; it keeps every other attribute of the copied row and so falls into
                // the same selection as that row.
                first.AddBeforeSelf(hk);
            }));
            CommFunc.InitSpotParam();
            Modal modal = Run(c =>
            {
                c.isShowTip = false; // only the Hong Kong call shows a result then
                if (table == "SpotEntrust")
                {
                    c.EntrustNoCancelEntrust(true, new List<int> { 50, 4 }, isBasket: true);
                }
                else
                {
                    c.InsNoCancelEntrust(new List<int> { 300 }, true, false);
                }
            }, Modal.Yes);
            // Only the confirm comes up: a Hong Kong route taken from the first order would add a
            // result form even with tips off.
            Assert.Single(modal.Seen);
            // The confirm must not show the refused order's 港元 unit.
            Assert.DoesNotContain("港元", modal.Texts[0]);
        }

        [Fact]
        public void BasketCancelWithoutTipsRaisesTheAfterEventOnTheUiThread()
        {
            Screen.StartServer();
            // ManagedThreadId is never 0, so any non-zero value means the handler ran.
            int thread = 0;
            Run(c =>
            {
                c.isShowTip = false;
                c.CancelEntrustOrder += (sender, mark) => thread = Thread.CurrentThread.ManagedThreadId;
                c.EntrustNoCancelEntrust(true, new List<int> { 4 }, isBasket: true);
            }, Modal.Yes);
            Assert.True(Screen.WaitFor(() => thread != 0));
            // The handler must have run on the test thread, the one that created the form.
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
        }

        /// <summary>Runs a call with a shown form as owner, answering its dialogs; waits for the send to end.</summary>
        private static Modal Run(Action<CancelEntrustCom> call, Func<Form, DialogResult> answer, bool sent = true)
        {
            // A shown form serves as the owner handed to CancelEntrustCom; it is disposed after
            // the run.
            using (Form form = new Form())
            {
                form.Show();
                CancelEntrustCom com = new CancelEntrustCom(form);
                bool done = false;
                // CancelEntrustOrder signals that a send ended; handlers a test adds inside call
                // fire on the same event.
                com.CancelEntrustOrder += (sender, mark) => done = true;
                return Modal.Run(() =>
                {
                    call(com);
                    // A send gets up to 5 s to raise the event; a call expected to send nothing
                    // waits 300 ms and asserts the event did not come, so a wrongly sent cancel
                    // fails the test.
                    Assert.Equal(sent, Screen.WaitFor(() => done, sent ? 5000 : 300));
                }, answer);
            }
        }

        private static Dictionary<int, char> Statuses(string table)
        {
            // Maps each serial number to the first character of EntrustStatus, read straight from
            // the server rows; a table without rows gives an empty map, and ToDictionary throws on
            // duplicate serials.
            return TradingServer.Current.GetRows(table).ToDictionary(r => int.Parse(r["EntrustSerialNo"]), r => r["EntrustStatus"][0]);
        }

        private static string DataFile(Action<XDocument> change)
        {
            // A new GUID-named directory per call keeps each test's data file apart.
            string dir = Path.Combine(Path.GetTempPath(), "smtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // sample-data.xml is read from the test output directory, then edited in memory by
            // change before it is saved.
            XDocument doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.xml"));
            change(doc);
            string path = Path.Combine(dir, "data.xml");
            doc.Save(path);
            return path;
        }
    }
}
