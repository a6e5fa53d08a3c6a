/*
 * Presents one spot trade fill, read from an ISpotRealdealCache item, as a grid row. Each visible
 * property carries the column title, width, color, font and number format the grid uses, and most
 * of them simply read a field of CacheItem. A few columns need other caches reached through
 * GContext: the entrust cache supplies the instruction and scheme numbers, and the stock and ETF
 * caches supply the security name and the DealNum conversion. Lookups that are reused are kept in
 * private fields. They are fetched again only when the held object is null or reports IsNull().
 */
using AMF.BizControlWF.GridControls;
using AMF.Cache.EquityCache;
using System.ComponentModel;
using AMF.Common;
using AMF.Cache;
using AMF.GlobalContext;
using AMF.ThemeWF.Skin;
using O.EquityCommon;
using IClientCacheReader = AMF.Cache.IClientCacheReader;



namespace O.Menu.Trade.StrategyMonitor
{
    //详细(成交明细)
    public class DetailEntity : CacheViewModel<ISpotRealdealCache>
    {
        /// <summary>
        /// 成交序号
        /// </summary>       
        [ColumnFont(true)]
        [ColumnWidth(80, -1, -1, true)]
        [DisplayName("成交序号")]
        [Browsable(true)]
        public int DetailSequnce
        {
            get
            {
                // Reads the fill's own serial number; EntrustSerialNo below links the fill to the
                // entrust it belongs to.
                return CacheItem.RealdealSerialNo;
            } 
        }

        /// <summary>
        /// 委托序号
        /// </summary>
        [DisplayName("委托序号")]
        [ColumnWidth(80, -1, -1, true)]       
        [ColumnFont(true)]
        [Browsable(true)]
        public int EntrustSerialNo
        {
            get
            {
                return CacheItem.EntrustSerialNo;
            }
        }

        /// <summary>
        /// 指令序号
        /// </summary> 
        [Browsable(true)]
        [ColumnWidth(80, -1, -1, true)]
        [DisplayName("指令序号")]
        [ColumnFont(true)]
        public int InsNo
        {
            get
            {
                // The instruction number is not on the fill itself, so it is taken from the
                // entrust record keyed by EntrustSerialNo. This uses the equity-specific reader
                // rather than the AMF.Cache reader aliased at the top of the file. The lookup runs
                // on every read and is not cached.
                ISpotEntrustCache entrustCache = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotEntrust.GetPK(CacheItem.EntrustSerialNo, false);
                return entrustCache.InsId;
            }
        }

        /// <summary>
        /// 证券代码
        /// </summary>
        [Browsable(true)]
        [DisplayName("证券代码")]
        [ColumnWidth(80, -1, -1, true)]
        [ColumnColor(OSkinManager.ColorSetEnum.FGCOLOR_MULTIVAL_DETAIL_GB, 0, 0, 0)]
        [ColumnFont(true)]
        public string StockCode
        {
            get
            {
                return CacheItem.ReportCode;
            }
        }

        /// <summary>
        /// Holds the security name once a lookup returns a non-empty value; while it stays null or
        /// empty, every read of StockName repeats the lookup.
        /// </summary>
        string stockName;

        /// <summary>
        /// 证券名称
        /// </summary>
        [DisplayName("证券名称")]
        [ColumnWidth(80, -1, -1, true)]   
        [ColumnColor(OSkinManager.ColorSetEnum.FGCOLOR_MULTIVAL_SA, 0, 0, 0)]
        [Browsable(true)]
        public string StockName
        {
            get
            {
                if (!string.IsNullOrEmpty(stockName))
                    return stockName;
                else
                {
                    // Looked up by market number and report code. A null or empty result is
                    // returned as string.Empty and leaves the field unset, so a later read tries
                    // the helper again.
                    stockName = DataHelper.GetStockName(CacheItem.MarketNo, CacheItem.ReportCode);
                    if (string.IsNullOrEmpty(stockName))
                        return string.Empty;
                    else
                        return stockName;
                }

            }
        }

        /// <summary>
        /// Kept between reads of EtfBase; replaced when null or when the held cache object reports
        /// IsNull().
        /// </summary>
        IEtfBaseInfoCache _etfBaseInfo;
        /// <summary>
        /// ETF基本信息缓存类
        /// </summary>
        [Browsable(false)]
        [DisplayName("ETF基本信息缓存类")]       
        public IEtfBaseInfoCache EtfBase
        {
            get
            {
                if(_etfBaseInfo ==null || this._etfBaseInfo.IsNull())
                {
                    // Keyed by market number then report code, the same pair this row shows.
                    _etfBaseInfo = GContext.Get<IClientCacheReader>().EtfBaseInfo.GetPK(CacheItem.MarketNo, CacheItem.ReportCode,false);
                }

                return _etfBaseInfo;
            }
        }

