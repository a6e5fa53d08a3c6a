// Stand-in for the client framework's cache tables and readers (AMF.Cache, AMF.Cache.EquityCache,
// AMF.Cache.Query): one table a kind of record, with the look-ups the menu code calls.
// GetPK(key...) answers null when the key is missing; GetPK(key..., false) answers an empty record
// whose IsNull() is true.
using System;
using System.Collections.Generic;
using AMF.Cache.EquityCache;
using AMF.Cache.Query;

namespace AMF.Cache
{
    public interface IStockCacheTable : ICacheTable<IStockCache>
    {
        IStockCache GetPK(string reportCode, int marketNo, bool nullWhenMissing);
    }

    public interface IFundCacheTable : ICacheTable<IFundCache>
    {
        IFundCache GetPK(int fundId, bool nullWhenMissing);
    }

    public interface IAssetCacheTable : ICacheTable<IAssetCache>
    {
        IAssetCache GetPK(int assetId, bool nullWhenMissing);
    }

    public interface ICombiCacheTable : ICacheTable<ICombiCache>
    {
        ICombiCache GetPK(int combiId, bool nullWhenMissing);
    }

    public interface IMarketCacheTable : ICacheTable<IMarketCache>
    {
        IMarketCache GetPK(int marketNo, bool nullWhenMissing);
    }

    public interface IEtfBaseInfoCacheTable : ICacheTable<IEtfBaseInfoCache>
    {
        IEtfBaseInfoCache GetPK(int marketNo, string reportCode, bool nullWhenMissing);
    }

    public interface IDictionaryCacheTable : ICacheTable<IDictionaryCache>
    {
        IDictionaryCache GetPK(int dictionaryNo, string subDicCode);
        IDictionaryCache GetPK(int dictionaryNo, string subDicCode, bool nullWhenMissing);
    }

    public interface IEntrustDirectionDefineCacheTable : ICacheTable<IEntrustDirectionDefineCache>
    {
        IEntrustDirectionDefineCache GetPK(int entrustDirection, bool nullWhenMissing);
    }

    /// <summary>The client's cache reader: every table the menu code reads.</summary>
    public interface IClientCacheReader
    {
        IStockCacheTable Stock { get; }
        IFundCacheTable Fund { get; }
        IAssetCacheTable Asset { get; }
        ICombiCacheTable Combi { get; }
        IMarketCacheTable Market { get; }
        IEtfBaseInfoCacheTable EtfBaseInfo { get; }
        IEtfBaseInfoQueryCacheTable EtfBaseInfoQuery { get; }
        IDictionaryCacheTable Dictionary { get; }
        IEntrustDirectionDefineCacheTable EntrustDirectionDefine { get; }
        ISpotEntrustCacheTable SpotEntrust { get; }
        IRzrqEntrustCacheTable RzrqEntrust { get; }
        IBulkEntrustCacheTable BulkEntrust { get; }
        ISpotRealdealCacheTable SpotRealdeal { get; }
        IRzrqRealdealCacheTable RzrqRealdeal { get; }
        ISpotStrategyCacheTable SpotStrategy { get; }
        ISpotPreCacheTable SpotPre { get; }
        IAdviseCacheTable Advise { get; }
        IAdviseStockCacheTable AdviseStock { get; }
        IRzrqTradeStockTypeCacheTable RzrqTradeStockType { get; }
        ISpotCommBusinessCacheTable SpotCommBusiness { get; }
        IRzrqCommonBusinessCacheTable RzrqCommonBusiness { get; }
    }
}

namespace AMF.Cache.Query
{
    public interface IEtfBaseInfoQueryCacheTable : ICacheTable<IEtfBaseInfoQueryCache>
    {
        IEtfBaseInfoQueryCache GetPK(int marketNo, string reportCode, bool nullWhenMissing);
    }
}

namespace AMF.Cache.EquityCache
{
    public interface ISpotEntrustCacheTable : ICacheTable<ISpotEntrustCache>
    {
        ISpotEntrustCache GetPK(int entrustSerialNo, bool nullWhenMissing);
        /// <summary>The orders of an instruction.</summary>
        List<ISpotEntrustCache> Get4(int insId);
    }

    public interface IRzrqEntrustCacheTable : ICacheTable<IRzrqEntrustCache>
    {
        IRzrqEntrustCache GetPK(int entrustSerialNo);
        IRzrqEntrustCache GetPK(int entrustSerialNo, bool nullWhenMissing);
        /// <summary>The orders of an instruction.</summary>
        List<IRzrqEntrustCache> Get1(int insId);
    }

    public interface IBulkEntrustCacheTable : ICacheTable<IBulkEntrustCache>
    {
        IBulkEntrustCache GetPK(int entrustSerialNo, bool nullWhenMissing);
    }

    public interface ISpotRealdealCacheTable : ICacheTable<ISpotRealdealCache>
    {
        /// <summary>The deals of an order.</summary>
        List<ISpotRealdealCache> Get4(int entrustSerialNo);
    }

    public interface IRzrqRealdealCacheTable : ICacheTable<IRzrqRealdealCache>
    {
    }

    public interface ISpotStrategyCacheTable : ICacheTable<ISpotStrategyCache>
    {
        ISpotStrategyCache GetPK(int schemeCode, bool nullWhenMissing);
    }

    public interface ISpotPreCacheTable : ICacheTable<ISpotPreCache>
    {
        ISpotPreCache GetPK(int schemeCode, bool nullWhenMissing);
    }

    public interface IAdviseCacheTable : ICacheTable<IAdviseCache>
    {
    }

    public interface IAdviseStockCacheTable : ICacheTable<IAdviseStockCache>
    {
    }

    public interface IRzrqTradeStockTypeCacheTable : ICacheTable<IRzrqTradeStockTypeCache>
    {
    }

    public interface ISpotCommBusinessCacheTable : ICacheTable<ISpotCommBusinessCache>
    {
        ISpotCommBusinessCache GetPK(int marketNo, int tradePlatform, int stockType, int entrustDirection, string blockType, bool nullWhenMissing);
    }

    public interface IRzrqCommonBusinessCacheTable : ICacheTable<IRzrqCommonBusinessCache>
    {
        IRzrqCommonBusinessCache GetPK(int marketNo, int tradePlatform, int stockType, int entrustDirection, string blockType, bool nullWhenMissing);
    }

    /// <summary>The equity cache reader: the same tables as AMF.Cache.IClientCacheReader.</summary>
    public interface IClientCacheReader : AMF.Cache.IClientCacheReader
    {
    }
}
