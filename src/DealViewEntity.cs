/*
 * Represents one spot trade as a leaf row of the deal tree, reading its columns from the cached
 * trade record in CacheItem. PrimaryKey is the trade serial number and ParentKey is the shared
 * Groupkey, which places the row under the DealGroupViewEntity with that key. Product, unit,
 * combination and market names come from reference caches fetched on first use and kept once
 * found, falling back to "-". FormatDealTime is shared with the group row, so both show times
 * alike.
 */
using System;
using System.Collections.Generic;
using O.EquityCommon;
using AMF.Cache.EquityCache;
using AMF.Cache;
using AMF.GlobalContext;
using O.BizControl.Spot;
using AMF.BizControlWF.GridControls;
using System.ComponentModel;
using IClientCacheReader = AMF.Cache.IClientCacheReader;

namespace O.Menu.Trade.StrategyMonitor
{
    /// <summary>
    /// Grid row for one spot trade, read straight from the cached trade record. Every
    /// column is computed on read, so a refreshed cache item shows up without copying fields.
    /// </summary>
    public class DealViewEntity : CacheTreeModelForEquity<ISpotRealdealCache>, IDealViewEntity
    {
        /// <summary>
        /// 主键
        /// </summary>
        public override string PrimaryKey
        {
            get
            {                
                // The trade serial number keys the row; the group node counts these same serials
                // for its "共N笔成交" text.
                return base.CacheItem.RealdealSerialNo.ToString();
            }           
        }

        /// <summary>
        /// 父键
        /// </summary>
        public override string ParentKey
        {
            get
            {
                // This matches the group node's PrimaryKey, which is also Groupkey, so the row
                // nests beneath it.
                return base.Groupkey;
            }
        }
        

       
        /// <summary>
        /// 成交序号
        /// </summary>
        [Browsable(true)]
        [DisplayName("成交序号")]       
        public string DealNo
        {
            get
            {
               
                return base.CacheItem.RealdealSerialNo.ToString();
            }
        }

        /// <summary>
        /// 成交时间
        /// </summary>
        [Browsable(true)]
        [DisplayName("成交时间")]        
        public string DealTime
        {
            get
            {
                 // The spot trade time is an HHmmss number, e.g. 93015 shows as "09:30:15".
                 return FormatDealTime(base.CacheItem.DealTime);
                
            }
        }

        /// <summary>
        /// 证券代码
        /// </summary>
        [Browsable(true)]
        [DisplayName("证券代码")]        
        public String StockCode
        {
            get
            {
                return base.CacheItem.ReportCode;
            }
        }

        /// <summary>
        /// Holds the stock name after the first non-empty lookup. An empty result is not kept, so
        /// the lookup repeats on the next read.
        /// </summary>
        string stockName;
        /// <summary>
        /// 证券名称
        /// </summary>
        [DisplayName("证券名称")]
        [Browsable(true)]
        public String StockName
        {
            get
            {
                if (!string.IsNullOrEmpty(stockName))
                    return stockName;
                else 
                {
                    stockName = DataHelper.GetStockName(CacheItem.MarketNo, CacheItem.ReportCode);
                    if (string.IsNullOrEmpty(stockName))
                        return string.Empty;
                    else
                        return stockName;
                }
               
            }           
        }

        /// <summary>
        ///委托方向
        /// </summary>
        [DisplayName("委托方向")]
        [Browsable(false)]
        public int EntrustDirect
        {
            get
            {                
                return base.CacheItem.EntrustDirection;
            }
        }


        /// <summary>
        /// 委托方向
        /// </summary>
        [Browsable(true)]
        [DisplayName("委托方向")]        
        public string EntrustDirection
        {
            get
            {
                // Looked up in the client dictionary on every read, keyed by the direction code as
                // text. Unlike the group row, there is no replacement of blank text with "多个".
                return GContext.Get<IClientCacheReader>().Dictionary.GetPK(610403, base.CacheItem.EntrustDirection.ToString(), false).SubDicName;
            }
        }

