// Stand-in for the outside libraries' condition-cancel dialogs (O.BizControl.Spot and
// O.BizControl.Rzrq ConditionCancelOrder): the code and direction of the orders to cancel, handed
// back on OK (empty code and direction 0 mean "any"); the market choice is shown when the
// constructor asks for it and then checks that the code exists in that market.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AMF.GlobalContext;
using Stubs.Dialogs;

namespace Stubs.Dialogs
{
    /// <summary>The fields both condition-cancel dialogs share.</summary>
    internal sealed class ConditionFields
    {
        public readonly TextBox Code = new TextBox();
        public readonly ComboBox Market = DialogSupport.NewPicker();
        public readonly ComboBox Direction = DialogSupport.NewPicker();
        private readonly Form _form;
        private string _marketNoList = string.Empty;

        public ConditionFields(Form form, string title, bool isShowMarket)
        {
            _form = form;
            DialogSupport.SetupForm(form, title, new Size(320, 170));
            TableLayoutPanel table = DialogSupport.NewFieldTable();
            DialogSupport.AddField(table, "证券代码", Code);
            if (isShowMarket)
            {
                DialogSupport.AddField(table, "交易市场", Market);
            }
            DialogSupport.AddField(table, "委托方向", Direction);
            form.Controls.Add(table);
            DialogSupport.AddOkCancel(form, OnOk);
            DialogSupport.FillMarkets(Market, _marketNoList);
            DialogSupport.FillDictionary(Direction, DialogSupport.DirectionDictionary, "全部");
        }

        public string MarketNoList
        {
            get { return _marketNoList; }
            set
            {
                _marketNoList = value ?? string.Empty;
                DialogSupport.FillMarkets(Market, _marketNoList);
            }
        }

        public int EntrustDirect
        {
            get
            {
                int direction;
                return int.TryParse(DialogSupport.SelectedKey(Direction), out direction) ? direction : 0;
            }
            set { DialogSupport.Select(Direction, value == 0 ? string.Empty : value.ToString(CultureInfo.InvariantCulture)); }
        }

        private void OnOk(object sender, EventArgs e)
        {
            int marketNo;
            string code = Code.Text.Trim();
            if (code.Length > 0 && int.TryParse(DialogSupport.SelectedKey(Market), out marketNo) && marketNo != 0)
            {
                AMF.Cache.IStockCache stock = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(code, marketNo, false);
                if (stock == null || stock.IsNull())
                {
                    MessageBox.Show(_form, "该市场无此证券代码: " + code, _form.Text);
                    return;
                }
            }
            _form.DialogResult = DialogResult.OK;
        }
    }
}

namespace O.BizControl.Spot
{
    /// <summary>Spot condition cancel: code and direction of the orders to cancel.</summary>
    public class ConditionCancelOrder : Form
    {
        private readonly ConditionFields _fields;

        public ConditionCancelOrder(bool isMargin, bool isShowMarket)
        {
            _fields = new ConditionFields(this, isMargin ? "融资融券条件撤单" : "条件撤单", isShowMarket);
        }

        public string MarketNoList
        {
            get { return _fields.MarketNoList; }
            set { _fields.MarketNoList = value; }
        }

        public string SockTypeList { get; set; }

        public string MenuIdList { get; set; }

        public string StockCode
        {
            get { return _fields.Code.Text.Trim(); }
            set { _fields.Code.Text = value ?? string.Empty; }
        }

        public int EntrustDirect
        {
            get { return _fields.EntrustDirect; }
            set { _fields.EntrustDirect = value; }
        }
    }
}

namespace O.BizControl.Rzrq
{
    /// <summary>Margin condition cancel: code and direction of the orders to cancel.</summary>
    public class ConditionCancelOrder : Form
    {
        private readonly ConditionFields _fields;

        public ConditionCancelOrder(bool isMargin, bool isShowMarket)
        {
            _fields = new ConditionFields(this, isMargin ? "融资融券条件撤单" : "条件撤单", isShowMarket);
        }

        public string MarketNoList
        {
            get { return _fields.MarketNoList; }
            set { _fields.MarketNoList = value; }
        }

        public string SockTypeList { get; set; }

        public string MenuIdList { get; set; }

        public string StockCode
        {
            get { return _fields.Code.Text.Trim(); }
            set { _fields.Code.Text = value ?? string.Empty; }
        }

        public int EntrustDirect
        {
            get { return _fields.EntrustDirect; }
            set { _fields.EntrustDirect = value; }
        }
    }
}
