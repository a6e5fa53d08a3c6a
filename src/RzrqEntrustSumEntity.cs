/*
 * Presents a group of entrust cache records as one summary row in a grid. The attributes on each
 * property set the column's caption, visibility, colour, font and number format. Code, name and
 * market come from the first record in Detail. Amount, balance and deal totals are summed over all
 * of Detail each time they are read. When the first record's SchemeInsCode matches a strategy in
 * the client cache, the entrust totals count only records in certain statuses.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AMF.BizControlWF.GridControls;
using AMF.Cache;
using AMF.Cache.EquityCache;
using IClientCacheReader = AMF.Cache.IClientCacheReader;
using AMF.Common;
using AMF.GlobalContext;
using AMF.ThemeWF.Skin;
using O.EquityCommon;

namespace O.Menu.Trade.StrategyMonitor
{
	public class RzrqEntrustSumEntity : CacheGroupViewModel<IRzrqEntrustCache>
	{
		/// <summary>
		/// Cached stock lookup, filled lazily by StockCache.
		/// </summary>
		private IStockCache localStockCache;
		/// <summary>
		/// Cached name, filled by StockName on the first read that finds one.
		/// </summary>
		private string stockName;
		/// <summary>
		/// First record of Detail, kept by DefaultValue for code and market lookups.
		/// </summary>
		private IRzrqEntrustCache _defaultValue;

		[ColumnColor(OSkinManager.ColorSetEnum.EntrustCueGridCellColor)]
		[ColumnFont(true)]
		[DisplayName("证券代码")]
		[Browsable(true)]
		public string ReportCode
		{
			get
			{
				if (this.DefaultValue != null)
				{
					return this.DefaultValue.ReportCode;
				}
				return string.Empty;
			}
		}

		[ColumnColor(OSkinManager.ColorSetEnum.EntrustMonitorViewRespectingBuyEntryPointSellFontColor)]
		[Browsable(true)]
		[DisplayName("证券名称")]
		public string StockName
		{
			get
			{
				// An empty lookup result is not cached, so later reads try the lookup again.
				if (string.IsNullOrEmpty(this.stockName))
				{
					this.stockName = DataHelper.GetStockName(this.DefaultValue.MarketNo, this.DefaultValue.ReportCode);
					if (string.IsNullOrEmpty(this.stockName))
					{
						return string.Empty;
					}
					return this.stockName;
				}
				return this.stockName;
			}
		}

		[Browsable(false)]
		[DisplayName("市场")]
		public int MarketCode
		{
			get
			{
				if (this.DefaultValue == null)
				{
					return 0;
				}
				return this.DefaultValue.MarketNo;
			}
		}

		[Browsable(true)]
		[DisplayName("委托方向")]
		[EntrustDirectionCellColor]
		[CellDictionary(610403, new string[] { }, new string[] { })]
		public int EntrustDirect
		{
			get
			{
				if (this.DefaultValue == null)
				{
					return 0;
				}
				return this.DefaultValue.EntrustDirection;
			}
		}

		[ColumnColor(OSkinManager.ColorSetEnum.DefaultForeColor)]
		[CellNumberDisplayFormat(NumberDisplayFormat.KHMillionYuanFormat_Decimal2Point, "{0:N0}", RoundMode.None)]
		[Browsable(true)]
		[ColumnFont(true)]
		[DisplayName("委托数量")]
		public double EntrustNum
		{
			get
			{
				double entrustAmountSum;
				// The first record decides for the whole group whether a strategy applies. Detail
				// needs at least one record here, since First() throws on an empty sequence.
				if (string.IsNullOrEmpty(base.Detail.First().SchemeInsCode))
				{
					entrustAmountSum = base.Detail.Sum(x => x.EntrustAmount);
				}
				else
				{
					// SchemeInsCode is parsed as an integer key into the SpotStrategy cache.
					ISpotStrategyCache strategy = GContext.Get<IClientCacheReader>().SpotStrategy.GetPK(Convert.ToInt32(base.Detail.First().SchemeInsCode), false);
					if (strategy == null || strategy.IsNull())
					{
						entrustAmountSum = base.Detail.Sum(x => x.EntrustAmount);
					}
					else
					{
						// Statuses '3', '4', 'a', '6' and '7' add their full EntrustAmount, and
						// status '8' adds only its TotalDealAmount. Other statuses add nothing.
						// Example: a '3' record of 500 plus an '8' record of 300 with 120 dealt
						// gives 620.
						entrustAmountSum = base.Detail.FindAll(x => x.EntrustStatus == '3' || x.EntrustStatus == '4' || x.EntrustStatus == 'a' || x.EntrustStatus == '6' || x.EntrustStatus == '7').Sum(y => y.EntrustAmount) + base.Detail.FindAll(x => x.EntrustStatus == '8').Sum(y => y.TotalDealAmount);
					}
				}
				return entrustAmountSum;
			}
		}

		[ColumnFont(true)]
		[ColumnColor(OSkinManager.ColorSetEnum.GridForeColor)]
		[Browsable(true)]
		[DisplayName("委托金额")]
		[CellNumberDisplayFormat(NumberDisplayFormat.KHMillionYuanFormat_Decimal2Point, "{0:N2}", RoundMode.None)]
		public double EntrustBalance
		{
			get
			{
				double entrustBalanceSum;
				// Mirrors EntrustNum, but sums balances instead of amounts.
				if (string.IsNullOrEmpty(base.Detail.First().SchemeInsCode))
				{
					entrustBalanceSum = base.Detail.Sum(x => x.EntrustBalance);
				}
				else
				{
					ISpotStrategyCache strategy = GContext.Get<IClientCacheReader>().SpotStrategy.GetPK(Convert.ToInt32(base.Detail.First().SchemeInsCode), false);
					if (strategy == null || strategy.IsNull())
					{
						entrustBalanceSum = base.Detail.Sum(x => x.EntrustBalance);
					}
					else
					{
						// Same status rule as EntrustNum: full EntrustBalance for the listed
						// statuses, and only TotalDealBalance for status '8'.
						entrustBalanceSum = base.Detail.FindAll(x => x.EntrustStatus == '3' || x.EntrustStatus == '4' || x.EntrustStatus == 'a' || x.EntrustStatus == '6' || x.EntrustStatus == '7').Sum(y => y.EntrustBalance) + base.Detail.FindAll(x => x.EntrustStatus == '8').Sum(y => y.TotalDealBalance);
					}
				}
				return entrustBalanceSum;
			}
		}

		[ColumnFont(true)]
		[DisplayName("成交数量")]
		[Browsable(true)]
		[CellNumberDisplayFormat(NumberDisplayFormat.KHMillionYuanFormat_Decimal2Point, "{0:N0}", RoundMode.None)]
		[ColumnColor(OSkinManager.ColorSetEnum.DefaultForeColor)]
		public double DealNum
		{
			get
			{
				return base.Detail.Sum(p => p.TotalDealAmount);
			}
		}

		[CellNumberDisplayFormat(NumberDisplayFormat.KHMillionYuanFormat_Decimal2Point, "{0:P2}", RoundMode.None)]
		[ColumnFont(true)]
		[Browsable(false)]
		[DisplayName("成交进度")]
		public double DealProcess
		{
			get
			{
				// Returns 0 when either total is zero, so no division happens.
				if (this.DealNum == 0.0 || this.EntrustNum == 0.0)
				{
					return 0.0;
				}
				// Gives the dealt fraction rounded to two decimals, e.g. 290 dealt of 1000
				// entrusted gives 0.29.
				return NumberHelper.DoubleDivision(this.DealNum, this.EntrustNum, 2, RoundMode.Round);
			}
		}

		[ColumnWidth(85, 100, 85, true)]
		[Browsable(true)]
		[ColumnProgressBar(true, 0, 100)]
		[DisplayName("成交进度")]
		public int DealRatio
		{
			get
			{
				// Rounds to a whole percent, e.g. 0.29 gives 29.
				int percent = (int)Math.Round(this.DealProcess * 100.0);
				// A small fill can round to 0, e.g. 4 of 1000 gives DealProcess 0.00. Any dealt
				// amount is shown as at least 1 so the progress bar does not look empty.
				if (percent == 0 && this.DealNum > 0.0)
				{
					percent = 1;
				}
				return percent;
			}
		}

		[ColumnColor(OSkinManager.ColorSetEnum.GridForeColor)]
		[CellNumberDisplayFormat(NumberDisplayFormat.KHMillionYuanFormat_Decimal2Point, "{0:N2}", RoundMode.None)]
		[Browsable(true)]
		[ColumnFont(true)]
		[DisplayName("成交金额")]
		public double DealAmount
		{
			get
			{
				return base.Detail.Sum(p => p.TotalDealBalance);
			}
		}

		[ColumnFont(true)]
		[ColumnColor(OSkinManager.ColorSetEnum.ReportCodeFontColor)]
		[DisplayName("成交均价")]
		[CellNumberDisplayFormat(NumberDisplayFormat.KHMillionYuanFormat_Decimal2Point, "{0:N3}", RoundMode.None)]
		[Browsable(true)]
		public double DealAvgPrice
		{
			get
			{
				double dealBalanceSum = 0.0;
				double dealAmount = 0.0;
				for (int i = 0; i < base.Detail.Count; i++)
				{
					// Each record is fetched again from the client cache by EntrustSerialNo, so
					// the totals use the cached record rather than the instance held in Detail.
					IRzrqEntrustCache entrust = GContext.Get<IClientCacheReader>().RzrqEntrust.GetPK(base.Detail[i].EntrustSerialNo, false);
					dealBalanceSum += entrust.TotalDealBalance;
					dealAmount += entrust.TotalDealAmount;
				}
				if (InsComm.DoubleEqualZero(dealAmount))
				{
					return 0.0;
				}
				// Volume-weighted average, e.g. a balance of 1000 over an amount of 100 gives 10.
				return dealBalanceSum / dealAmount;
			}
		}

		[DisplayName("证券缓存")]
		[Browsable(false)]
		public IStockCache StockCache
		{
			get
			{
				// The lookup is repeated while the cached value is null or reports IsNull.
				if (this.localStockCache == null || this.localStockCache.IsNull())
				{
					this.localStockCache = CommFunc.getStockCache(this.MarketCode, this.ReportCode);
				}
				return this.localStockCache;
			}
		}

		[DisplayName("板块类型")]
		[Browsable(true)]
		public string BoardBlockType
		{
			get
			{
				if (this.StockCache == null || this.StockCache.IsNull())
				{
					// Falls back to the Hold board type when no stock cache is found.
					return BoardBlock.Hold.ToString();
				}
				return CommFunc.GetBoardBlockTypeStr(this.StockCache);
			}
		}

		private IRzrqEntrustCache DefaultValue
		{
			get
			{
				// Only the first record seen is kept, so a later change to Detail does not change
				// code, market or name.
				if (this._defaultValue == null)
				{
					this._defaultValue = base.Detail.First();
				}
				return this._defaultValue;
			}
		}

		/// <summary>
		/// Nothing to refresh here: apart from the cached name, stock and first record, every
		/// property recomputes from Detail when read.
		/// </summary>
		public override void SetValue()
		{
		}
	}
}