        /// <summary>
        /// 成交价格
        /// </summary>
        [Browsable(true)]
        [DisplayName("成交价格")]        
        public double DealPrice
        {
            get
            {               
                return base.CacheItem.DealPrice;
            }
        }

        /// <summary>
        /// 成交数量
        /// </summary>
        [DisplayName("成交数量")]
        [Browsable(true)]
        public double DealNum
        {
            get
            {                
                return base.CacheItem.DealAmount;
            }
        }

        /// <summary>
        /// 成交金额
        /// </summary>
        [DisplayName("成交金额")]
        [Browsable(true)]
        public double DealBalance
        {
            get
            {
                return base.CacheItem.DealBalance;
            }
        }

        /// <summary>
        /// 委托序号
        /// </summary>
        [Browsable(true)]
        [DisplayName("委托序号")]        
        public string EntrustNo
        {
            get
            {
                return base.CacheItem.EntrustSerialNo.ToString();
            }
        }

        /// <summary>
        /// 委托批号
        /// </summary>
        [DisplayName("委托批号")]
        [Browsable(true)]
        public string EntrustBatchNo
        {
            get
            {
                return base.CacheItem.BatchSerialNo.ToString();
            }
        }

        /// <summary>
        /// 指令序号
        /// </summary>
        [Browsable(true)]
        [DisplayName("指令序号")]      
        public string InsID
        {
            get
            {
                return base.CacheItem.InsId.ToString();
            }
        }

       /// <summary>
       /// 产品
       /// </summary>       
        [Browsable(false)]
        [DisplayName("产品")]        
        public int FundId
        {
            get
            {
                return base.CacheItem.FundId;
            }
        }

        /// <summary>
        /// 单元
        /// </summary>
        [DisplayName("单元")]
        [Browsable(false)]
        [TreeColumnShowSupportComboFloor(false)]
        public int AssetId
        {
            get 
            {
                return base.CacheItem.AssetId;
            }
        }

