// Stand-in for the outside libraries' condition-cancel dialogs (O.BizControl.Spot and
// O.BizControl.Rzrq ConditionCancelOrder): the code and direction of the orders to cancel, handed
// back on OK (empty code and direction 0 mean "any"); the market choice is shown when the
// constructor asks for it and then checks that the code exists in that market.
using System.Globalization;
using System.Windows.Forms;
using AMF.GlobalContext;
using Stubs.Dialogs;

namespace O.BizControl.Spot
{
    /// <summary>Spot condition cancel: code and direction of the orders to cancel.</summary>
    public class ConditionCancelOrder : ConditionForm
    {
        public ConditionCancelOrder(bool isMargin, bool isShowMarket)
            : base(isMargin ? "融资融券条件撤单" : "条件撤单", 170, isShowMarket)
        {
        }

        public string StockCode
        {
            get { return ReportCode; }
            set { ReportCode = value; }
        }

        public int EntrustDirect
        {
            get
            {
                int direction;
                return int.TryParse(EntrustDirection, out direction) ? direction : 0;
            }
            set { EntrustDirection = value == 0 ? string.Empty : value.ToString(CultureInfo.InvariantCulture); }
        }

        protected override bool CanAccept()
        {
            if (StockCode.Length > 0 && MarketNo != 0)
            {
                AMF.Cache.IStockCache stock = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(StockCode, MarketNo, false);
                if (stock == null || stock.IsNull())
                {
                    MessageBox.Show(this, "该市场无此证券代码: " + StockCode, Text);
                    return false;
                }
            }
            return true;
        }
    }
}

namespace O.BizControl.Rzrq
{
    /// <summary>Margin condition cancel: the spot dialog under the margin library's name.</summary>
    public class ConditionCancelOrder : O.BizControl.Spot.ConditionCancelOrder
    {
        public ConditionCancelOrder(bool isMargin, bool isShowMarket)
            : base(isMargin, isShowMarket)
        {
        }
    }
}
