// Stand-in for the outside library's query dialogs (O.BizControl.Spot.QueryDeal for deals,
// O.BizControl.Spot.QueryPending for orders): code, market and direction (and status and price
// type for orders) picked from the caches and handed back on OK. ConditionForm is the form they
// share with the condition-cancel dialogs.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Stubs.Dialogs;

namespace Stubs.Dialogs
{
    /// <summary>
    /// Security code, market (when shown) and direction fields, further fields below them, and
    /// OK / Cancel. Empty code, market 0 and empty direction mean "any".
    /// </summary>
    public class ConditionForm : Form
    {
        private readonly TextBox _txtCode = new TextBox();
        private readonly ComboBox _cmbMarket = DialogSupport.NewPicker();
        private readonly ComboBox _cmbDirection = DialogSupport.NewPicker();
        private readonly TableLayoutPanel _table = DialogSupport.NewFieldTable();
        private string _marketNoList = string.Empty;

        internal ConditionForm(string title, int height, bool isShowMarket)
        {
            DialogSupport.SetupForm(this, title, new Size(320, height));
            AddField("证券代码", _txtCode);
            if (isShowMarket)
            {
                AddField("交易市场", _cmbMarket);
            }
            AddField("委托方向", _cmbDirection);
            Controls.Add(_table);
            DialogSupport.AddOkCancel(this, OnOk);
            DialogSupport.FillMarkets(_cmbMarket, _marketNoList);
            DialogSupport.FillDictionary(_cmbDirection, DialogSupport.DirectionDictionary, "全部");
        }

        public string MenuIdList { get; set; }

        public string SockTypeList { get; set; }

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

        /// <summary>The direction chosen; empty for any.</summary>
        public string EntrustDirection
        {
            get { return DialogSupport.SelectedKey(_cmbDirection); }
            set { DialogSupport.Select(_cmbDirection, value); }
        }

        internal void AddField(string label, Control field)
        {
            DialogSupport.AddField(_table, label, field);
        }

        /// <summary>Whether OK may close the form (it shows why not).</summary>
        protected virtual bool CanAccept()
        {
            return true;
        }

        private void OnOk(object sender, EventArgs e)
        {
            if (CanAccept())
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}

namespace O.BizControl.Spot
{
    /// <summary>Deal query conditions.</summary>
    public class QueryDeal : ConditionForm
    {
        public QueryDeal()
            : base("成交查询", 170, true)
        {
        }
    }

    /// <summary>
    /// Order query conditions; besides code, market and direction an empty status means any
    /// status and a space price type any price type.
    /// </summary>
    public class QueryPending : ConditionForm
    {
        private readonly ComboBox _cmbStatus = DialogSupport.NewPicker();
        private readonly ComboBox _cmbPriceType = DialogSupport.NewPicker();

        /// <param name="isPendingFieldShow">show the status and price type fields</param>
        /// <param name="isRzrq">margin orders (title only)</param>
        /// <param name="isShowMarket">show the market choice</param>
        public QueryPending(bool isPendingFieldShow, bool isRzrq, bool isShowMarket)
            : base(isRzrq ? "融资融券委托查询" : "委托查询", 230, isShowMarket)
        {
            if (isPendingFieldShow)
            {
                AddField("委托状态", _cmbStatus);
                AddField("价格类型", _cmbPriceType);
            }
            DialogSupport.FillDictionary(_cmbStatus, DialogSupport.StatusDictionary, "全部");
            DialogSupport.FillDictionary(_cmbPriceType, DialogSupport.PriceTypeDictionary, "全部");
        }

        public string EntrustStatus
        {
            get { return DialogSupport.SelectedKey(_cmbStatus); }
        }

        public char PriceType
        {
            get
            {
                string key = DialogSupport.SelectedKey(_cmbPriceType);
                return key.Length == 0 ? ' ' : key[0];
            }
        }
    }
}
