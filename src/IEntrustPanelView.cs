/*
 * Declares what an entrust panel view offers: the same error, reload, update-bracketing and
 * read-only filter members as the deal panel view, plus two cancel-result callbacks, a price type
 * and a display switch.
 */
using System;
using O.BizControl.Rzrq;
using O.BizControl.Spot;
using AMF.Service.EQ;

namespace O.Menu.Trade.StrategyMonitor
{
    interface IEntrustPanelView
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
        /// <summary>
        /// 撤单
        /// </summary>
        void CancelAdvResult(LSOUTPUT_融资融券公共_投资建议按委托序号撤单 obj);
        /// <summary>
        /// 撤单
        /// </summary>
        void CancelResult(LSOUTPUT_融资融券公共_融资融券按委托序号撤单 obj);
        /// <summary>
        /// 价格类型
        /// </summary>
        char PriceType { get; }
        /// <summary>
        /// 显示挂牌股份
        /// </summary>
        bool ShowPendingField { get; }
    }
}
