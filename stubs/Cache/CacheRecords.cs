// Stand-in for the client framework's cache records (AMF.Cache, AMF.Cache.EquityCache): the record
// interfaces the menu code reads, with the properties it reads. The rows come from the
// trading-server stand-in (Stubs.Server.TradingServer) through the tables in CacheTables.cs.
using System;

namespace AMF.Cache
{
    /// <summary>Security (key: report code + market).</summary>
    public interface IStockCache : ICacheItem
    {
        string ReportCode { get; }
        int MarketNo { get; }
        string StockName { get; }
        int StockType { get; }
        char BoardType { get; }
    }

    /// <summary>Product (key: fund id).</summary>
    public interface IFundCache : ICacheItem
    {
        string FundName { get; }
        char FundManageType { get; }
        char IsMomFund { get; }
    }

    /// <summary>Asset unit (key: asset id).</summary>
    public interface IAssetCache : ICacheItem
    {
        string AssetName { get; }
        char AssetManageType { get; }
    }

    /// <summary>Combination (key: combi id).</summary>
    public interface ICombiCache : ICacheItem
    {
        string CombiName { get; }
    }

    /// <summary>Market (key: market number).</summary>
    public interface IMarketCache : ICacheItem
    {
        int MarketNo { get; }
        string MarketName { get; }
    }

    /// <summary>ETF basic data (key: market + report code).</summary>
    public interface IEtfBaseInfoCache : ICacheItem
    {
        int MarketNo { get; }
        string ReportCode { get; }
        string EtfCode1 { get; }
    }

    /// <summary>ETF query data (key: market + report code).</summary>
    public interface IEtfBaseInfoQueryCache : ICacheItem
    {
        double EtfReportUnit { get; }
        void RefreshAccessTime();
    }

    /// <summary>Data dictionary entry (key: dictionary number + sub code).</summary>
    public interface IDictionaryCache : ICacheItem
    {
        int DictionaryNo { get; }
        string SubDicCode { get; }
        string SubDicName { get; }
    }

    /// <summary>Entrust direction definition (key: direction number).</summary>
    public interface IEntrustDirectionDefineCache : ICacheItem
    {
        string EntrustDirectionName { get; }
    }
}

namespace AMF.Cache.EquityCache
{
    /// <summary>The fields that every order record has (spot, margin and basket orders).</summary>
    public interface IOrderFields : ICacheItem
    {
        int EntrustSerialNo { get; }
        int BatchSerialNo { get; }
        int InsId { get; }
        int OperatorNo { get; }
        int TradeInterfaceType { get; }
        int FundId { get; }
        int AssetId { get; }
        int CombiId { get; }
        int MarketNo { get; }
        string ReportCode { get; }
        int EntrustDirection { get; }
        char EntrustPriceType { get; }
        double EntrustPrice { get; }
        double EntrustAmount { get; }
        char EntrustStatus { get; }
        int EntrustTime { get; }
        string RevokeCause { get; }
    }

    /// <summary>The fields that the spot and the margin orders have beyond those.</summary>
    public interface IStrategyOrderFields : IOrderFields
    {
        int InsStockId { get; }
        int AdviceNo { get; }
        string SchemeCode { get; }
        string SchemeInsCode { get; }
        double EntrustBalance { get; }
        double CancelAmount { get; }
        double TotalDealAmount { get; }
        double TotalDealBalance { get; }
    }

    /// <summary>Spot order (key: entrust serial number).</summary>
    public interface ISpotEntrustCache : IStrategyOrderFields
    {
        int ArbitrageSerialNo { get; }
    }

    /// <summary>Margin order (key: entrust serial number).</summary>
    public interface IRzrqEntrustCache : IStrategyOrderFields
    {
    }

    /// <summary>Basket order (key: entrust serial number).</summary>
    public interface IBulkEntrustCache : IOrderFields
    {
        double BusinAmount { get; }
        double BusinBalance { get; }
    }

    /// <summary>The fields of a deal, shared by the spot and margin deals.</summary>
    public interface IRealdealFields : ICacheItem
    {
        int RealdealSerialNo { get; }
        int EntrustSerialNo { get; }
        int BatchSerialNo { get; }
        int InsId { get; }
        string SchemeCode { get; }
        int OperatorNo { get; }
        int TradeInterfaceType { get; }
        int FundId { get; }
        int AssetId { get; }
        int CombiId { get; }
        int MarketNo { get; }
        string ReportCode { get; }
        int EntrustDirection { get; }
        double DealPrice { get; }
        double DealAmount { get; }
        double DealBalance { get; }
        double TotalFee { get; }
    }

    /// <summary>Spot deal (key: deal serial number); DealTime is HHmmss.</summary>
    public interface ISpotRealdealCache : IRealdealFields
    {
        int DealTime { get; }
    }

    /// <summary>Margin deal (key: deal serial number).</summary>
    public interface IRzrqRealdealCache : IRealdealFields
    {
        DateTime DealTime { get; }
    }

    /// <summary>Strategy (key: scheme code, a number).</summary>
    public interface ISpotStrategyCache : ICacheItem
    {
        string SchemeCode { get; }
        int TradeInterfaceType { get; }
        int AssetId { get; }
        int CombiId { get; }
        int OperatorNo { get; }
    }

    /// <summary>Strategy pre-set (key: scheme code, a number).</summary>
    public interface ISpotPreCache : ICacheItem
    {
    }

    /// <summary>Investment advice.</summary>
    public interface IAdviseCache : ICacheItem
    {
        int AdviceNo { get; }
        int SchemeId { get; }
        int SchemeSerialNo { get; }
        int InsId { get; }
        int BatchSerialNo { get; }
        int TradeInterfaceType { get; }
        int DirectOperator { get; }
    }

    /// <summary>Advice security.</summary>
    public interface IAdviseStockCache : ICacheItem
    {
    }

    /// <summary>Margin tradeable stock types.</summary>
    public interface IRzrqTradeStockTypeCache : ICacheItem
    {
        int MarketNo { get; }
        int StockType { get; }
        string PriceUnit { get; }
        string QuantityUnit { get; }
    }

    /// <summary>Spot business rule (key: market, platform, stock type, direction, block type).</summary>
    public interface ISpotCommBusinessCache : ICacheItem
    {
        bool SupportModifyEntrust { get; }
    }

    /// <summary>Margin business rule (key: market, platform, stock type, direction, block type).</summary>
    public interface IRzrqCommonBusinessCache : ICacheItem
    {
        bool SupportModifyEntrust { get; }
    }
}

