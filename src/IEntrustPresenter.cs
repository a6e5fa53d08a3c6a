/*
 * Declares reloading from the server and cancelling a list of integer-numbered orders under one
 * order mode.
 */
using System.Collections.Generic;
using O.BizControl.Rzrq;

namespace O.Menu.Trade.StrategyMonitor
{
    public interface IEntrustPresenter
    {
        /// <summary>
        /// 异步刷新
        /// </summary>
        void AsyncReloadFromServer();
        /// <summary>
        /// 异步撤单
        /// </summary>
        void AsyncCancel(List<int> listNo, OrderMode tradeMode);
    }
}