        IEtfBaseInfoQueryCache _etfBaseInfo2;
        /// <summary>
        /// ETF基本信息
        /// </summary>
        [Browsable(false)]
        [DisplayName("ETF基本信息")]
        public IEtfBaseInfoQueryCache EtfBaseInfo2
        {
            get
            {
                string ReportCode = "";
                // Runs a Find over the ETF base info cache on every read, looking for an entry in
                // the same market whose EtfCode1 equals this fill's report code. When one is
                // found, its own ReportCode is used; with no match, the fill's code is used as is.
                IEtfBaseInfoCache etfBaseInfo = GContext.Get<IClientCacheReader>().EtfBaseInfo.Find(IsEtfForThisCode);

                if (etfBaseInfo == null || etfBaseInfo.IsNull())
                {
                    ReportCode = CacheItem.ReportCode;
                }
                else
                {
                    ReportCode = etfBaseInfo.ReportCode;
                }

                // The code resolved above matters only when a fresh query row is fetched. Once a
                // non-empty row is held, later reads keep it and only refresh its access time,
                // even if the resolved code would now differ.
                if (_etfBaseInfo2 == null || this._etfBaseInfo2.IsNull())
                {
                    _etfBaseInfo2 = GContext.Get<IClientCacheReader>().EtfBaseInfoQuery.GetPK(CacheItem.MarketNo, ReportCode, false);
                }
                else
                {
                    _etfBaseInfo2.RefreshAccessTime();
                }                

                return _etfBaseInfo2;
            }
        }

        /// <summary>
        /// Predicate for the Find above; it compares against the current CacheItem each time it is
        /// called.
        /// </summary>
        bool  IsEtfForThisCode(IEtfBaseInfoCache p)
        {
            return p.MarketNo == CacheItem.MarketNo && p.EtfCode1 == CacheItem.ReportCode;
        }

        /// <summary>
        /// Cached like _etfBaseInfo; DealNum reads its StockType on every call.
        /// </summary>
        IStockCache _stock;
        /// <summary>
        /// 证券资料缓存类
        /// </summary>
        [DisplayName("证券资料缓存类")]
        [Browsable(false)]
        public IStockCache Stock
        {
            get
            {
                if (_stock == null || this._stock.IsNull())
                {
                    // The key order here is report code then market number, the reverse of the ETF
                    // lookups above.
                    _stock = GContext.Get<IClientCacheReader>().Stock.GetPK(this.CacheItem.ReportCode, this.CacheItem.MarketNo, false);
                }
                return _stock;
            }
        }

