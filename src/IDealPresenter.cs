/*
 * Declares one operation: starting a reload from the server.
 */
namespace O.Menu.Trade.StrategyMonitor
{
    public interface IDealPresenter
    {
        /// <summary>
        /// 异步刷新
        /// </summary>
        void AsyncReloadFromServer();
    }
}
