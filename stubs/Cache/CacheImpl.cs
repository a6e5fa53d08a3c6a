// Stand-in for the client framework's cache (AMF.Cache): the records and tables behind the
// interfaces of CacheRecords.cs and CacheTables.cs. A table holds a copy of the rows of the
// trading-server stand-in (Stubs.Server.TradingServer) under the same table name; a record is
// filled by reflection from the row's attributes, named like the record's properties.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using AMF.Cache;
using AMF.Cache.EquityCache;
using AMF.Cache.Query;
using Stubs.Server;

namespace Stubs.Cache
{
    /// <summary>Base of every record: filled from a server row; an empty record answers IsNull().</summary>
    public abstract class CacheRecord : ICacheItem
    {
        private bool _isNull;

        protected CacheRecord()
        {
            // Missing attributes read as empty strings, never null.
            foreach (PropertyInfo p in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.PropertyType == typeof(string) && p.CanWrite)
                {
                    p.SetValue(this, string.Empty, null);
                }
            }
        }

        public bool IsNull()
        {
            return _isNull;
        }

        /// <summary>The empty record a GetPK(..., false) of a missing key answers.</summary>
        public static T Empty<T>() where T : CacheRecord, new()
        {
            T record = new T();
            record._isNull = true;
            return record;
        }

