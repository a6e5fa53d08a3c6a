// Stand-in for the maker's margin business controls library (O.BizControl.Rzrq): the order mode
// of a margin order panel, the margin trade business rule entity (see O.EquityCommon.RzrqComm /
// RzrqCommFunc, which fill it from the margin business rules) and the rows of the margin cancel
// confirm and result lists.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using AMF.Cache.EquityCache;
using O.EquityCommon;

namespace O.BizControl.Rzrq
{
    /// <summary>How the orders of a margin panel were placed (plain or investment advice).</summary>
    public enum OrderMode
    {
        普通_限价委托,
        投资建议_限价委托,
        投资建议_条件单
    }

    /// <summary>Trade business rule of a margin order kind: the fields of the spot rule.</summary>
    public class RzrqEntrustEntity : SpotEntrustEntity
    {
    }

    /// <summary>A row of the margin cancel confirm list, read from the margin order.</summary>
    public class CancelConfirmEntity
    {
        public CancelConfirmEntity(IRzrqEntrustCache cache)
        {
            EntrustNo = cache.EntrustSerialNo;
            StockCode = cache.ReportCode;
            StockName = DataHelper.GetStockName(cache.MarketNo, cache.ReportCode);
            EntrustDirection = cache.EntrustDirection;
            EntrustPrice = cache.EntrustPrice;
            EntrustNum = cache.EntrustAmount - cache.TotalDealAmount;
            InsNo = cache.InsId;
            InsName = cache.InsId > 0 ? cache.InsId.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>The property name an expression reads, e.g. 构造字段名(x => x.InsName) = "InsName".</summary>
        public static string 构造字段名<TValue>(Expression<Func<CancelConfirmEntity, TValue>> field)
        {
            Expression body = field.Body;
            if (body is UnaryExpression)
            {
                body = ((UnaryExpression)body).Operand;
            }
            return ((MemberExpression)body).Member.Name;
        }

        [DisplayName("委托序号")]
        public int EntrustNo { get; set; }

        [DisplayName("证券代码")]
        public string StockCode { get; set; }

        [DisplayName("证券名称")]
        public string StockName { get; set; }

        [DisplayName("委托方向")]
        public int EntrustDirection { get; set; }

        [DisplayName("委托价格")]
        public double EntrustPrice { get; set; }

        [DisplayName("委托数量")]
        public double EntrustNum { get; set; }

        [DisplayName("指令序号")]
        public int InsNo { get; set; }

        [DisplayName("指令")]
        public string InsName { get; set; }

        [Browsable(false)]
        public ConfirmType ConfirmResult { get; set; }

        [Browsable(false)]
        public string TipStr { get; set; }
    }

    /// <summary>A row of the margin cancel result list.</summary>
    public class CancelResultEntity
    {
        [DisplayName("委托序号")]
        public int EntrustNo { get; set; }

        [DisplayName("证券代码")]
        public string StockCode { get; set; }

        [DisplayName("证券名称")]
        public string StockName { get; set; }

        [DisplayName("委托方向")]
        public int EntrustDirection { get; set; }

        [DisplayName("委托数量")]
        public double EntrustNum { get; set; }

        [DisplayName("错误号")]
        public int ErrorNo { get; set; }

        [DisplayName("结果")]
        public string ErrorInfo { get; set; }

        [DisplayName("说明")]
        public string ParamMsg { get; set; }

        [DisplayName("单元")]
        public int AssetId { get; set; }

        [DisplayName("产品")]
        public int FundId { get; set; }
    }
}
