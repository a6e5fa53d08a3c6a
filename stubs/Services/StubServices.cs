// Stand-in for the client program's start-up: loads the trading-server stand-in from a data file
// and registers in GContext every service the screen asks for. The Host and the tests call it.
using AMF.GlobalContext;
using AMF.Service.EQ;
using AMF.TaskWF;

namespace Stubs.Server
{
    public static class StubServices
    {
        private sealed class AppSession : IAppSession
        {
            public AppSession(OperatorInfo operatorInfo)
            {
                OperatorInfo = operatorInfo;
            }

            public OperatorInfo OperatorInfo { get; private set; }
        }

        private static readonly object _lock = new object();
        private static IAutoRunHandlerService _autoRun;

        /// <summary>
        /// Loads the server from dataFile (it becomes TradingServer.Current) and registers the
        /// services over it. Called again, it loads the file anew and re-registers; the auto-run
        /// service, which holds no data, is kept.
        /// </summary>
        public static void Start(string dataFile)
        {
            TradingServer server = TradingServer.Load(dataFile);
            lock (_lock)
            {
                if (_autoRun == null)
                {
                    _autoRun = new AutoRunHandlerService();
                }
            }
            GContext.Register<AMF.Cache.IClientCacheReader>(server.CacheReader);
            GContext.Register<AMF.Cache.EquityCache.IClientCacheReader>(server.EquityCacheReader);
            GContext.Register<AMF.QuotationService.IQuotationService>(server.Quotation);
            GContext.Register<IAppSession>(new AppSession(new OperatorInfo(server.OperatorNo, server.CombiEnable)));
            GContext.Register<IAutoRunHandlerService>(_autoRun);
            GContext.Register<LSControllerEQ>(new LSControllerEQ());
        }
    }
}
