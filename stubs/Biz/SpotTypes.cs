// Stand-in for the maker's spot business controls library (O.BizControl.Spot): the filter and
// summary enums the order and deal panels use, the saved spot settings, and the fund/asset pair
// of the deal filter. (The strategy list control is in StrategyMonitorPanel.cs.)
using System;
using AMF.Common;

namespace O.BizControl.Spot
{
    /// <summary>Instruction filter of an order or deal panel.</summary>
    public enum InsFilter
    {
        All,
        AllIns,
        ArbitrageIns,
        CommonIns,
        Filter_None,
        Filter_HasIns,
        Filter_NotIns
    }

    /// <summary>Strategy filter of an order or deal panel.</summary>
    public enum StrategyFilter
    {
        All,
        AllStrategy,
        My,
        OnlyStrategy,
        OnlyNoStrategy,
        Filter_None,
        Filter_OwnerIns,
        Filter_NoIns
    }

    /// <summary>How orders or deals are summed.</summary>
    public enum EntrustSumMode
    {
        None,
        NO_SUM,
        SumAll,
        Strategy,
        BUY_SELL,
        EntrustSerialNo,
        EntrustBatchNo,
        ReportCodeAndEntrustDirect,
        FundIdAndReportCodeAndEntrustDirect
    }

    /// <summary>Order status filter.</summary>
    public enum EntustStatusFilter
    {
        All,
        Unfinish,
        Finish,
        Cancel,
        Abolish
    }

    /// <summary>Whether rows with an instruction number are shown.</summary>
    public enum ShowIns
    {
        All
    }

    /// <summary>Whether rows with a strategy number are shown.</summary>
    public enum ShowScheme
    {
        All
    }

    /// <summary>Filter mode of the strategy list.</summary>
    public enum SpotStrategyFilterMode
    {
        Normal
    }

    /// <summary>Which instructions the strategy list shows.</summary>
    public enum InsShowMode
    {
        All
    }

    /// <summary>A product with one of its asset units or combinations (deal panel filter).</summary>
    [Serializable]
    public class FundAssetEntity
    {
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int ComboId { get; set; }
    }

    /// <summary>
    /// The saved settings of the spot panels: the confirm and result prompts. Every prompt is on
    /// until the user turns it off.
    /// </summary>
    public class ComSpotParamConfig : ParamConfigBase<ComSpotParamConfig>
    {
        public ComSpotParamConfig()
        {
            BeforeCancelOrder = true;
            CancelEntrustNeedTps = true;
            StrategyOperateNeedTps = true;
            DoubleCancelOrder = true;
            ChangeOrderNeedTips = true;
        }

        /// <summary>Confirm before cancelling orders.</summary>
        public bool BeforeCancelOrder { get; set; }

        /// <summary>Show the result after cancelling orders.</summary>
        public bool CancelEntrustNeedTps { get; set; }

        /// <summary>Confirm before a strategy operation.</summary>
        public bool StrategyOperateNeedTps { get; set; }

        /// <summary>A double click on an order cancels it.</summary>
        public bool DoubleCancelOrder { get; set; }

        /// <summary>Show the result after amending orders.</summary>
        public bool ChangeOrderNeedTips { get; set; }
    }
}
