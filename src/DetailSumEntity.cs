/*
 * Shows one grid row that summarises a group of spot deal records held in base.Detail. Code,
 * market, direction and price come from the first record in the group, which is cached in
 * _defaultValue. Quantity and amount are summed over all records each time they are read. Stock,
 * ETF base and ETF query records are fetched through client cache readers from GContext and kept
 * in fields. They are fetched again when the field is null or reports IsNull(). SetValue does
 * nothing, so every column is computed in its property getter.
 */
using AMF.Cache;
using AMF.Cache.EquityCache;
using AMF.GlobalContext;
using O.EquityCommon;
using System.ComponentModel;
using System.Linq;
using AMF.BizControlWF.GridControls;

namespace O.Menu.Trade.StrategyMonitor
{
    public class DetailSumEntity : CacheGroupViewModel<ISpotRealdealCache>
    {

        /// <summary>
        /// Each of the three cache fields is filled lazily by its matching property.
        /// </summary>
        IEtfBaseInfoCache _etfBaseInfo;
        IEtfBaseInfoQueryCache _etfBaseInfo2;
        IStockCache _stock;
        /// <summary>
        /// If the lookup gives null or empty, the cache stays empty, so the next read looks the
        /// name up again.
        /// </summary>
        string stockName;

        [Browsable(true)]
        [ColumnFont(true)]
        [DisplayName("证券代码")]
        [ColumnColor(AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.AuxSub3, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default)]
        public string ReportCode
        {
            get { return DefaultValue == null ? string.Empty : (DefaultValue.ReportCode == null ? "" : DefaultValue.ReportCode); }
        }
        [Browsable(true)]
        [DisplayName("证券名称")]
        [ColumnColor(AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.AuxSub2, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default)]
        public string StockName
        {
            get
            {
                if (string.IsNullOrEmpty(stockName))
                {
                    stockName = DataHelper.GetStockName(DefaultValue.MarketNo, DefaultValue.ReportCode);
                    return string.IsNullOrEmpty(stockName) ? string.Empty : stockName;
                }
                else
                    return stockName;
            }

        }
        [Browsable(false)]
        [DisplayName("市场")]
        public int MarketCode
        {
            get { return DefaultValue == null ? 0 : DefaultValue.MarketNo; }
        }
        [DisplayName("ETF基本信息缓存类")]
        [Browsable(false)]
        public IEtfBaseInfoCache EtfBase
        {
            get
            {
                // The ETF record is keyed by market first, then code.
                if (_etfBaseInfo == null || _etfBaseInfo.IsNull())
                {
                    _etfBaseInfo = GContext.Get<AMF.Cache.IClientCacheReader>().EtfBaseInfo.GetPK(MarketCode, ReportCode, false);
                }
                return _etfBaseInfo;
            }
        }
        [Browsable(false)]
        [DisplayName("ETF基本信息")]
        public IEtfBaseInfoQueryCache EtfBaseInfo2
        {
            get
            {
                string reportCode = "";
                // Finds an ETF whose EtfCode1 equals this row's code and swaps in that ETF's
                // ReportCode, so a secondary code resolves to the main ETF code. If no ETF
                // matches, the row's own code is used.
                var etfBaseInfo = GContext.Get<AMF.Cache.IClientCacheReader>().EtfBaseInfo.Find(p => (p.MarketNo == MarketCode) && (p.EtfCode1 == ReportCode));
                if (etfBaseInfo == null || etfBaseInfo.IsNull())
                    reportCode = ReportCode;
                else
                    reportCode = etfBaseInfo.ReportCode;

                // The code resolved above matters only when the query record is fetched. Once a
                // record is cached, the getter only refreshes its access time, but the Find above
                // still runs on every read.
                if (_etfBaseInfo2 == null || _etfBaseInfo2.IsNull())
                {
                    _etfBaseInfo2 = GContext.Get<AMF.Cache.IClientCacheReader>().EtfBaseInfoQuery.GetPK(MarketCode, reportCode, false);
                }
                else
                {
                    _etfBaseInfo2.RefreshAccessTime();
                }
                return _etfBaseInfo2;
            }
        }
        [Browsable(false)]
        [DisplayName("证券资料缓存类")]
        public IStockCache Stock
        {
            get
            {
                if (_stock == null || _stock.IsNull())
                {
                    // This GetPK takes code before market, the reverse of the ETF lookups.
                    _stock = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(ReportCode, MarketCode, false);
                }
                return _stock;
            }
        }
        [DisplayName("委托方向")]
        [EntrustDirectionCellColor]
        [CellDictionary(610403, new string[]{}, new string[]{})]
        [Browsable(true)]
        public int EntrustDirect
        {
            get { return DefaultValue == null ? 0 : DefaultValue.EntrustDirection; }
        }
        [Browsable(true)]
        [ColumnFont(true)]
        [CellNumberDisplayFormat(AMF.Common.NumberDisplayFormat.Decimal, "{0:N0}", AMF.Common.RoundMode.Default)]
        [ColumnColor(AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Active2, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default)]
        [DisplayName("成交数量")]
        public double DealNum
        {
            get
            {
                // On each record, DealAmount is the quantity, not the money amount. The money sum
                // is the DealAmount property below, which adds up DealBalance.
                double dealNum = base.Detail.Sum(p => p.DealAmount);
                // For these stock types, when the direction is 26 or 27, the total is converted
                // into ETF report units. Example: 300000 summed with an EtfReportUnit of 100000
                // gives 3. A unit of 0 gives 0 instead of dividing. Both conditions must hold, and
                // Stock is read on every call, which may trigger a fetch.
                if ((Stock.StockType == 55) ||
                    (Stock.StockType == 58) ||
                    (Stock.StockType == 57) ||
                    (Stock.StockType == 82) ||
                    (Stock.StockType == 83) ||
                    (Stock.StockType == 84))
                {
                    if (EntrustDirect == 26 ||
                        EntrustDirect == 27)
                    {
                        dealNum = EtfBaseInfo2.EtfReportUnit == 0 ? 0 : dealNum / EtfBaseInfo2.EtfReportUnit;
                    }
                }
                return dealNum;

            }
        }