        /// <summary>
        /// 委托方向
        /// </summary>
        [Browsable(true)]
        [DisplayName("委托方向")]
        [CellDictionary(610403)]
        [EntrustDirectionCellColor]
        [ColumnWidth(80, -1, -1, true)]
        public int EntrustDirect
        {
            get
            {
                return CacheItem.EntrustDirection;
            }
        }
        /// <summary>
        /// 成交价格
        /// </summary>
        [DisplayName("成交价格")]
        [Browsable(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.F, "{0:N3}")]
        [ColumnColor(OSkinManager.ColorSetEnum.FGCOLOR_MULTIVAL_SELLQ1, 0, 0, 0)]
        [ColumnFont(true)]
        [ColumnWidth(80, -1, -1, true)]
        public double DealPrice
        {
            get
            {
                return CacheItem.DealPrice;
            }
        }
        /// <summary>
        /// 成交数量
        /// </summary>
        [DisplayName("成交数量")]
        [ColumnWidth(80, -1, -1, true)]          
        [Browsable(true)]
        [ColumnFont(true)]
        [ColumnColor(OSkinManager.ColorSetEnum.FGCOLOR_MULTIVAL_BUYQ1, 0, 0, 0)]
        [CellNumberDisplayFormat(NumberDisplayFormat.F, "{0:N0}")]
        public double DealNum
        {
            get
            {
                // Only the listed StockType codes combined with entrust direction 26 or 27 convert
                // the quantity into ETF report units. Stock is read first, and EtfBaseInfo2 is
                // reached only when both conditions hold, because || and && short-circuit.
                if ((Stock.StockType == 55 || Stock.StockType == 58 || Stock.StockType == 57 || Stock.StockType == 82 || 
                    Stock.StockType == 83 || Stock.StockType == 84) && (EntrustDirect == 26 || 
                    EntrustDirect == 27))
                {
                   // Divides the raw dealt amount by the ETF report unit, e.g. 300000 dealt with a
                   // unit of 100000 gives 3. A unit of 0 yields 0 instead of the infinity or NaN a
                   // double division would produce.
                   return EtfBaseInfo2.EtfReportUnit != 0 ? CacheItem.DealAmount / EtfBaseInfo2.EtfReportUnit : 0;
                }
                else
                {
                    // All other fills show the cache's DealAmount unchanged.
                    return CacheItem.DealAmount;
                }
            }
        }
        /// <summary>
        /// 成交金额
        /// </summary>
        [DisplayName("成交金额")]
        [ColumnWidth(80, -1, -1, true)]
        [Browsable(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.F, "{0:N2}")]
        [ColumnFont(true)]
        [ColumnColor(OSkinManager.ColorSetEnum.FGCOLOR_MULTIVAL_BIDQ1, 0, 0, 0)]
        public double DealAmount
        {
            get
            {
                // This column named DealAmount shows the cache's DealBalance, while the cache's
                // DealAmount feeds DealNum above; keep the two apart when editing.
                return CacheItem.DealBalance;
            }
        }
        /// <summary>
        ///成交时间
        /// </summary>
        [DisplayName("成交时间")]
        [Browsable(true)]
        [ColumnWidth(80, -1, -1, true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Time, "{0:N2}")]
        public int DealTime
        {
            get
            {
                // Passed through as an int and rendered by the grid's Time number format rather
                // than converted here.
                return CacheItem.DealTime;
            }  
        }
        /// <summary>
        /// 产品
        /// </summary>   
        [DisplayName("产品")]
        [CellTranslate(typeof(IFundCacheTable), "FundName", new string[] { "FundId" })]
        [ColumnWidth(150, -1, -1, true)]
        [Browsable(true)]
        public int FundId
        {
            get
            {
               
                // The raw id is exposed; CellTranslate has the grid show the matching FundName
                // from IFundCacheTable instead.
                return CacheItem.FundId;
            }
        }

        /// <summary>
        /// 单元
        /// </summary>
        [DisplayName("单元")]
        [ColumnWidth(150, -1, -1, true)]
        [Browsable(true)]
        [CellTranslate(typeof(IAssetCacheTable), "AssetName", new string[] { "AssetId" })]
        [ColumnShowSupportComboFloor(false)]
        public int AssetId
        {
            get
            {
                
                // The raw id is exposed; the grid shows the AssetName looked up in
                // IAssetCacheTable by AssetId.
                return CacheItem.AssetId;               
            }
        }
       
        /// <summary>
        /// 组合
        /// </summary>
        [DisplayName("组合")]
        [ColumnWidth(150, -1, -1, true)]
        [Browsable(true)]
        [ColumnShowSupportComboFloor(true)]
        [CellTranslate(typeof(ICombiCacheTable), "CombiName", new string[] { "ComboId" })]
        public int ComboId
        {
            get
            {               
                // Shown as CombiName from ICombiCacheTable; the translate key is named ComboId
                // while the cache field read here is CombiId.
                return CacheItem.CombiId;
            }
        }

         /// <summary>
        /// 委托批号
        /// </summary>
        [DisplayName("委托批号")]
        [Browsable(false)]
        public int EntrustBatchNo
        {
            get
            {
                return CacheItem.BatchSerialNo;
            }
        }

        /// <summary>
        /// 委托序号
        /// </summary>
        [DisplayName("委托序号")]
        [Browsable(false)]
        public int EntrustNo
        {
            get
            {
                // Same value as EntrustSerialNo above, exposed under another name and hidden from
                // the grid.
                return CacheItem.EntrustSerialNo;
            }
        }

       
        /// <summary>
        /// 策略方案号
        /// </summary>
        [DisplayName("策略方案号")]
        [Browsable(false)]
        public string SchemeNo
        {
            get
            {
   
                // Same entrust lookup as InsNo, again repeated on each read.
                ISpotEntrustCache spotEntrustCache  = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotEntrust.GetPK(CacheItem.EntrustSerialNo, false);
                if(spotEntrustCache !=null)
                {
                    return spotEntrustCache.SchemeCode;
                }

                // When no entrust record is returned, the column shows a dash.
                return "-";
            }
        }
        /// <summary>
        /// Empty override: every column is computed on read from CacheItem or a related cache, so
        /// there is nothing to copy in.
        /// </summary>
        public override void SetValue()
        {            
           
        }
    }


}