        /// <summary>
        /// 组合
        /// </summary>
        [DisplayName("组合")]
        [TreeColumnShowSupportComboFloor(true)]
        [Browsable(false)]
        public int CombiId
        {
            get
            {
                return base.CacheItem.CombiId;
            }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [DisplayName("产品名称")]
        [Browsable(true)]        
        public string FundName
        {
            get
            {
                // A missing product or a blank name shows "-", whereas the group row shows "多个"
                // for a missing cache entry.
                if (this.FundCache == null || string.IsNullOrWhiteSpace(this.FundCache.FundName))
                {
                    return ("-");
                }
                else
                {
                    return (this.FundCache.FundName);
                } 
            }
        }

        /// <summary>
        /// 单元名称
        /// </summary>        
        [Browsable(true)]
        [DisplayName("单元名称")]
        [TreeColumnShowSupportComboFloor(false)]
        public string AssetName
        {
            get
            {
                if (this.AssetCache == null || string.IsNullOrWhiteSpace(this.AssetCache.AssetName))
                {
                    return ("-");
                }
                else
                {
                    return (this.AssetCache.AssetName);
                } 
            }
        }

        /// <summary>
        /// 组合名称
        /// </summary>
        [DisplayName("组合名称")]
        [Browsable(true)]
        [TreeColumnShowSupportComboFloor(true)]
        public string CombiName
        {
            get
            {
                // Uses IsNullOrEmpty, so a whitespace-only combination name is shown as it is,
                // whereas the product and unit checks treat such a name as missing.
                if (this.CombiCache == null || string.IsNullOrEmpty(this.CombiCache.CombiName))
                {
                    return "-";
                }
                else
                {
                    return this.CombiCache.CombiName;
                } 

            }
        }

        /// <summary>
        /// 市场代码
        /// </summary>
        [Browsable(false)]
        [DisplayName("市场代码")]
        public int MarketNo
        {
            get
            {
                return base.CacheItem.MarketNo;
            }
        }

        /// <summary>
        /// 市场名称
        /// </summary>
        [Browsable(false)]
        [DisplayName("市场名称")]
        public string MarketName
        {
            get
            {
                if (this.MarketCache == null || string.IsNullOrEmpty(this.MarketCache.MarketName))
                {
                    return ("-");
                }
                else
                {
                    return (this.MarketCache.MarketName);
                }
            }
        }

        /// <summary>
        /// 总费用
        /// </summary>
        [DisplayName("总费用")]
        [Browsable(true)]
        public double TotalFee
        {
            get
            {
                return base.CacheItem.TotalFee;
            }
        }

        /// <summary>
        /// Fetched by FundId on first read and again whenever the held value is null or IsNull(),
        /// so an entry that appears later in the cache is picked up.
        /// </summary>
        IFundCache _fundCache;

        /// <summary>
        /// 产品缓存
        /// </summary>
        [DisplayName("产品缓存")]
        [Browsable(false)]
        public IFundCache FundCache
        {
            get
            {
                if (this._fundCache == null || this._fundCache.IsNull())
                {
                    this._fundCache = GContext.Get<IClientCacheReader>().Fund.GetPK(this.FundId,false);
                }
                return this._fundCache;
            }
        }

        /// <summary>
        /// Same refetch rule as _fundCache, keyed by AssetId.
        /// </summary>
        IAssetCache _assetCache;

        /// <summary>
        /// 单元缓存
        /// </summary>
        [DisplayName("单元缓存")]
        [Browsable(false)]
        public IAssetCache AssetCache
        {
            get
            {
                if (this._assetCache == null || this._assetCache.IsNull())
                {
                    this._assetCache = GContext.Get<IClientCacheReader>().Asset.GetPK(this.AssetId, false);
                }
                return this._assetCache;
            }
        }

        /// <summary>
        /// Same refetch rule as _fundCache, keyed by CombiId.
        /// </summary>
        private ICombiCache _combiCache;

        /// <summary>
        /// 组合缓存
        /// </summary>
        [Browsable(false)]
        [DisplayName("组合缓存")]
        public ICombiCache CombiCache
        {
            get
            {
                if (this._combiCache == null || this._combiCache.IsNull())
                {
                    this._combiCache = GContext.Get<IClientCacheReader>().Combi.GetPK(this.CombiId,false);
                }
                return _combiCache;
            }
        }

        /// <summary>
        /// Same refetch rule as _fundCache, keyed by MarketNo.
        /// </summary>
        private IMarketCache _marketCache;

        /// <summary>
        /// 市场缓存
        /// </summary>
        [Browsable(false)]
        [DisplayName("市场缓存")]
        public IMarketCache MarketCache
        {
            get
            {
                if (this._marketCache == null || this._marketCache.IsNull())
                {
                    _marketCache = GContext.Get<IClientCacheReader>().Market.GetPK(this.MarketNo, false);
                }
                return _marketCache;
            }
        }

        IStockCache _stock;

        /// <summary>
        /// 板块类型
        /// </summary>
        [DisplayName("板块类型")]
        [TreeBrowsable(true)]
        public string BoardBlockType
        {
            get
            {
                // The stock is fetched by market and code, then reused until it is null or
                // IsNull(). GetBoardBlockTypeStr receives it even when the lookup found nothing.
                if (this._stock == null || this._stock.IsNull())
                {
                    _stock = CommFunc.getStockCache(MarketNo, StockCode);
                }

                return CommFunc.GetBoardBlockTypeStr(_stock);
            }
        }
        /// <summary>
        /// 格式化成交时间（HHmmss → HH:mm:ss）
        /// </summary>
        internal static string FormatDealTime(int time)
        {
            // Integer division splits the HHmmss number, so 143005 gives 14, 30 and 5, shown as
            // "14:30:05". D2 pads each part to two digits. DealGroupViewEntity.setDealTime also
            // uses this.
            return string.Format("{0:D2}:{1:D2}:{2:D2}", time / 10000, time / 100 % 100, time % 100);
        }

        /// <summary>
        /// A leaf row needs no precomputation; aggregation happens in the group node's SetValue.
        /// </summary>
        public override void SetValue()
        {
           
        }
    }
}
