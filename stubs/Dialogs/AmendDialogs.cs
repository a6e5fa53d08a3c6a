// Stand-in for the outside library's amend dialogs (O.BizControl.Spot EntrustChangeDialog with its
// EntrustChangeEntity rows, QuoteChange, ChangedOrderDialog): each lists the orders it is given,
// sends the new price / amount to the trading-server stand-in on OK (cancelling changes nothing),
// reloads the order tables and shows the results.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AMF.BizControlWF.GridControls;
using AMF.Cache.EquityCache;
using AMF.GlobalContext;
using Stubs.Dialogs;

namespace O.BizControl.Spot
{
    /// <summary>One order offered for amending; EntrustPrice / EntrustAmount are the new values.</summary>
    public class EntrustChangeEntity
    {
        private double? _entrustAmount;

        public bool Selected { get; set; }
        public int BatchSerialNo { get; set; }
        public int EntrustId { get; set; }
        public int InsId { get; set; }
        public int InsStockId { get; set; }
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int ComboId { get; set; }
        public string ReportCode { get; set; }
        public string StockName { get; set; }
        public int EntrustDirect { get; set; }
        public int MarketNo { get; set; }
        public string PriceMode { get; set; }
        public double EntrustPrice { get; set; }
        public double OldEntrustPrice { get; set; }
        public double ProtectEntrustPrice { get; set; }
        public double OldProtectEntrustPrice { get; set; }
        public double OldEntrustAmount { get; set; }

        /// <summary>The new amount; the old amount until changed.</summary>
        public double EntrustAmount
        {
            get { return _entrustAmount ?? OldEntrustAmount; }
            set { _entrustAmount = value; }
        }

        public double DealAmount { get; set; }
        public string EntrustStatus { get; set; }
        public char StatusImage { get; set; }
        public string EntrustTime { get; set; }
        public char OldPriceTypeID { get; set; }
        public char PriceTypeID { get; set; }
        public string PriceType { get; set; }
        public string OldPriceType { get; set; }
        public string Note { get; set; }
    }

    /// <summary>Amend orders: new price and amount per row, sent for the ticked rows that changed.</summary>
    public class EntrustChangeDialog : Form
    {
        private readonly List<EntrustChangeEntity> _rows;
        private readonly DataGridView _grid = DialogSupport.NewGrid();
        private readonly CheckBox _chkShowTip = DialogSupport.NewCheck("改单成功后提示结果", true);

        public EntrustChangeDialog(List<EntrustChangeEntity> list, bool isAdvice)
        {
            _rows = list ?? new List<EntrustChangeEntity>();
            DialogSupport.SetupForm(this, isAdvice ? "投资建议改单" : "委托改单", new Size(860, 360));
            FormBorderStyle = FormBorderStyle.Sizable;

            DialogSupport.AddCheckColumn(_grid);
            DialogSupport.AddColumn(_grid, "EntrustId", "委托序号", true);
            DialogSupport.AddColumn(_grid, "ReportCode", "证券代码", true);
            DialogSupport.AddColumn(_grid, "StockName", "证券名称", true);
            DialogSupport.AddColumn(_grid, "EntrustDirect", "委托方向", true);
            DialogSupport.AddColumn(_grid, "PriceMode", "价格方式", true);
            DialogSupport.AddColumn(_grid, "OldEntrustPrice", "原价格", true);
            DialogSupport.AddColumn(_grid, "EntrustPrice", "新价格", false);
            DialogSupport.AddColumn(_grid, "OldEntrustAmount", "原数量", true);
            DialogSupport.AddColumn(_grid, "EntrustAmount", "新数量", false);
            DialogSupport.AddColumn(_grid, "DealAmount", "已成交", true);
            DialogSupport.AddColumn(_grid, "EntrustStatus", "状态", true);
            DialogSupport.AddColumn(_grid, "Note", "备注", true);
            foreach (EntrustChangeEntity row in _rows)
            {
                _grid.Rows.Add(row.Selected, row.EntrustId, row.ReportCode, row.StockName,
                    DialogSupport.DirectionName(row.EntrustDirect), row.PriceMode, row.OldEntrustPrice,
                    row.EntrustPrice, row.OldEntrustAmount, row.EntrustAmount, row.DealAmount,
                    row.EntrustStatus, row.Note);
            }

            Controls.Add(_grid);
            Controls.Add(_chkShowTip);
            DialogSupport.AddOkCancel(this, OnOk);
        }

