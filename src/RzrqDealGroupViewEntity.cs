/*
 * Builds one top-level tree-grid row that summarizes a group of deal records held in Detail,
 * exposing read-only columns that the grid binds through their DisplayName and Browsable
 * attributes. SetValue is the entry point: it takes Detail[0] as the default record, then runs one
 * setter per column, each refilling a private field that a property returns. Numeric columns are
 * sums over all deals, and the price is a quantity-weighted average. Text columns show a value
 * only when every deal agrees: no values gives "多个", several distinct values give "-", and one
 * value gives the default record's value or a name looked up in the client cache from GContext.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using O.EquityCommon;
using O.BizControl.Spot;
using AMF.Cache.EquityCache;
using IClientCacheReader = AMF.Cache.IClientCacheReader;
using AMF.BizControlWF.GridControls;
using AMF.Cache;
using AMF.GlobalContext;
using O.Menu.Trade.Package;

namespace O.Menu.Trade.StrategyMonitor
{
    /// <summary>
    /// 市场层分组
    /// </summary>
    public class RzrqDealGroupViewEntity : CacheTreeGroupModelForEquity<IRzrqRealdealCache>, IDealViewEntity, ITreeModelForEquity
    {
        /// <summary>
        /// 成交序号
        /// </summary>
        private string _dealNo = string.Empty;

        /// <summary>
        /// 成交时间
        /// </summary>
        private string _dealTime = string.Empty;

        /// <summary>
        /// 证券代码
        /// </summary>
        private string _stockCode = string.Empty;

        /// <summary>
        /// 证券名称
        /// </summary>
        private string _stockName = string.Empty;

        /// <summary>
        /// 委托方向
        /// </summary>
        private string _entrustDirection = string.Empty;

        /// <summary>
        /// 成交价格
        /// </summary>
        private double _dealPrice;

        /// <summary>
        /// 成交数量
        /// </summary>
        private double _dealAmount;

        /// <summary>
        /// 成交金额
        /// </summary>
        private double _dealBalance;

        /// <summary>
        /// 委托序号
        /// </summary>
        private string _entrustNo = string.Empty;
        
        /// <summary>
        /// 委托批号
        /// </summary>
        private string _entrustBatchNo = string.Empty;

        /// <summary>
        /// 指令ID
        /// </summary>
        private string _insID = string.Empty;

        /// <summary>
        /// 基金
        /// </summary>
        private string _fundName = string.Empty;

        /// <summary>
        /// 单元
        /// </summary>
        private string _assetName = string.Empty;

        /// <summary>
        /// 组合
        /// </summary>
        private string _combiName = string.Empty;

        /// <summary>
        /// 市场
        /// </summary>
        private string _marketName = string.Empty;

        /// <summary>
        /// 总费用
        /// </summary>
        private double _totalFee;

        /// <summary>
        /// 市场缓存
        /// </summary>
        private IMarketCache _marketCache;

        /// <summary>
        /// 缺省值对象
        /// </summary>
        private IRzrqRealdealCache _defaultValue;

        /// <summary>
        /// 证券资料缓存值（市场编号«证券代码，用于板块类型统一）
        /// </summary>
        private IStockCache _stock = null;

        /// <summary>
        /// 板块类型
        /// </summary>
        private string _boardBlockType;



        /// <summary>
        /// 表格中不能与其他节点重复的值
        /// </summary>
        public override string PrimaryKey
        {
            // The row is identified only by its group key, so each group yields exactly one row in
            // the grid.
            get { return Groupkey; }
        }

        /// <summary>
        /// 表格中对应上级节点的值
        /// </summary>
        public override string ParentKey
        {
            // An empty parent key places every group row at the top level of the tree.
            get { return string.Empty; }
        }


        /// <summary>
        /// 成交序号
        /// </summary>
        [DisplayName("成交序号")]
        [Browsable(true)]
        public string DealNo
        {
            get { return _dealNo; }
        }

        /// <summary>
        /// 成交时间
        /// </summary>
        [DisplayName("成交时间")]
        [Browsable(true)]
        public string DealTime
        {
            get { return _dealTime; }
        }

        /// <summary>
        /// 证券代码
        /// </summary>
        [DisplayName("证券代码")]
        [Browsable(true)]
        public string StockCode
        {
            get { return _stockCode; }
        }

        /// <summary>
        /// 证券名称
        /// </summary>
        [DisplayName("证券名称")]
        [Browsable(true)]
        public string StockName
        {
            get { return _stockName; }
        }

        /// <summary>
        /// 委托方向
        /// </summary>
        [DisplayName("委托方向")]
        [Browsable(false)]
        public int EntrustDirect
        {
            // Reads straight from the default record rather than from a cached field, so it is
            // only valid after SetValue has run setDefaultValue; before that DefaultValue is null.
            get { return DefaultValue.EntrustDirection; }
        }

        /// <summary>
        /// 委托方向
        /// </summary>
        [DisplayName("委托方向")]
        [Browsable(true)]
        public string EntrustDirection
        {
            get { return _entrustDirection; }
        }

        /// <summary>
        /// 成交价格
        /// </summary>
        [DisplayName("成交价格")]
        [Browsable(true)]
        public double DealPrice
        {
            get { return _dealPrice; }
        }

        /// <summary>
        /// 成交数量
        /// </summary>
        [DisplayName("成交数量")]
        [Browsable(true)]
        public double DealNum
        {
            get { return _dealAmount; }
        }

        /// <summary>
        /// 成交金额
        /// </summary>
        [DisplayName("成交金额")]
        [Browsable(true)]
        public double DealBalance
        {
            get { return _dealBalance; }
        }

        /// <summary>
        /// 委托序号
        /// </summary>
        [DisplayName("委托序号")]
        [Browsable(true)]
        public string EntrustNo
        {
            get { return _entrustNo; }
        }

        /// <summary>
        /// 委托批号
        /// </summary>
        [DisplayName("委托批号")]
        [Browsable(true)]
        public string EntrustBatchNo
        {
            get { return _entrustBatchNo; }
        }

        /// <summary>
        /// 指令序号
        /// </summary>
        [DisplayName("指令序号")]
        [Browsable(true)]
        public string InsID
        {
            get { return _insID; }
        }

        /// <summary>
        /// 产品
        /// </summary>
        [DisplayName("产品")]
        [Browsable(false)]
        public int FundId
        {
            get { return DefaultValue.FundId; }
        }

        /// <summary>
        /// 单元
        /// </summary>
        [DisplayName("单元")]
        [Browsable(false)]
        [TreeColumnShowSupportComboFloorAttribute(false)]
        public int AssetId
        {
            get { return DefaultValue.AssetId; }
        }

        /// <summary>
        /// 组合
        /// </summary>
        [DisplayName("组合")]
        [Browsable(false)]
        [TreeColumnShowSupportComboFloorAttribute(true)]
        public int CombiId
        {
            get { return DefaultValue.CombiId; }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [DisplayName("产品名称")]
        [Browsable(true)]
        public string FundName
        {
            get { return _fundName; }
        }

        /// <summary>
        /// 单元名称
        /// </summary>
        [DisplayName("单元名称")]
        [Browsable(true)]
        [TreeColumnShowSupportComboFloorAttribute(false)]
        public string AssetName
        {
            get { return _assetName; }
        }

        /// <summary>
        /// 组合名称
        /// </summary>
        [DisplayName("组合名称")]
        [Browsable(true)]
        [TreeColumnShowSupportComboFloorAttribute(true)]
        public string CombiName
        {
            get { return _combiName; }
        }

        /// <summary>
        /// 市场代码
        /// </summary>
        [DisplayName("市场代码")]
        [Browsable(false)]
        public int MarketNo
        {
            get { return DefaultValue.MarketNo; }
        }

        /// <summary>
        /// 市场名称
        /// </summary>
        [DisplayName("市场名称")]
        [Browsable(false)]
        public string MarketName
        {
            get { return _marketName; }
        }

        /// <summary>
        /// 总费用
        /// </summary>
        [DisplayName("总费用")]
        [Browsable(true)]
        public double TotalFee
        {
            get { return _totalFee; }
        }

        /// <summary>
        /// 板块类型
        /// </summary>
        [DisplayName("板块类型")]
        [TreeBrowsable(true)]
        public string BoardBlockType
        {
            get { return _boardBlockType; }
        }


        /// <summary>
        /// 证券资料缓存值（市场编号«证券代码，用于板块类型统一）
        /// </summary>
        [DisplayName("证券资料缓存类")]
        [Browsable(false)]
        public IStockCache Stock
        {
            get
            {
                // The cached entry is reused until it is missing or reports IsNull, after which it
                // is fetched again on the next read.
                if (_stock == null || _stock.IsNull())
                {
                    // Looked up by the StockCode column and MarketNo from the default record; when
                    // the group spans several codes, StockCode holds "-" rather than a real code.
                    _stock = GContext.Get<IClientCacheReader>().Stock.GetPK(StockCode, MarketNo, false);
                }
                return _stock;
            }
        }

        /// <summary>
        /// 市场缓存
        /// </summary>
        [Browsable(false)]
        [DisplayName("市场缓存")]
        public IMarketCache MarketCache
        {
            get
            {
                // Same lazy pattern as Stock: the entry is refetched only while the cached one is
                // null or empty.
                if (_marketCache == null || _marketCache.IsNull())
                {
                    _marketCache = GContext.Get<IClientCacheReader>().Market.GetPK(MarketNo, false);
                }
                return _marketCache;
            }
        }

        /// <summary>
        /// 缺省值对象
        /// </summary>
        private IRzrqRealdealCache DefaultValue
        {
            // Holds Detail[0] as set by setDefaultValue; the id columns (FundId, AssetId, CombiId,
            // MarketNo, EntrustDirect) and the single-value branches of the setters read from it.
            get { return _defaultValue; }
        }

        /// <summary>
        /// 设置缺省值对象
        /// </summary>
        public override void setDefaultValue()
        {
            // Indexes Detail[0] unconditionally, so SetValue needs at least one deal in the group.
            // The comparison only skips a reassignment that would store the same reference, so
            // afterwards _defaultValue is always the first deal.
            if (_defaultValue == null || _defaultValue != Detail[0])
            {
                _defaultValue = Detail[0];
            }
        }

        /// <summary>
        /// 设置成交序号
        /// </summary>
        private void setDealNo()
        {
            var tmp = from x in Detail select x.RealdealSerialNo;
            // A LINQ query is never null, so the distinct count is zero only when Detail is empty.
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _dealNo = "多个";
                return;
            }
            if (tmp.Distinct().Count() > 0)
            {
                // Counts distinct serial numbers, not records: serial numbers 5, 5 and 7 give
                // "共2笔成交".
                _dealNo = string.Format("共{0}笔成交", tmp.Distinct().Count());
            }
        }

        /// <summary>
        /// 设置成交时间
        /// </summary>
        private void setDealTime()
        {
            var tmp = from x in Detail select x.DealTime;
            // Unlike setDealNo, this and the following text setters show a value only when all
            // deals share it.
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _dealTime = "多个";
                return;
            }
            //取第一笔成交时间为起始时间
            if (tmp.Distinct().Count() > 1)
            {
                // Two deals at different times give "-" rather than a time range or the earliest
                // time.
                _dealTime = "-";
                return;
            }
            // Exactly one distinct time exists here, so Detail[0] holds it.
            _dealTime = DefaultValue.DealTime.ToString("HH:mm:ss");
        }

        /// <summary>
        /// 设置证券代码
        /// </summary>
        private void setStockCode()
        {
            // Compares report codes only; deals with the same code in different markets count as
            // one code here.
            var tmp = from x in Detail select x.ReportCode;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _stockCode = "多个";
                return;
            }
            //从缺省数据中获取值
            if (tmp.Distinct().Count() > 1)
            {
                // Mixed codes give "-"; a group always holding one code shows that code from the
                // default record.
                _stockCode = "-";
                return;
            }
            _stockCode = DefaultValue.ReportCode;
        }

        /// <summary>
        /// 设置证券名称
        /// </summary>
        private void setStockName()
        {
            // Checks the same report codes as setStockCode, so the name and code columns switch to
            // "-" together.
            var tmp = from x in Detail select x.ReportCode;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _stockName = "多个";
                return;
            }
            //从缺省数据中获取值
            if (tmp.Distinct().Count() > 1)
            {
                _stockName = "-";
                return;
            }
            // The name is looked up on every SetValue, as the group's deals (and so its code)
            // can change between calls.
            _stockName = DataHelper.GetStockName(DefaultValue.MarketNo, DefaultValue.ReportCode);
            // Normalizes a null result to an empty string, so a known code whose name is absent
            // from the lookup shows blank instead of "多个".
            if (string.IsNullOrEmpty(_stockName))
            {
                _stockName = string.Empty;
            }
        }

        /// <summary>
        /// 设置委托方向
        /// </summary>
        private void setEntrustDirection()
        {
            var tmp = from x in Detail select x.EntrustDirection;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _entrustDirection = "多个";
                return;
            }
            //从缺省数据中获取值
            if (tmp.Distinct().Count() > 1)
            {
                _entrustDirection = "-";
                return;
            }
            // The single shared direction code is converted to text and resolved through the
            // dictionary cache; getValue turns a blank name into "多个".
            _entrustDirection = getValue(GContext.Get<IClientCacheReader>().Dictionary.GetPK(610403, DefaultValue.EntrustDirection.ToString(), false).SubDicName);
        }

        /// <summary>
        /// 设置成交价格
        /// </summary>
        private void setDealPrice()
        {
            // Each deal's price times quantity is summed, so the result weights prices by
            // quantity; it does not use the stored DealBalance column.
            var tmp_total_deal_balance = from x in Detail select x.DealPrice * x.DealAmount;
            var tmp_total_deal_amount = from x in Detail select x.DealAmount;
            var total_deal_balance = tmp_total_deal_balance.Sum();  //总成交金额
            var total_deal_amount = tmp_total_deal_amount.Sum();    //总成交数量
            // A zero total quantity would divide by zero, so the price is shown as 0 instead.
            if (InsComm.DoubleEqualZero(total_deal_amount))
            {
                _dealPrice = 0;
                return;
            }
            // Example: 100 at 10.0 and 300 at 10.4 give (1000 + 3120) / 400 = 10.3.
            _dealPrice = total_deal_balance / total_deal_amount;
        }

        /// <summary>
        /// 设置成交数量
        /// </summary>
        private void setDealNum()
        {
            // Sums over all deals, including repeated records; an empty group gives 0.
            _dealAmount = (from x in Detail select x.DealAmount).Sum();
        }

        /// <summary>
        /// 设置成交金额
        /// </summary>
        private void setDealBalance()
        {
            // Sums the stored balance of each deal, which may differ slightly from the
            // price-times-quantity total used by setDealPrice.
            _dealBalance = (from x in Detail select x.DealBalance).Sum();
        }

        /// <summary>
        /// 设置委托序号
        /// </summary>
        private void setEntrustNo()
        {
            var tmp = from x in Detail select x.EntrustSerialNo;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _entrustNo = "多个";
                return;
            }
            //从缺省数据中获取值
            if (tmp.Distinct().Count() > 1)
            {
                _entrustNo = "-";
                return;
            }
            // One distinct serial number exists here, so the default record's value is converted
            // to text for display.
            _entrustNo = DefaultValue.EntrustSerialNo.ToString();
        }

        /// <summary>
        /// 设置委托批号
        /// </summary>
        private void setBatchSerialNo()
        {
            var tmp = from x in Detail select x.BatchSerialNo;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _entrustBatchNo = "多个";
                return;
            }
            //从缺省数据中获取值
            if (tmp.Distinct().Count() > 1)
            {
                _entrustBatchNo = "-";
                return;
            }
            _entrustBatchNo = DefaultValue.BatchSerialNo.ToString();
        }


        /// <summary>
        /// 设置指令序号
        /// </summary>
        private void setInsID()
        {
            var tmp = from x in Detail select x.InsId;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _insID = "多个";
                return;
            }
            //从缺省数据中获取值
            if (tmp.Distinct().Count() > 1)
            {
                _insID = "-";
                return;
            }
            // Ids and serial numbers are numeric on the record and shown as text.
            _insID = DefaultValue.InsId.ToString();
        }

        /// <summary>
        /// 设置产品
        /// </summary>
        private void setFundName()
        {
            var tmp = from x in Detail select x.FundId;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _fundName = "多个";
                return;
            }
            //从缺省数据中获取值
            if (tmp.Distinct().Count() > 1)
            {
                _fundName = "-";
                return;
            }
            // tmp.First() is the single shared fund id, the same as DefaultValue.FundId.
            IFundCache tempFund = GContext.Get<IClientCacheReader>().Fund.GetPK(tmp.First(), false);
            if (tempFund == null || tempFund.IsNull())
            {
                // A fund id missing from the cache shows "多个", the same placeholder used for an
                // empty group.
                _fundName = "多个";
                return;
            }
            _fundName = getValue(tempFund.FundName);
        }
        /// <summary>
        /// 设置单元
        /// </summary>
        private void setAssetName()
        {
            var tmp = from x in Detail select x.AssetId;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _assetName = "多个";
                return;
            }
            //从缺省数据中获取值
            if (tmp.Distinct().Count() > 1)
            {
                _assetName = "-";
                return;
            }
            // Same lookup as setFundName for the unit; a missing cache entry or blank name shows
            // "多个".
            IAssetCache tempAsset = GContext.Get<IClientCacheReader>().Asset.GetPK(tmp.First(), false);
            if (tempAsset == null || tempAsset.IsNull())
            {
                _assetName = "多个";
                return;
            }
            _assetName = getValue(tempAsset.AssetName);
        }

        /// <summary>
        /// 设置组合
        /// </summary>
        private void setCombiName()
        {
            var tmp = from x in Detail select x.CombiId;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _combiName = "多个";
                return;
            }
            //从缺省数据中获取值
            if (tmp.Distinct().Count() > 1)
            {
                _combiName = "-";
                return;
            }
            // Same lookup as setFundName for the combination; a missing cache entry or blank name
            // shows "多个".
            ICombiCache tempCombi = GContext.Get<IClientCacheReader>().Combi.GetPK(tmp.First(), false);
            if (tempCombi == null || tempCombi.IsNull())
            {
                _combiName = "多个";
                return;
            }
            _combiName = getValue(tempCombi.CombiName);
        }

        /// <summary>
        /// 设置市场
        /// </summary>
        private void setMarketName()
        {
            var tmp = from x in Detail select x.MarketNo;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _marketName = "多个";
                return;
            }
            //从缺省数据中获取值
            if (tmp.Distinct().Count() > 1)
            {
                _marketName = "-";
                return;
            }
            // Resolves the shared market number through the market cache rather than the
            // MarketCache property, so the property's stored entry is left untouched.
            IMarketCache tempMarket = GContext.Get<IClientCacheReader>().Market.GetPK(tmp.First(), false);
            if (tempMarket == null || tempMarket.IsNull())
            {
                _marketName = "多个";
                return;
            }
            _marketName = getValue(tempMarket.MarketName);
        }

        /// <summary>
        /// 设置总费用
        /// </summary>
        private void setTotalFee()
        {
            // Sums fees over every deal in the group; an empty group gives 0.
            _totalFee = (from x in Detail select x.TotalFee).Sum();
        }


        /// <summary>
        /// 设置板块类型
        /// </summary>
        private void setBoardTypeName()
        {
            List<char> typelist = new List<char>();
            IStockCache stock;
            foreach (var detail in Detail)
            {
                // Each deal's own market and code are looked up, so the board type is checked per
                // deal, not only for the default record.
                stock = CommFunc.getStockCache(detail.MarketNo, detail.ReportCode);
                // A missing stock or a zero board type is recorded as the character '0', so
                // unknown types still take part in the comparison below.
                if (stock == null || stock.IsNull() || stock.BoardType == 0 || string.IsNullOrWhiteSpace(stock.BoardType.ToString()))
                {
                    typelist.Add('0');
                }
                else
                {
                    typelist.Add(stock.BoardType);
                }
            }

            // This query serves only to detect an empty group; its balances are not used further.
            var tmp = from x in Detail select x.DealBalance;
            if (tmp == null || tmp.Distinct().Count() == 0)
            {
                _boardBlockType = "多个";
                return;
            }

            // A group mixing a deal with no known board type ('0') and one with a known type
            // yields two distinct entries and therefore "-".
            List<char> distinctBoardTypes = typelist.Distinct().ToList();
            if (distinctBoardTypes == null || distinctBoardTypes.Distinct().Count() == 0)
            {
                _boardBlockType = "多个";
                return;
            }
            //从缺省数据中获取值
            if (distinctBoardTypes.Distinct().Count() > 1)
            {
                _boardBlockType = "-";
                return;
            }
            // The single board type character is cast to the BoardBlock enum and shown by its enum
            // name; a value with no enum member prints as its number.
            _boardBlockType = ((BoardBlock)distinctBoardTypes[0]).ToString();
        }

        /// <summary>
        /// 空时设置为多个
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string getValue(string value)
        {
            // Null, empty and whitespace-only names all map to "多个".
            if (string.IsNullOrWhiteSpace(value))
            {
                return "多个";
            }
            return value;
        }

        /// <summary>
        /// 设置值
        /// </summary>
        public override void SetValue()
        {
            //得到缺省值
            setDefaultValue();
            //设置每笔成交当中合并项的值
            setDealNo();
            // Every setter after setDefaultValue may read DefaultValue, so that call must stay
            // first; the remaining setters each compute from Detail independently, so their order
            // does not matter.
            setDealTime();
            setStockCode();
            setStockName();
            setEntrustDirection();
            setDealNum();
            setDealBalance();
            // setDealPrice computes its own totals and does not depend on the fields set by
            // setDealNum or setDealBalance.
            setDealPrice();
            setEntrustNo();
            setBatchSerialNo();
            setInsID();
            setFundName();
            setAssetName();
            setCombiName();
            setMarketName();
            setTotalFee();
            // Runs a cache lookup per deal, so its cost grows with the group size on every
            // SetValue.
            setBoardTypeName();
        }

    }
}
