/*
 * Declares what a deal panel view offers: error reporting, a full reload, a begin/end update pair
 * that brackets a fill, and read-only filter and query values.
 */
using O.BizControl.Spot;
using System;

namespace O.Menu.Trade.StrategyMonitor
{
    interface IDealPanelView
    {
        void OnError(Exception exception);
        /// <summary>
        /// 重新加载显示全部数据
        /// </summary>
        void RefreshViewNow();
        /// <summary>
        /// 开始Fill，需要锁定显示
        /// </summary>
        void BeginUpdate();
        /// <summary>
        /// DoFill结束，需要解除锁定，并刷新合计
        /// </summary>
        void EndUpdate();

        /// <summary>
        /// These are getters only, so code holding this interface can read the values but cannot
        /// change them through it.
        /// </summary>
        InsFilter InsFilter { get; }
        StrategyFilter StrategyFilter { get; }
        int InsId { get; }
        string ShcemeCode { get; }
        string ReportCode { get; }
        string MenuIdList { get; }
        int MarketNo { get; }
        string EntrustDirect { get; }
        string Status { get; }
        EntrustSumMode SumMode { get; }
        EntustStatusFilter StatusFilter { get; }
    }
}