        /// <summary>Whether successful amendments are reported; the user may change it here.</summary>
        public bool isGdShowTip
        {
            get { return _chkShowTip.Checked; }
            set { _chkShowTip.Checked = value; }
        }

        private void OnOk(object sender, EventArgs e)
        {
            _grid.EndEdit();
            List<EntrustChangeEntity> toSend = new List<EntrustChangeEntity>();
            for (int i = 0; i < _rows.Count; i++)
            {
                DataGridViewRow gridRow = _grid.Rows[i];
                EntrustChangeEntity row = _rows[i];
                row.Selected = Convert.ToBoolean(gridRow.Cells["Selected"].Value);
                double price;
                double amount;
                if (!DialogSupport.TryParse(Convert.ToString(gridRow.Cells["EntrustPrice"].Value), out price) || price < 0
                    || !DialogSupport.TryParse(Convert.ToString(gridRow.Cells["EntrustAmount"].Value), out amount) || amount <= 0)
                {
                    MessageBox.Show(this, "委托序号 " + row.EntrustId + " 的新价格或新数量无效", Text);
                    return;
                }
                row.EntrustPrice = price;
                row.EntrustAmount = amount;
                if (row.Selected && (price != row.OldEntrustPrice || amount != row.OldEntrustAmount))
                {
                    toSend.Add(row);
                }
            }
            if (toSend.Count == 0)
            {
                MessageBox.Show(this, "没有修改价格或数量的委托", Text);
                return;
            }
            List<AmendResult> results = new List<AmendResult>();
            foreach (EntrustChangeEntity row in toSend)
            {
                AmendResult result = DialogSupport.Amend(row.EntrustId, row.ReportCode, row.MarketNo, row.EntrustPrice, row.EntrustAmount);
                row.Note = result.ErrorInfo;
                _grid.Rows[_rows.IndexOf(row)].Cells["Note"].Value = result.ErrorInfo;
                results.Add(result);
            }
            isGdShowTip = DialogSupport.FinishAmend(this, results, isGdShowTip, true);
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// Amend at the quote: the orders whose serial numbers are handed in are re-priced at the
    /// current quote (buy at ask 1, sell at bid 1, the last price when that side is empty);
    /// amounts stay.
    /// </summary>
    public class QuoteChange : Form
    {
        private readonly DataGridView _grid = DialogSupport.NewGrid();
        private readonly CheckBox _chkShowResult;
        private readonly List<QuoteRow> _rows = new List<QuoteRow>();

        /// <param name="changeType">kind of amend (0 = orders of the lists)</param>
        /// <param name="isAdvice">investment-advice orders (title only)</param>
        /// <param name="isShowInsNo">show the instruction number column</param>
        /// <param name="selectAll">the rows start ticked</param>
        /// <param name="needTips">report successful amendments</param>
        /// <param name="listno">serial numbers of the orders to re-price</param>
        public QuoteChange(int changeType, bool isAdvice, bool isShowInsNo, bool selectAll, bool needTips, List<int> listno)
        {
            DialogSupport.SetupForm(this, isAdvice ? "投资建议盘口价改单" : "盘口价改单", new Size(760, 340));
            FormBorderStyle = FormBorderStyle.Sizable;
            LoadRows(listno ?? new List<int>());

            DialogSupport.AddCheckColumn(_grid);
            DialogSupport.AddColumn(_grid, "EntrustNo", "委托序号", true);
            DialogSupport.AddColumn(_grid, "InsId", "指令序号", true).Visible = isShowInsNo;
            DialogSupport.AddColumn(_grid, "ReportCode", "证券代码", true);
            DialogSupport.AddColumn(_grid, "Direction", "委托方向", true);
            DialogSupport.AddColumn(_grid, "OldPrice", "原价格", true);
            DialogSupport.AddColumn(_grid, "QuotePrice", "盘口价", true);
            DialogSupport.AddColumn(_grid, "Amount", "委托数量", true);
            DialogSupport.AddColumn(_grid, "Note", "备注", true);
            foreach (QuoteRow row in _rows)
            {
                bool hasQuote = row.QuotePrice > 0;
                _grid.Rows.Add(selectAll && hasQuote, row.EntrustNo, row.InsId, row.ReportCode,
                    DialogSupport.DirectionName(row.Direction), row.OldPrice,
                    hasQuote ? row.QuotePrice.ToString(CultureInfo.InvariantCulture) : string.Empty,
                    row.Amount, hasQuote ? string.Empty : "无行情");
            }

            _chkShowResult = DialogSupport.NewCheck("改单成功后提示结果", needTips);

            Controls.Add(_grid);
            Controls.Add(_chkShowResult);
            DialogSupport.AddOkCancel(this, OnOk);
        }

        /// <summary>Whether successful amendments are reported; the user may change it here.</summary>
        public bool NeedShowResult
        {
            get { return _chkShowResult.Checked; }
            set { _chkShowResult.Checked = value; }
        }

        private void LoadRows(List<int> serialNos)
        {
            AMF.Cache.IClientCacheReader reader = GContext.Get<AMF.Cache.IClientCacheReader>();
            AMF.QuotationService.IQuotationService quotes = GContext.Get<AMF.QuotationService.IQuotationService>();
            List<int> seen = new List<int>();
            foreach (int serialNo in serialNos)
            {
                if (seen.Contains(serialNo) || reader == null)
                {
                    continue;
                }
                seen.Add(serialNo);
                QuoteRow row = null;
                ISpotEntrustCache spot = reader.SpotEntrust.GetPK(serialNo, false);
                if (spot != null && !spot.IsNull())
                {
                    row = new QuoteRow(spot.EntrustSerialNo, spot.InsId, spot.MarketNo, spot.ReportCode, spot.EntrustDirection, spot.EntrustPrice, spot.EntrustAmount);
                }
                else
                {
                    IRzrqEntrustCache rzrq = reader.RzrqEntrust.GetPK(serialNo, false);
                    if (rzrq != null && !rzrq.IsNull())
                    {
                        row = new QuoteRow(rzrq.EntrustSerialNo, rzrq.InsId, rzrq.MarketNo, rzrq.ReportCode, rzrq.EntrustDirection, rzrq.EntrustPrice, rzrq.EntrustAmount);
                    }
                }
                if (row == null)
                {
                    continue;
                }
                AMF.QuotationService.QuoteInfo quote = quotes == null ? null : quotes.GetQuote(row.MarketNo, row.ReportCode);
                if (quote != null)
                {
                    decimal side = DialogSupport.IsSell(row.Direction) ? quote.BidPrice1 : quote.AskPrice1;
                    row.QuotePrice = (double)(side > 0 ? side : quote.LastPrice);
                }
                _rows.Add(row);
            }
        }

        private void OnOk(object sender, EventArgs e)
        {
            _grid.EndEdit();
            List<AmendResult> results = new List<AmendResult>();
            for (int i = 0; i < _rows.Count; i++)
            {
                QuoteRow row = _rows[i];
                if (!Convert.ToBoolean(_grid.Rows[i].Cells["Selected"].Value) || row.QuotePrice <= 0)
                {
                    continue;
                }
                AmendResult result = DialogSupport.Amend(row.EntrustNo, row.ReportCode, row.MarketNo, row.QuotePrice, row.Amount);
                _grid.Rows[i].Cells["Note"].Value = result.ErrorInfo;
                results.Add(result);
            }
            if (results.Count == 0)
            {
                MessageBox.Show(this, "没有可按盘口价修改的委托", Text);
                return;
            }
            NeedShowResult = DialogSupport.FinishAmend(this, results, NeedShowResult, true);
            DialogResult = DialogResult.OK;
        }

        private sealed class QuoteRow
        {
            public QuoteRow(int entrustNo, int insId, int marketNo, string reportCode, int direction, double oldPrice, double amount)
            {
                EntrustNo = entrustNo;
                InsId = insId;
                MarketNo = marketNo;
                ReportCode = reportCode;
                Direction = direction;
                OldPrice = oldPrice;
                Amount = amount;
            }

            public int EntrustNo { get; private set; }
            public int InsId { get; private set; }
            public int MarketNo { get; private set; }
            public string ReportCode { get; private set; }
            public int Direction { get; private set; }
            public double OldPrice { get; private set; }
            public double Amount { get; private set; }
            public double QuotePrice { get; set; }
        }
    }

    /// <summary>
    /// One-click amend of the orders handed in: every price moves by the step entered, by percent
    /// or by price as the constructor says; buys move up, sells down. Amounts stay.
    /// </summary>
    public class ChangedOrderDialog : Form
    {
        private readonly List<ISpotEntrustCache> _orders = new List<ISpotEntrustCache>();
        private readonly bool _isPercent;
        private readonly TextBox _txtStep = new TextBox();
        private readonly DataGridView _grid = DialogSupport.NewGrid();

        public ChangedOrderDialog(IEnumerable<CacheViewModel<ISpotEntrustCache>> list, bool isPercent)
        {
            _isPercent = isPercent;
            if (list != null)
            {
                foreach (CacheViewModel<ISpotEntrustCache> model in list)
                {
                    if (model != null && model.CacheItem != null)
                    {
                        _orders.Add(model.CacheItem);
                    }
                }
            }
            DialogSupport.SetupForm(this, "一键改单", new Size(640, 320));
            FormBorderStyle = FormBorderStyle.Sizable;

            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 32;
            Label caption = new Label();
            caption.Text = isPercent ? "调整幅度(%)(买入加价, 卖出减价)" : "调整价格(买入加价, 卖出减价)";
            caption.AutoSize = true;
            caption.Location = new Point(8, 8);
            _txtStep.Text = isPercent ? "1" : "0.01";
            _txtStep.Location = new Point(300, 5);
            _txtStep.Width = 100;
            _txtStep.TextChanged += (s, e) => ShowNewPrices();
            top.Controls.Add(caption);
            top.Controls.Add(_txtStep);

            DialogSupport.AddColumn(_grid, "EntrustNo", "委托序号", true);
            DialogSupport.AddColumn(_grid, "ReportCode", "证券代码", true);
            DialogSupport.AddColumn(_grid, "Direction", "委托方向", true);
            DialogSupport.AddColumn(_grid, "OldPrice", "原价格", true);
            DialogSupport.AddColumn(_grid, "NewPrice", "新价格", true);
            DialogSupport.AddColumn(_grid, "Amount", "委托数量", true);
            DialogSupport.AddColumn(_grid, "Note", "备注", true);
            foreach (ISpotEntrustCache order in _orders)
            {
                _grid.Rows.Add(order.EntrustSerialNo, order.ReportCode, DialogSupport.DirectionName(order.EntrustDirection),
                    order.EntrustPrice, string.Empty, order.EntrustAmount, string.Empty);
            }

            Controls.Add(_grid);
            Controls.Add(top);
            DialogSupport.AddOkCancel(this, OnOk);
            ShowNewPrices();
        }

        private double NewPrice(ISpotEntrustCache order, double step)
        {
            double signed = DialogSupport.IsSell(order.EntrustDirection) ? -step : step;
            double price = _isPercent ? order.EntrustPrice * (1 + signed / 100) : order.EntrustPrice + signed;
            return Math.Round(price, 3);
        }

        private void ShowNewPrices()
        {
            double step;
            bool valid = DialogSupport.TryParse(_txtStep.Text, out step);
            for (int i = 0; i < _orders.Count; i++)
            {
                _grid.Rows[i].Cells["NewPrice"].Value = valid ? NewPrice(_orders[i], step).ToString(CultureInfo.InvariantCulture) : string.Empty;
            }
        }

        private void OnOk(object sender, EventArgs e)
        {
            double step;
            if (!DialogSupport.TryParse(_txtStep.Text, out step))
            {
                MessageBox.Show(this, "请输入有效的调整值", Text);
                return;
            }
            List<AmendResult> results = new List<AmendResult>();
            for (int i = 0; i < _orders.Count; i++)
            {
                ISpotEntrustCache order = _orders[i];
                double price = NewPrice(order, step);
                AmendResult result = price > 0
                    ? DialogSupport.Amend(order.EntrustSerialNo, order.ReportCode, order.MarketNo, price, order.EntrustAmount)
                    : new AmendResult(order.EntrustSerialNo, order.ReportCode, price, order.EntrustAmount, "新价格无效");
                _grid.Rows[i].Cells["Note"].Value = result.ErrorInfo;
                results.Add(result);
            }
            DialogSupport.FinishAmend(this, results, true, false);
            DialogResult = DialogResult.OK;
        }
    }
}
