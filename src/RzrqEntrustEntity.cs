/*
 * Presents one entrust record from the client cache as a grid row. Each property either passes a
 * CacheItem field through or derives a display value, and its attributes set the column's width,
 * colour, number format, dictionary translation and visibility. Several properties fetch the
 * record again from the client cache by its entrust serial number instead of reading CacheItem.
 * Stock, EtfBase and EtfBase2 keep their lookups in private fields and fetch again only when the
 * held entry is null or reports IsNull. The quantity columns read Stock and EtfBase2 to turn raw
 * amounts into ETF report units for certain stock types and directions 26 and 27.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using AMF.BizControlWF.GridControls;
using AMF.Cache;
using AMF.Cache.EquityCache;
using AMF.Common;
using AMF.GlobalContext;
using AMF.ThemeWF.Skin;
using O.EquityCommon;
using O.Menu.Trade.Package;

namespace O.Menu.Trade.StrategyMonitor
{
    /// <summary>
    /// CacheItem comes from the base class as an IRzrqEntrustCache, and every column below reads
    /// from it, either directly or through a lookup keyed by its fields.
    /// </summary>
    public class RzrqEntrustEntity : CacheViewModel<IRzrqEntrustCache>
    {
		/// <summary>
		/// Filled on first use by EtfBase and fetched again whenever it is null or its IsNull check
		/// is true.
		/// </summary>
		private IEtfBaseInfoCache _etfBaseInfo = null;
		/// <summary>
		/// Filled by EtfBase2 with the ETF query entry for the resolved ETF code. After that it is
		/// kept and only has its access time refreshed.
		/// </summary>
		private IEtfBaseInfoQueryCache _etfBaseInfo2 = null;
		/// <summary>
		/// Filled by Stock. The ETF quantity columns and BoardBlockType read it through that
		/// property.
		/// </summary>
		private IStockCache _stock = null;
        /// <summary>
        /// Holds the looked-up name so the lookup only runs again while this is still null or
        /// empty.
        /// </summary>
        private string stockName;

		/// <summary>
		/// 委托批号
		/// </summary>
        [ColumnWidth(80)]
        [Browsable(true)]
        [DisplayName("委托批号")]
        [ColumnFont(true)]
        public int EntrustBatchNo { get
		{ return CacheItem.BatchSerialNo; } }

		/// <summary>
		/// 委托序号
		/// </summary>
        [Browsable(true)]
        [ColumnWidth(80)]
        [DisplayName("委托序号")]
        [ColumnFont(true)]
        public int EntrustNo { get { return CacheItem.EntrustSerialNo; } }

		/// <summary>
		/// 指令序号
		/// </summary>
        [DisplayName("指令序号")]
        [ColumnFont(true)]
        [Browsable(true)]
        public int InsNo
        { get
		{
			// Reads InsId from a fresh cache lookup by entrust serial number rather than from
			// CacheItem.InsId, which the InsId property uses. It returns 0 when the lookup finds
			// nothing.
			IRzrqEntrustCache entrust = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().RzrqEntrust.GetPK(this.CacheItem.EntrustSerialNo);
			if (entrust != null) {
				return entrust.InsId;
			} else {
				return 0;
			}
		} }

		/// <summary>
		/// 指令证券序号
		/// </summary>
        [DisplayName("指令证券序号")]
        [Browsable(false)]
        public int InsStockId
        { get
		{
			// Uses the same fresh lookup by serial number as InsNo and falls back to 0 when no
			// record is found.
			IRzrqEntrustCache entrust = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().RzrqEntrust.GetPK(this.CacheItem.EntrustSerialNo);
			if (entrust != null) {
				return entrust.InsStockId;
			} else {
				return 0;
			}
		} }

		/// <summary>
		/// 证券代码
		/// </summary>
        [Browsable(true)]
        [ColumnWidth(80)]
        [ColumnFont(true)]
        [DisplayName("证券代码")]
        [ColumnColor(OSkinManager.ColorSetEnum.ColorSet_110)]
        public string StockCode { get { return CacheItem.ReportCode; } }

		/// <summary>
		/// 证券名称 
		/// </summary>
        [DisplayName("证券名称")]
        [ColumnWidth(80)]
        [Browsable(true)]
        [ColumnColor(OSkinManager.ColorSetEnum.ColorSet_111)]
        public string StockName
        { get
	    {
            // An empty cached name starts a new lookup on every read, so a name that was missing
            // earlier still shows up once the lookup can return it.
            if (string.IsNullOrEmpty(stockName))
            {
                // The empty result is stored as well, which is why the check above repeats the
                // lookup next time.
                stockName = DataHelper.GetStockName(this.CacheItem.MarketNo, this.CacheItem.ReportCode);
                // A null or empty lookup result is shown as string.Empty, so the column never gets
                // null.
                if (string.IsNullOrEmpty(stockName))
                    return string.Empty;
                else
                    return stockName;
            }
            return stockName;
	    } }

		/// <summary>
		/// ETF基本信息缓存
		/// </summary>
        [Browsable(false)]
        [DisplayName("ETF基本信息缓存类")]
        public IEtfBaseInfoCache EtfBase
        { get
		{
			// The lookup key is market then report code. It only runs again when the held entry is
			// missing or empty.
			if(this._etfBaseInfo == null || this._etfBaseInfo.IsNull()) {
				this._etfBaseInfo = GContext.Get<AMF.Cache.IClientCacheReader>().EtfBaseInfo.GetPK(this.CacheItem.MarketNo, this.CacheItem.ReportCode, false);
			}
			return this._etfBaseInfo;
		} }

		/// <summary>
		/// ETF基本缓存
		/// </summary>
        [DisplayName("ETF基本信息缓存类")]
        [Browsable(false)]
        public IEtfBaseInfoQueryCache EtfBase2
        { get
		{
			string strETFReportCode = "";
			// IsEtfForThisCode matches ETF records whose EtfCode1 is this row's code, so an order placed under
			// that code is mapped to the ETF's own ReportCode. If nothing matches, the row's code
			// is used as is.
			IEtfBaseInfoCache etfBaseInfo = GContext.Get<AMF.Cache.IClientCacheReader>().EtfBaseInfo.Find(IsEtfForThisCode);
			if ((null == etfBaseInfo) || etfBaseInfo.IsNull())
			{
				strETFReportCode = this.CacheItem.ReportCode;              
			}
			else
			{
				strETFReportCode = etfBaseInfo.ReportCode;               
			}
			// The ETF code is worked out again on every read, but a held non-empty entry is not
			// replaced, so the first code that resolves to an entry stays in use.
			if ((this._etfBaseInfo2 == null) || this._etfBaseInfo2.IsNull())
			{
				this._etfBaseInfo2 = GContext.Get<AMF.Cache.IClientCacheReader>().EtfBaseInfoQuery.GetPK(this.CacheItem.MarketNo, strETFReportCode, false);
			}
			else
			{
				// Keeps the held entry marked as recently used instead of fetching it again.
				this._etfBaseInfo2.RefreshAccessTime();
			}
			return this._etfBaseInfo2;
		} }

		/// <summary>
		/// 证券资料
		/// </summary>
        [DisplayName("证券资料缓存类")]
        [Browsable(false)]
        public IStockCache Stock
        { get
		{
			if (this._stock == null || this._stock.IsNull())
			{
				// Unlike EtfBase, this lookup takes report code first and market second.
				this._stock = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(this.CacheItem.ReportCode, this.CacheItem.MarketNo, false);
			}
			return this._stock;
		} }

		/// <summary>
		/// 委托方向
		/// </summary>
        [ColumnWidth(80)]
        [DisplayName("委托方向")]
        [EntrustDirectionCellColor]
        [Browsable(true)]
        [CellDictionary(610403, new string[0])]
        public int EntrustDirect
        { get { return CacheItem.EntrustDirection; } }

		/// <summary>
		/// 委托价格
		/// </summary>
        [ColumnWidth(80)]
        [DisplayName("委托价格")]
        [ColumnFont(true)]
        [Browsable(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Custom, "{0:N3}")]
        [ColumnColor(OSkinManager.ColorSetEnum.ColorSet_Value1)]
        public double EntrustPrice { get { return CacheItem.EntrustPrice; } }

		/// <summary>
		/// 委托数量
		/// </summary>
        [DisplayName("委托数量")]
        [ColumnFont(true)]
        [ColumnWidth(100)]
        [Browsable(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Custom, "{0:N0}")]
        [ColumnColor(OSkinManager.ColorSetEnum.ColorSet_Value2)]
        public double EntrustNum { get
		{
			// 如果是ETF产品，必须按ETF申购赎回单位申报而非按份额申报，按ETF申报数量显示
			if (((Stock.StockType == 55) || (Stock.StockType == 58)) || (((Stock.StockType == 57) || (Stock.StockType == 82)) || (Stock.StockType == 83)) || (Stock.StockType == 84))
			{
				// Only directions 26 and 27 are converted. Other directions on these stock types
				// fall through to the raw amount. For example, an EntrustAmount of 2,000,000 with
				// an EtfReportUnit of 1,000,000 shows 2.
				if ((EntrustDirect == 26) || (EntrustDirect == 27))
				{
					// A zero report unit shows 0 instead of dividing by zero.
					if (EtfBase2.EtfReportUnit != 0)
						return CacheItem.EntrustAmount / EtfBase2.EtfReportUnit;
					else
						return 0;
				}
			}
			return CacheItem.EntrustAmount;
		} }

		/// <summary>
		/// 委托金额
		/// </summary>
        [DisplayName("委托金额")]
        [ColumnFont(true)]
        [ColumnWidth(100)]
        [Browsable(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Custom, "{0:N2}")]
        [ColumnColor(OSkinManager.ColorSetEnum.ColorSet_Value3)]
        public double EntrustBalance { get { return CacheItem.EntrustBalance; } }

		/// <summary>
		/// 挂单数量
		/// </summary>
        [DisplayName("挂单数量")]
        [ColumnWidth(80)]
        [ColumnFont(true)]
        [Browsable(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Custom, "{0:N0}")]
        [ColumnColor(OSkinManager.ColorSetEnum.ColorSet_Value2)]
        public double PendingNum
        { get
		{
			// The pending quantity is what is neither cancelled nor dealt. For example, 1,000
			// entrusted, 200 cancelled and 300 dealt gives 500.
			double pendingAmount = CacheItem.EntrustAmount - CacheItem.CancelAmount - CacheItem.TotalDealAmount;
			// This check comes before the ETF conversion, so a status of '5' shows 0 whatever the
			// amounts are.
			if (this.EntrustStatus == '5')// 已撤单的，挂单数量一定为0
			{
				return 0;
			}
			// ETF产品，按ETF申报数量显示
			if (((Stock.StockType == 55) || (Stock.StockType == 58)) || (((Stock.StockType == 57) || (Stock.StockType == 82)) || (Stock.StockType == 83)) || (Stock.StockType == 84))
			{
				if ((EntrustDirect == 26) || (EntrustDirect == 27))
				{
					// Uses the same unit conversion and zero-unit guard as EntrustNum, so pending,
					// entrusted and dealt quantities all use the same scale.
					if (EtfBase2.EtfReportUnit != 0)
						return pendingAmount / EtfBase2.EtfReportUnit;
					else
						return 0;
				}
			}
			return pendingAmount;
		} }

		/// <summary>
		/// 成交数量
		/// </summary>
        [ColumnWidth(100)]
        [DisplayName("成交数量")]
        [Browsable(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Custom, "{0:N0}")]
        [ColumnColor(OSkinManager.ColorSetEnum.ColorSet_Value2)]
        [ColumnFont(true)]
        public double DealNum { get
		{
			// ETF产品，按ETF申报数量显示
			if (((Stock.StockType == 55) || (Stock.StockType == 58)) || (((Stock.StockType == 57) || (Stock.StockType == 82)) || (Stock.StockType == 83)) || (Stock.StockType == 84))
			{
				// Converts the dealt amount the same way as EntrustNum, so dealt and entrusted
				// quantities stay comparable in ETF units.
				if ((EntrustDirect == 26) || (EntrustDirect == 27))
				{
					if (EtfBase2.EtfReportUnit != 0)
						return CacheItem.TotalDealAmount / EtfBase2.EtfReportUnit;
					else
						return 0;
				}
			}
			return CacheItem.TotalDealAmount;
		} }

		/// <summary>
		/// 成交进度
		/// </summary>
        [ColumnFont(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Custom, "{0:P2}")]
        [ColumnWidth(80)]
        [DisplayName("成交进度")]
        [Browsable(false)]
        public double DealProcess
        { get
		{
			// The ratio uses raw amounts, not ETF units, and the unit factor would cancel out
			// anyway. A zero EntrustAmount returns 0 instead of dividing.
			if (CacheItem.EntrustAmount != 0)
			{
				// NumberHelper.DoubleDivision receives 2 as its third argument along with dealt
				// and entrusted amounts. The result is read as a fraction by DealRatio and
				// formatted as a percentage by the P2 format.
				return NumberHelper.DoubleDivision(CacheItem.TotalDealAmount, CacheItem.EntrustAmount, 2);
			}
			return 0;
		} }

		/// <summary>
		/// 成交进度
		/// </summary>
        [ColumnWidth(85, 100, 85)]
        [DisplayName("成交进度")]
        [ColumnProgressBar(true,0,100)]
        [Browsable(true)]
        public int DealRatio { get
		{
			// DealProcess is a fraction from 0 to 1 rounded to 2 places, so percent lands on the 0–100
			// scale of the progress bar. For example, 0.37 gives 37.
			int percent = (int)Math.Round(DealProcess * 100);
			// When rounding gives 0 but something has been dealt, 1 is shown so a partly filled
			// order is not drawn as untouched. An order with nothing dealt keeps 0.
			if ((percent == 0) && (CacheItem.TotalDealAmount > 0))
				percent = 1;
			return percent;
		} }

		/// <summary>
		/// 委托状态
		/// </summary>
        [CellDictionary(40102, new string[0])]
        [CellCustomImage()]
        [Browsable(false)]
        [DisplayName("委托状态")]
        public char EntrustStatus { get { return CacheItem.EntrustStatus; } }

		/// <summary>
		/// 委托状态
		/// </summary>
        [Browsable(true)]
        [ColumnWidth(80)]
        [DisplayName("委托状态")]
        public string EntrustStatusName
        { get
		{
			// Dictionary 40102 is keyed by the status character turned into a string, and
			// SubDicName is read from the lookup result without a null check.
			return GContext.Get<AMF.Cache.IClientCacheReader>().Dictionary.GetPK(40102,this.CacheItem.EntrustStatus.ToString()).SubDicName;
		} }

		/// <summary>
		/// 价格类型|610088:价格类型
		/// </summary>
        [Browsable(true)]
        [ColumnWidth(80)]
        [CellDictionary(610088, new string[0])]
        [DisplayName("价格类型")]
        public char PriceType { get { return CacheItem.EntrustPriceType; } }

		/// <summary>
		/// 成交金额
		/// </summary>
        [DisplayName("成交金额")]
        [Browsable(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Custom, "{0:N2}")]
        [ColumnWidth(100)]
        [ColumnFont(true)]
        [ColumnColor(OSkinManager.ColorSetEnum.ColorSet_Value3)]
        public double DealAmount { get { return CacheItem.TotalDealBalance; } }

		/// <summary>
		/// 成交均价
		/// </summary>
        [ColumnWidth(80)]
        [ColumnColor(OSkinManager.ColorSetEnum.ColorSet_Value1)]
        [Browsable(true)]
        [ColumnFont(true)]
        [DisplayName("成交均价")]
        [CellNumberDisplayFormat(NumberDisplayFormat.Custom, "{0:N3}")]
        public double DealAvgPrice
        { get
		{
			// The average comes from a fresh lookup by serial number rather than from CacheItem. A
			// record that is not found gives 0.
			IRzrqEntrustCache entrust = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().RzrqEntrust.GetPK(this.CacheItem.EntrustSerialNo);
			if (entrust != null)
			{
				double totalBalance = entrust.TotalDealBalance;
				double totalAmount = entrust.TotalDealAmount;
				// A zero dealt amount, tested with a tolerance through InsComm.DoubleEqualZero,
				// gives 0 instead of a division. Otherwise, for example, 10,500 dealt balance over
				// 1,000 dealt gives 10.5.
				if (InsComm.DoubleEqualZero(totalAmount))
				{
					return 0;
				}
				else
				{
					return totalBalance / totalAmount;
				}
			}
			return 0;
		} }

		/// <summary>
		/// 委托时间
		/// </summary>
        [DisplayName("委托时间")]
        [Browsable(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Time)]
        [ColumnWidth(80)]
        public int EntrustTime { get { return CacheItem.EntrustTime; } }

		/// <summary>
		/// 基金号
		/// </summary>
        [Browsable(true)]
        [ColumnWidth(150)]
        [DisplayName("产品")]
        [CellTranslate(typeof(global::AMF.Cache.IFundCacheTable), "FundName", new string[] { "FundId" }, new Type[] { })]
        public int FundId { get
        { return this.CacheItem.FundId; } }

		/// <summary>
		/// 资产单元
		/// </summary>
        [Browsable(true)]
        [DisplayName("单元")]
        [ColumnWidth(150)]
        [ColumnShowSupportComboFloor(false)]
        [CellTranslate(typeof(global::AMF.Cache.IAssetCacheTable), "AssetName", new string[] { "AssetId" }, new Type[] { })]
        public int AssetId { get { return this.CacheItem.AssetId; } }

		/// <summary>
		/// 组合Id
		/// </summary>
        [Browsable(true)]
        [ColumnWidth(150)]
        [ColumnShowSupportComboFloor(true)]
        [DisplayName("组合")]
        [CellTranslate(typeof(global::AMF.Cache.ICombiCacheTable), "CombiName", new string[] { "ComboId" }, new Type[] { })]
        public int ComboId { get { return this.CacheItem.CombiId; } }

		/// <summary>
		/// 委托备注
		/// </summary>
        [ColumnWidth(80)]
        [DisplayName("备注")]
        [Browsable(true)]
        public string RevokeCause { get
        { return CacheItem.RevokeCause; } }

		/// <summary>
		/// 撤单数量
		/// </summary>
        [DisplayName("撤单量")]
        [Browsable(false)]
        public double CancelAmount { get { return CacheItem.CancelAmount; } }

		/// <summary>
		/// 已成交总块数
		/// </summary>
        [Browsable(false)]
        [DisplayName("总成交量")]
        public double TotalDealAmount { get
        { return CacheItem.TotalDealAmount; } }

		/// <summary>
        /// 市场代码
        /// </summary>
        [DisplayName("市场代码")]
        [Browsable(false)]
        public int MarketNo { get { return CacheItem.MarketNo; } }

		/// <summary>
		/// 指令序号
		/// </summary>
		[ColumnWidth(80)]
        [Browsable(false)]
        [DisplayName("指令序号")]
        public int InsId { get { return CacheItem.InsId; } }

		/// <summary>
		/// 策略方案编号
		/// </summary>
        [Browsable(false)]
        [DisplayName("策略方案号")]
        public string SchemeNo
        { get
	    {
            // Unlike the numeric lookups, which fall back to 0, this one returns null when no
            // record matches the serial number.
            IRzrqEntrustCache entrust = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().RzrqEntrust.GetPK(this.CacheItem.EntrustSerialNo);
            if (entrust != null)
            {
                return entrust.SchemeCode;
            }
            else
                return null;
	    } }

        /// <summary>
        /// 板块类型
        /// </summary>
        [DisplayName("板块类型")]
        [Browsable(true)]
        public string BoardBlockType
        { get
        {
            // A missing or empty stock entry is shown as the text of BoardBlock.NA instead of
            // being passed to CommFunc.GetBoardBlockTypeStr.
            if (Stock == null || Stock.IsNull())
                return BoardBlock.NA.ToString();
            return CommFunc.GetBoardBlockTypeStr(Stock);
        } }

		/// <summary>
		/// 设置单元格式
		/// </summary>
        public override void SetValue()
        {
        }

        /// <summary>
        /// EtfBase2 passes this predicate to Find. It matches an ETF record whose market equals
        /// this row's market and whose EtfCode1 equals this row's report code.
        /// </summary>
        private bool IsEtfForThisCode(IEtfBaseInfoCache p)
        {
            return ((p.MarketNo == this.CacheItem.MarketNo) && (p.EtfCode1 == this.CacheItem.ReportCode));
        }
    }
}