        [Browsable(false)]
        [ColumnFont(true)]
        [DisplayName("成交价格")]
        [CellNumberDisplayFormat(AMF.Common.NumberDisplayFormat.Decimal, "{0:N3}", AMF.Common.RoundMode.Default)]
        [ColumnColor(AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Text5, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default)]
        public double DealPrice
        {
            get { return DefaultValue == null ? 0 : DefaultValue.DealPrice; }
        }
        [Browsable(true)]
        [ColumnFont(true)]
        [CellNumberDisplayFormat(AMF.Common.NumberDisplayFormat.Decimal, "{0:N2}", AMF.Common.RoundMode.Default)]
        [ColumnColor(AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Active4, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default)]
        [DisplayName("成交金额")]
        public double DealAmount
        {
            // Recomputed over every record on each read, so it follows changes in Detail.
            get { return base.Detail.Sum(p => p.DealBalance); }
        }

        [Browsable(true)]
        [ColumnFont(true)]
        [CellNumberDisplayFormat(AMF.Common.NumberDisplayFormat.Decimal, "{0:N3}", AMF.Common.RoundMode.Default)]
        [ColumnColor(AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Text5, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default, AMF.ThemeWF.Skin.OSkinManager.ColorSetEnum.Default)]
        [DisplayName("成交均价")]
        public double DealAvgPrice
        {
            get
            {
                double dealBalanceSum = 0;
                double dealAmountSum = 0;

                // The average is weighted by quantity over every fill of each entrust in the
                // group, looked up by EntrustSerialNo (once per entrust, however many of its rows
                // the group holds), not over the summed rows. Example: 100 at 10.00 and 300 at
                // 10.40 gives (1000 + 3120) / 400 = 10.30.
                foreach (int entrustSerialNo in base.Detail.Select(p => p.EntrustSerialNo).Distinct())
                {
                    //成交均价=成交金额/成交数量=（成交数量1*成交价格1+成交数量2*成交价格2+……）/（成交数量1+成交数量2+……）
                  var deals = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotRealdeal.Get4(entrustSerialNo);
                  // Deals come from the equity cache reader, not the AMF.Cache reader used by the
                  // other lookups.
                  for (int x = 0; x < deals.Count; x++)
                  {
                      dealBalanceSum += deals[x].DealAmount*deals[x].DealPrice;
                      dealAmountSum+= deals[x].DealAmount;
                  }
                }
                // When there is no quantity, the result is 0 rather than a division by zero.
                if(InsComm.DoubleEqualZero(dealAmountSum))
                    return 0;
                return dealBalanceSum / dealAmountSum;
            }
        }
        /// <summary>
        /// Once set, nothing in this class clears this field. Later changes to the first element of
        /// Detail do not change the values derived from it, unlike the sums, which are recomputed
        /// on each read.
        /// </summary>
        ISpotRealdealCache _defaultValue = null;
        private ISpotRealdealCache DefaultValue
        {
            get
            {
                if (_defaultValue == null)
                {
                    // Takes the group's first record as the representative for the per-row
                    // columns.
                    _defaultValue = base.Detail.First();
                }
                return _defaultValue;
            }
        }

        /// <summary>
        /// Left empty because each value is derived on demand from Detail and the caches rather
        /// than stored.
        /// </summary>
        public override void SetValue()
        {

        }
    }
}
