// Stand-in for the outside library's query dialogs (O.BizControl.Spot.QueryDeal for deals,
// O.BizControl.Spot.QueryPending for orders): code, market and direction (and status and price
// type for orders) picked from the caches and handed back on OK.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Stubs.Dialogs;

namespace O.BizControl.Spot
{
    /// <summary>Deal query conditions. Empty code, market 0 and empty direction mean "any".</summary>
    public class QueryDeal : Form
    {
        private readonly TextBox _txtCode = new TextBox();
        private readonly ComboBox _cmbMarket = DialogSupport.NewPicker();
        private readonly ComboBox _cmbDirection = DialogSupport.NewPicker();
        private string _marketNoList = string.Empty;

        public QueryDeal()
        {
            DialogSupport.SetupForm(this, "成交查询", new Size(320, 170));
            TableLayoutPanel table = DialogSupport.NewFieldTable();
            DialogSupport.AddField(table, "证券代码", _txtCode);
            DialogSupport.AddField(table, "交易市场", _cmbMarket);
            DialogSupport.AddField(table, "委托方向", _cmbDirection);
            Controls.Add(table);
            DialogSupport.AddOkCancel(this, OnOk);
            DialogSupport.FillMarkets(_cmbMarket, _marketNoList);
            DialogSupport.FillDictionary(_cmbDirection, DialogSupport.DirectionDictionary, "全部");
        }

        public string MenuIdList { get; set; }

        /// <summary>Comma list of the markets offered; empty offers every market.</summary>
        public string MarketNoList
        {
            get { return _marketNoList; }
            set
            {
                _marketNoList = value ?? string.Empty;
                DialogSupport.FillMarkets(_cmbMarket, _marketNoList);
            }
        }

        public string SockTypeList { get; set; }

        public string ReportCode
        {
            get { return _txtCode.Text.Trim(); }
            set { _txtCode.Text = value ?? string.Empty; }
        }

        public int MarketNo
        {
            get
            {
                int marketNo;
                return int.TryParse(DialogSupport.SelectedKey(_cmbMarket), out marketNo) ? marketNo : 0;
            }
            set { DialogSupport.Select(_cmbMarket, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>The direction chosen ('|' list for several); empty for any.</summary>
        public string EntrustDirection
        {
            get { return DialogSupport.SelectedKey(_cmbDirection); }
            set { DialogSupport.Select(_cmbDirection, value); }
        }

        private void OnOk(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// Order query conditions. Empty code, direction and status mean "any", market 0 any market,
    /// and a space price type any price type. Direction and status come back as comma lists.
    /// </summary>
    public class QueryPending : Form
    {
        private readonly TextBox _txtCode = new TextBox();
        private readonly ComboBox _cmbMarket = DialogSupport.NewPicker();
        private readonly ComboBox _cmbDirection = DialogSupport.NewPicker();
        private readonly ComboBox _cmbStatus = DialogSupport.NewPicker();
        private readonly ComboBox _cmbPriceType = DialogSupport.NewPicker();

        /// <param name="isPendingFieldShow">show the status and price type fields</param>
        /// <param name="isRzrq">margin orders (title only)</param>
        /// <param name="isShowMarket">show the market choice</param>
        public QueryPending(bool isPendingFieldShow, bool isRzrq, bool isShowMarket)
        {
            DialogSupport.SetupForm(this, isRzrq ? "融资融券委托查询" : "委托查询", new Size(320, 230));
            TableLayoutPanel table = DialogSupport.NewFieldTable();
            DialogSupport.AddField(table, "证券代码", _txtCode);
            if (isShowMarket)
            {
                DialogSupport.AddField(table, "交易市场", _cmbMarket);
            }
            DialogSupport.AddField(table, "委托方向", _cmbDirection);
            if (isPendingFieldShow)
            {
                DialogSupport.AddField(table, "委托状态", _cmbStatus);
                DialogSupport.AddField(table, "价格类型", _cmbPriceType);
            }
            Controls.Add(table);
            DialogSupport.AddOkCancel(this, OnOk);
            DialogSupport.FillMarkets(_cmbMarket, string.Empty);
            DialogSupport.FillDictionary(_cmbDirection, DialogSupport.DirectionDictionary, "全部");
            DialogSupport.FillDictionary(_cmbStatus, DialogSupport.StatusDictionary, "全部");
            DialogSupport.FillDictionary(_cmbPriceType, DialogSupport.PriceTypeDictionary, "全部");
        }

        public string MenuIdList { get; set; }

        public string ReportCode
        {
            get { return _txtCode.Text.Trim(); }
            set { _txtCode.Text = value ?? string.Empty; }
        }

        public int MarketNo
        {
            get
            {
                int marketNo;
                return int.TryParse(DialogSupport.SelectedKey(_cmbMarket), out marketNo) ? marketNo : 0;
            }
            set { DialogSupport.Select(_cmbMarket, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public string EntrustDirection
        {
            get { return DialogSupport.SelectedKey(_cmbDirection); }
            set { DialogSupport.Select(_cmbDirection, value); }
        }

        public string EntrustStatus
        {
            get { return DialogSupport.SelectedKey(_cmbStatus); }
            set { DialogSupport.Select(_cmbStatus, value); }
        }

        public char PriceType
        {
            get
            {
                string key = DialogSupport.SelectedKey(_cmbPriceType);
                return key.Length == 0 ? ' ' : key[0];
            }
            set { DialogSupport.Select(_cmbPriceType, value == ' ' ? string.Empty : value.ToString()); }
        }

        private void OnOk(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