        /// <summary>A record filled from a row (attribute name = property name).</summary>
        public static T FromRow<T>(IDictionary<string, string> row) where T : CacheRecord, new()
        {
            T record = new T();
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                string text;
                if (!p.CanWrite || !row.TryGetValue(p.Name, out text))
                {
                    continue;
                }
                p.SetValue(record, Convert(text, p.PropertyType), null);
            }
            return record;
        }

        private static object Convert(string text, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(char))
            {
                return text.Length > 0 ? text[0] : '\0';
            }
            if (text.Trim().Length == 0)
            {
                return Activator.CreateInstance(type);
            }
            if (type == typeof(int))
            {
                return int.Parse(text, inv);
            }
            if (type == typeof(double))
            {
                return double.Parse(text, inv);
            }
            if (type == typeof(decimal))
            {
                return decimal.Parse(text, inv);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, inv);
            }
            if (type == typeof(bool))
            {
                return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            }
            throw new NotSupportedException("Cache property type " + type.Name);
        }
    }

    public class StockCache : CacheRecord, IStockCache
    {
        public string ReportCode { get; set; }
        public int MarketNo { get; set; }
        public string StockName { get; set; }
        public int StockType { get; set; }
        public char BoardType { get; set; }
    }

    public class FundCache : CacheRecord, IFundCache
    {
        public int FundId { get; set; }
        public string FundName { get; set; }
        public char FundManageType { get; set; }
        public char IsMomFund { get; set; }
    }

    public class AssetCache : CacheRecord, IAssetCache
    {
        public int AssetId { get; set; }
        public string AssetName { get; set; }
        public char AssetManageType { get; set; }
    }

    public class CombiCache : CacheRecord, ICombiCache
    {
        public int CombiId { get; set; }
        public string CombiName { get; set; }
    }

    public class MarketCache : CacheRecord, IMarketCache
    {
        public int MarketNo { get; set; }
        public string MarketName { get; set; }
    }

    public class EtfBaseInfoCache : CacheRecord, IEtfBaseInfoCache
    {
        public int MarketNo { get; set; }
        public string ReportCode { get; set; }
        public string EtfCode1 { get; set; }
    }

    public class EtfBaseInfoQueryCache : CacheRecord, IEtfBaseInfoQueryCache
    {
        public int MarketNo { get; set; }
        public string ReportCode { get; set; }
        public double EtfReportUnit { get; set; }
        public DateTime AccessTime { get; set; }

        public void RefreshAccessTime()
        {
            AccessTime = DateTime.Now;
        }
    }

    public class DictionaryCache : CacheRecord, IDictionaryCache
    {
        public int DictionaryNo { get; set; }
        public string SubDicCode { get; set; }
        public string SubDicName { get; set; }
    }

    public class EntrustDirectionDefineCache : CacheRecord, IEntrustDirectionDefineCache
    {
        public int EntrustDirection { get; set; }
        public string EntrustDirectionName { get; set; }
    }

    /// <summary>The fields of an order, shared by the spot, margin and basket orders.</summary>
    public abstract class EntrustRecord : CacheRecord
    {
        public int EntrustSerialNo { get; set; }
        public int BatchSerialNo { get; set; }
        public int InsId { get; set; }
        public int InsStockId { get; set; }
        public int ArbitrageSerialNo { get; set; }
        public int AdviceNo { get; set; }
        public string SchemeCode { get; set; }
        public string SchemeInsCode { get; set; }
        public int OperatorNo { get; set; }
        public int TradeInterfaceType { get; set; }
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int CombiId { get; set; }
        public int MarketNo { get; set; }
        public string ReportCode { get; set; }
        public int EntrustDirection { get; set; }
        public char EntrustPriceType { get; set; }
        public double EntrustPrice { get; set; }
        public double EntrustAmount { get; set; }
        public double EntrustBalance { get; set; }
        public double CancelAmount { get; set; }
        public double TotalDealAmount { get; set; }
        public double TotalDealBalance { get; set; }
        public char EntrustStatus { get; set; }
        public int EntrustTime { get; set; }
        public string RevokeCause { get; set; }
    }

    public class SpotEntrustCache : EntrustRecord, ISpotEntrustCache
    {
    }

    public class RzrqEntrustCache : EntrustRecord, IRzrqEntrustCache
    {
    }

    public class BulkEntrustCache : EntrustRecord, IBulkEntrustCache
    {
        public double BusinAmount { get; set; }
        public double BusinBalance { get; set; }
    }

    /// <summary>The fields of a deal, shared by the spot and margin deals.</summary>
    public abstract class RealdealRecord : CacheRecord
    {
        public int RealdealSerialNo { get; set; }
        public int EntrustSerialNo { get; set; }
        public int BatchSerialNo { get; set; }
        public int InsId { get; set; }
        public string SchemeCode { get; set; }
        public int OperatorNo { get; set; }
        public int TradeInterfaceType { get; set; }
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int CombiId { get; set; }
        public int MarketNo { get; set; }
        public string ReportCode { get; set; }
        public int EntrustDirection { get; set; }
        public double DealPrice { get; set; }
        public double DealAmount { get; set; }
        public double DealBalance { get; set; }
        public double TotalFee { get; set; }
    }

    public class SpotRealdealCache : RealdealRecord, ISpotRealdealCache
    {
        /// <summary>HHmmss.</summary>
        public int DealTime { get; set; }
    }

    public class RzrqRealdealCache : RealdealRecord, IRzrqRealdealCache
    {
        public DateTime DealTime { get; set; }
    }

    /// <summary>A strategy; the strategy list and parameter panels show every field of it.</summary>
    public class SpotStrategyCache : CacheRecord, ISpotStrategyCache
    {
        public string SchemeCode { get; set; }
        public string SchemeName { get; set; }
        public int TradeInterfaceType { get; set; }
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int CombiId { get; set; }
        public int OperatorNo { get; set; }
    }

    public class SpotPreCache : CacheRecord, ISpotPreCache
    {
        public string SchemeCode { get; set; }
    }

    public class AdviseCache : CacheRecord, IAdviseCache
    {
        public int AdviceNo { get; set; }
        public int SchemeId { get; set; }
        public int SchemeSerialNo { get; set; }
        public int InsId { get; set; }
        public int BatchSerialNo { get; set; }
        public int TradeInterfaceType { get; set; }
        public int DirectOperator { get; set; }
    }

    public class AdviseStockCache : CacheRecord, IAdviseStockCache
    {
    }

    public class RzrqTradeStockTypeCache : CacheRecord, IRzrqTradeStockTypeCache
    {
        public int MarketNo { get; set; }
        public int StockType { get; set; }
        public string PriceUnit { get; set; }
        public string QuantityUnit { get; set; }
    }

    /// <summary>The key of a business rule, shared by the spot and margin rules.</summary>
    public abstract class BusinessRecord : CacheRecord
    {
        public int MarketNo { get; set; }
        public int TradePlatform { get; set; }
        public int StockType { get; set; }
        public int EntrustDirection { get; set; }
        public string BlockType { get; set; }
        public bool SupportModifyEntrust { get; set; }

        internal bool Matches(int marketNo, int tradePlatform, int stockType, int entrustDirection, string blockType)
        {
            return MarketNo == marketNo && TradePlatform == tradePlatform && StockType == stockType
                && EntrustDirection == entrustDirection && BlockType == (blockType ?? string.Empty);
        }
    }

    public class SpotCommBusinessCache : BusinessRecord, ISpotCommBusinessCache
    {
    }

    public class RzrqCommonBusinessCache : BusinessRecord, IRzrqCommonBusinessCache
    {
    }

    /// <summary>
    /// A table: a copy of the server's rows of one table name. RefreshFromServer reloads the copy
    /// and raises Changed. Reads hand out new lists, so a reload on a worker thread is safe.
    /// </summary>
    public class CacheTable<TI, TR> : ICacheTable<TI>
        where TI : class
        where TR : CacheRecord, TI, new()
    {
        private readonly TradingServer _server;
        private readonly string _tableName;
        private readonly object _lock = new object();
        private List<TR> _rows = new List<TR>();

        public CacheTable(TradingServer server, string tableName)
        {
            _server = server;
            _tableName = tableName;
            Load();
        }

        public event EventHandler Changed;

        public void RefreshFromServer()
        {
            Load();
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public List<TI> GetAll()
        {
            lock (_lock)
            {
                return _rows.ConvertAll(r => (TI)r);
            }
        }

        public TI Find(Predicate<TI> match)
        {
            return GetAll().Find(match);
        }

        public List<TI> FindAll(Predicate<TI> match)
        {
            return GetAll().FindAll(match);
        }

        /// <summary>The row matching a key: null, or the empty record when nullWhenMissing is false.</summary>
        protected TI Pk(Predicate<TR> match, bool nullWhenMissing)
        {
            TR found;
            lock (_lock)
            {
                found = _rows.Find(match);
            }
            if (found == null && !nullWhenMissing)
            {
                return CacheRecord.Empty<TR>();
            }
            return found;
        }

        protected List<TI> Rows(Predicate<TR> match)
        {
            lock (_lock)
            {
                return _rows.FindAll(match).ConvertAll(r => (TI)r);
            }
        }

        private void Load()
        {
            List<TR> rows = _server.GetRows(_tableName).ConvertAll(r => CacheRecord.FromRow<TR>(r));
            lock (_lock)
            {
                _rows = rows;
            }
        }
    }

    public class StockCacheTable : CacheTable<IStockCache, StockCache>, IStockCacheTable
    {
        public StockCacheTable(TradingServer server) : base(server, "Stock") { }
        public IStockCache GetPK(string reportCode, int marketNo, bool nullWhenMissing)
        {
            return Pk(r => r.ReportCode == reportCode && r.MarketNo == marketNo, nullWhenMissing);
        }
    }

    public class FundCacheTable : CacheTable<IFundCache, FundCache>, IFundCacheTable
    {
        public FundCacheTable(TradingServer server) : base(server, "Fund") { }
        public IFundCache GetPK(int fundId, bool nullWhenMissing) { return Pk(r => r.FundId == fundId, nullWhenMissing); }
    }

    public class AssetCacheTable : CacheTable<IAssetCache, AssetCache>, IAssetCacheTable
    {
        public AssetCacheTable(TradingServer server) : base(server, "Asset") { }
        public IAssetCache GetPK(int assetId, bool nullWhenMissing) { return Pk(r => r.AssetId == assetId, nullWhenMissing); }
    }

    public class CombiCacheTable : CacheTable<ICombiCache, CombiCache>, ICombiCacheTable
    {
        public CombiCacheTable(TradingServer server) : base(server, "Combi") { }
        public ICombiCache GetPK(int combiId, bool nullWhenMissing) { return Pk(r => r.CombiId == combiId, nullWhenMissing); }
    }

    public class MarketCacheTable : CacheTable<IMarketCache, MarketCache>, IMarketCacheTable
    {
        public MarketCacheTable(TradingServer server) : base(server, "Market") { }
        public IMarketCache GetPK(int marketNo, bool nullWhenMissing) { return Pk(r => r.MarketNo == marketNo, nullWhenMissing); }
    }

    public class EtfBaseInfoCacheTable : CacheTable<IEtfBaseInfoCache, EtfBaseInfoCache>, IEtfBaseInfoCacheTable
    {
        public EtfBaseInfoCacheTable(TradingServer server) : base(server, "EtfBaseInfo") { }
        public IEtfBaseInfoCache GetPK(int marketNo, string reportCode, bool nullWhenMissing)
        {
            return Pk(r => r.MarketNo == marketNo && r.ReportCode == reportCode, nullWhenMissing);
        }
    }

    public class EtfBaseInfoQueryCacheTable : CacheTable<IEtfBaseInfoQueryCache, EtfBaseInfoQueryCache>, IEtfBaseInfoQueryCacheTable
    {
        public EtfBaseInfoQueryCacheTable(TradingServer server) : base(server, "EtfBaseInfoQuery") { }
        public IEtfBaseInfoQueryCache GetPK(int marketNo, string reportCode, bool nullWhenMissing)
        {
            return Pk(r => r.MarketNo == marketNo && r.ReportCode == reportCode, nullWhenMissing);
        }
    }

    public class DictionaryCacheTable : CacheTable<IDictionaryCache, DictionaryCache>, IDictionaryCacheTable
    {
        public DictionaryCacheTable(TradingServer server) : base(server, "Dictionary") { }
        public IDictionaryCache GetPK(int dictionaryNo, string subDicCode) { return GetPK(dictionaryNo, subDicCode, true); }
        public IDictionaryCache GetPK(int dictionaryNo, string subDicCode, bool nullWhenMissing)
        {
            return Pk(r => r.DictionaryNo == dictionaryNo && r.SubDicCode == subDicCode, nullWhenMissing);
        }
    }

    public class EntrustDirectionDefineCacheTable : CacheTable<IEntrustDirectionDefineCache, EntrustDirectionDefineCache>, IEntrustDirectionDefineCacheTable
    {
        public EntrustDirectionDefineCacheTable(TradingServer server) : base(server, "EntrustDirectionDefine") { }
        public IEntrustDirectionDefineCache GetPK(int entrustDirection, bool nullWhenMissing)
        {
            return Pk(r => r.EntrustDirection == entrustDirection, nullWhenMissing);
        }
    }

    public class SpotEntrustCacheTable : CacheTable<ISpotEntrustCache, SpotEntrustCache>, ISpotEntrustCacheTable
    {
        public SpotEntrustCacheTable(TradingServer server) : base(server, "SpotEntrust") { }
        public ISpotEntrustCache GetPK(int entrustSerialNo, bool nullWhenMissing)
        {
            return Pk(r => r.EntrustSerialNo == entrustSerialNo, nullWhenMissing);
        }
        public List<ISpotEntrustCache> Get4(int insId) { return Rows(r => r.InsId == insId); }
    }

    public class RzrqEntrustCacheTable : CacheTable<IRzrqEntrustCache, RzrqEntrustCache>, IRzrqEntrustCacheTable
    {
        public RzrqEntrustCacheTable(TradingServer server) : base(server, "RzrqEntrust") { }
        public IRzrqEntrustCache GetPK(int entrustSerialNo) { return GetPK(entrustSerialNo, true); }
        public IRzrqEntrustCache GetPK(int entrustSerialNo, bool nullWhenMissing)
        {
            return Pk(r => r.EntrustSerialNo == entrustSerialNo, nullWhenMissing);
        }
        public List<IRzrqEntrustCache> Get1(int insId) { return Rows(r => r.InsId == insId); }
    }

    public class BulkEntrustCacheTable : CacheTable<IBulkEntrustCache, BulkEntrustCache>, IBulkEntrustCacheTable
    {
        public BulkEntrustCacheTable(TradingServer server) : base(server, "BulkEntrust") { }
        public IBulkEntrustCache GetPK(int entrustSerialNo, bool nullWhenMissing)
        {
            return Pk(r => r.EntrustSerialNo == entrustSerialNo, nullWhenMissing);
        }
    }

    public class SpotRealdealCacheTable : CacheTable<ISpotRealdealCache, SpotRealdealCache>, ISpotRealdealCacheTable
    {
        public SpotRealdealCacheTable(TradingServer server) : base(server, "SpotRealdeal") { }
        public List<ISpotRealdealCache> Get4(int entrustSerialNo) { return Rows(r => r.EntrustSerialNo == entrustSerialNo); }
    }

    public class RzrqRealdealCacheTable : CacheTable<IRzrqRealdealCache, RzrqRealdealCache>, IRzrqRealdealCacheTable
    {
        public RzrqRealdealCacheTable(TradingServer server) : base(server, "RzrqRealdeal") { }
    }

    public class SpotStrategyCacheTable : CacheTable<ISpotStrategyCache, SpotStrategyCache>, ISpotStrategyCacheTable
    {
        public SpotStrategyCacheTable(TradingServer server) : base(server, "SpotStrategy") { }
        public ISpotStrategyCache GetPK(int schemeCode, bool nullWhenMissing)
        {
            string key = schemeCode.ToString(CultureInfo.InvariantCulture);
            return Pk(r => r.SchemeCode.Trim() == key, nullWhenMissing);
        }
    }

    public class SpotPreCacheTable : CacheTable<ISpotPreCache, SpotPreCache>, ISpotPreCacheTable
    {
        public SpotPreCacheTable(TradingServer server) : base(server, "SpotPre") { }
        public ISpotPreCache GetPK(int schemeCode, bool nullWhenMissing)
        {
            string key = schemeCode.ToString(CultureInfo.InvariantCulture);
            return Pk(r => r.SchemeCode.Trim() == key, nullWhenMissing);
        }
    }

    public class AdviseCacheTable : CacheTable<IAdviseCache, AdviseCache>, IAdviseCacheTable
    {
        public AdviseCacheTable(TradingServer server) : base(server, "Advise") { }
    }

    public class AdviseStockCacheTable : CacheTable<IAdviseStockCache, AdviseStockCache>, IAdviseStockCacheTable
    {
        public AdviseStockCacheTable(TradingServer server) : base(server, "AdviseStock") { }
    }

    public class RzrqTradeStockTypeCacheTable : CacheTable<IRzrqTradeStockTypeCache, RzrqTradeStockTypeCache>, IRzrqTradeStockTypeCacheTable
    {
        public RzrqTradeStockTypeCacheTable(TradingServer server) : base(server, "RzrqTradeStockType") { }
    }

    public class SpotCommBusinessCacheTable : CacheTable<ISpotCommBusinessCache, SpotCommBusinessCache>, ISpotCommBusinessCacheTable
    {
        public SpotCommBusinessCacheTable(TradingServer server) : base(server, "SpotCommBusiness") { }
        public ISpotCommBusinessCache GetPK(int marketNo, int tradePlatform, int stockType, int entrustDirection, string blockType, bool nullWhenMissing)
        {
            return Pk(r => r.Matches(marketNo, tradePlatform, stockType, entrustDirection, blockType), nullWhenMissing);
        }
    }

    public class RzrqCommonBusinessCacheTable : CacheTable<IRzrqCommonBusinessCache, RzrqCommonBusinessCache>, IRzrqCommonBusinessCacheTable
    {
        public RzrqCommonBusinessCacheTable(TradingServer server) : base(server, "RzrqCommonBusiness") { }
        public IRzrqCommonBusinessCache GetPK(int marketNo, int tradePlatform, int stockType, int entrustDirection, string blockType, bool nullWhenMissing)
        {
            return Pk(r => r.Matches(marketNo, tradePlatform, stockType, entrustDirection, blockType), nullWhenMissing);
        }
    }

    /// <summary>Both readers in one: every table, loaded from the server when the reader is made.</summary>
    public class ClientCacheReader : AMF.Cache.EquityCache.IClientCacheReader
    {
        public ClientCacheReader(TradingServer server)
        {
            Stock = new StockCacheTable(server);
            Fund = new FundCacheTable(server);
            Asset = new AssetCacheTable(server);
            Combi = new CombiCacheTable(server);
            Market = new MarketCacheTable(server);
            EtfBaseInfo = new EtfBaseInfoCacheTable(server);
            EtfBaseInfoQuery = new EtfBaseInfoQueryCacheTable(server);
            Dictionary = new DictionaryCacheTable(server);
            EntrustDirectionDefine = new EntrustDirectionDefineCacheTable(server);
            SpotEntrust = new SpotEntrustCacheTable(server);
            RzrqEntrust = new RzrqEntrustCacheTable(server);
            BulkEntrust = new BulkEntrustCacheTable(server);
            SpotRealdeal = new SpotRealdealCacheTable(server);
            RzrqRealdeal = new RzrqRealdealCacheTable(server);
            SpotStrategy = new SpotStrategyCacheTable(server);
            SpotPre = new SpotPreCacheTable(server);
            Advise = new AdviseCacheTable(server);
            AdviseStock = new AdviseStockCacheTable(server);
            RzrqTradeStockType = new RzrqTradeStockTypeCacheTable(server);
            SpotCommBusiness = new SpotCommBusinessCacheTable(server);
            RzrqCommonBusiness = new RzrqCommonBusinessCacheTable(server);
        }

        public IStockCacheTable Stock { get; private set; }
        public IFundCacheTable Fund { get; private set; }
        public IAssetCacheTable Asset { get; private set; }
        public ICombiCacheTable Combi { get; private set; }
        public IMarketCacheTable Market { get; private set; }
        public IEtfBaseInfoCacheTable EtfBaseInfo { get; private set; }
        public IEtfBaseInfoQueryCacheTable EtfBaseInfoQuery { get; private set; }
        public IDictionaryCacheTable Dictionary { get; private set; }
        public IEntrustDirectionDefineCacheTable EntrustDirectionDefine { get; private set; }
        public ISpotEntrustCacheTable SpotEntrust { get; private set; }
        public IRzrqEntrustCacheTable RzrqEntrust { get; private set; }
        public IBulkEntrustCacheTable BulkEntrust { get; private set; }
        public ISpotRealdealCacheTable SpotRealdeal { get; private set; }
        public IRzrqRealdealCacheTable RzrqRealdeal { get; private set; }
        public ISpotStrategyCacheTable SpotStrategy { get; private set; }
        public ISpotPreCacheTable SpotPre { get; private set; }
        public IAdviseCacheTable Advise { get; private set; }
        public IAdviseStockCacheTable AdviseStock { get; private set; }
        public IRzrqTradeStockTypeCacheTable RzrqTradeStockType { get; private set; }
        public ISpotCommBusinessCacheTable SpotCommBusiness { get; private set; }
        public IRzrqCommonBusinessCacheTable RzrqCommonBusiness { get; private set; }
    }
}
