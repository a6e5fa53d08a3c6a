// Stand-in for the maker's shared equity library (O.EquityCommon): the helpers, business-rule
// look-ups, state codes and cancel entities the menu code uses. The look-ups read the caches and
// the parameter tables of the trading-server stand-in (Stubs.Server.TradingServer).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using AMF.Cache;
using AMF.Cache.EquityCache;
using AMF.GlobalContext;
using Stubs.Server;

namespace O.EquityCommon
{
    /// <summary>Fixed trade interface (menu) numbers.</summary>
    public static class TradeInterfaceTypeDef
    {
        public const int 双边报价 = 62;
    }

    /// <summary>Field names of the order grid columns (property names of the order rows).</summary>
    public static class TableFieldName
    {
        public const string 指令序号 = "InsNo";
        public const string 委托金额 = "EntrustBalance";
        public const string 挂单状态 = "PendingNum";
        public const string 策略编号 = "SchemeNo";
    }

    /// <summary>Keys of the "don't ask again" choices an order panel raises.</summary>
    public static class EquityTradeChecker
    {
        /// <summary>Confirm before cancelling orders.</summary>
        public const string USER_NO_MORE_TIP_CONFIRM_CAN_ENTRUST = "BeforCancelOrder";

        /// <summary>Show the result after cancelling orders.</summary>
        public const string USER_NO_MORE_TIP_CLIENT_CANCEL_TIPS = "CancelEntrustNeedTips";
    }

    /// <summary>Entrust direction groups (direction numbers of the entrust direction dictionary).</summary>
    public static class ConstParam
    {
        /// <summary>Directions of a plain priced order: buy, sell, margin buy, short sell.</summary>
        public static readonly List<int> SingleAllDirectionsLst = new List<int> { 1, 2, 51, 52 };

        /// <summary>Repay directions: buy to return stock, sell to repay cash.</summary>
        public static readonly List<int> RepayAllDirectionsLst = new List<int> { 53, 54 };
    }

    /// <summary>Board of a security.</summary>
    public enum BoardBlock
    {
        NA,
        Hold,
        Main,
        SME,
        GEM,
        STAR
    }

    /// <summary>Status codes of a basket (bulk) order, as their characters.</summary>
    public enum EntrustState
    {
        fcFBTJ = '1',
        fcFBTG = '2',
        fcDFSPF = '3',
        fcDFTG = '4',
        fcQBCJ = '7',
        fcFBJX = '8',
        fcFBSB = '9',
        fcDWYS = 'a',
        fcFBCG = 'D'
    }

    /// <summary>Price type codes, as their characters.</summary>
    public enum PriceType
    {
        ptLiveMarket = '0',
        ptFiveDirect = '1',
        ptLiveMarket1 = 'a',
        ptMarket5 = 'b',
        ptSameSidePrice = 'c',
        ptLiveMarket2 = 'd'
    }

    /// <summary>How a row of a confirm list is treated.</summary>
    public enum ConfirmType
    {
        Confirm,
        ConfirmNo,
        TIP
    }

    /// <summary>
    /// Trade business rule of a spot order kind (market, stock type, direction); the margin rule
    /// (O.BizControl.Rzrq.RzrqEntrustEntity) has the same fields.
    /// </summary>
    public class SpotEntrustEntity
    {
        public int MarketNo { get; set; }
        public int TradePlatform { get; set; }
        public int StockType { get; set; }
        public int EntrustDirection { get; set; }
        public bool SupportCancel { get; set; }
        public string NumUnit { get; set; }
    }

    /// <summary>Units of a spot stock type on a market.</summary>
    public class SpotStockTypeEntity
    {
        public string PriceUnit { get; set; }
    }

    /// <summary>Units of a margin stock type on a market.</summary>
    public class RzrqStockTypeEntity : SpotStockTypeEntity
    {
    }

    /// <summary>
    /// The parameter tables behind the business-rule look-ups, read from the trading server:
    /// SpotCommBusiness / RzrqCommonBusiness (one row a market, platform, stock type, direction and
    /// block type; SupportCancel defaults to true when a row does not say) and SpotTradeStockType /
    /// RzrqTradeStockType (units of a stock type on a market). Spot and Rzrq load on first use and
    /// again on Reload.
    /// </summary>
    internal sealed class BusinessRules
    {
        private static BusinessRules _spot;
        private static BusinessRules _rzrq;
        private readonly List<Dictionary<string, string>> _business;
        private readonly List<Dictionary<string, string>> _stockTypes;

        private BusinessRules(string businessTable, string stockTypeTable)
        {
            TradingServer server = TradingServer.Current;
            _business = server == null ? new List<Dictionary<string, string>>() : server.GetRows(businessTable);
            _stockTypes = server == null ? new List<Dictionary<string, string>>() : server.GetRows(stockTypeTable);
        }

        public static BusinessRules Spot
        {
            get { return _spot ?? Reload(false); }
        }

        public static BusinessRules Rzrq
        {
            get { return _rzrq ?? Reload(true); }
        }

        public static BusinessRules Reload(bool rzrq)
        {
            if (rzrq)
            {
                return _rzrq = new BusinessRules("RzrqCommonBusiness", "RzrqTradeStockType");
            }
            return _spot = new BusinessRules("SpotCommBusiness", "SpotTradeStockType");
        }

        private static string Text(Dictionary<string, string> row, string name)
        {
            string value;
            return row.TryGetValue(name, out value) && value != null ? value : string.Empty;
        }

        private static int Int(Dictionary<string, string> row, string name)
        {
            int value;
            return int.TryParse(Text(row, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>A number handed in as text; -1 (matching no row) when it is not one.</summary>
        public static int ParseInt(string text)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : -1;
        }

        private Dictionary<string, string> FindStockType(int marketNo, int stockType)
        {
            return _stockTypes.Find(r => Int(r, "MarketNo") == marketNo && Int(r, "StockType") == stockType);
        }

        /// <summary>The units of a stock type on a market, or null.</summary>
        public T StockTypeRule<T>(string marketNo, string stockType) where T : SpotStockTypeEntity, new()
        {
            Dictionary<string, string> row = FindStockType(ParseInt(marketNo), ParseInt(stockType));
            return row == null ? null : new T { PriceUnit = Text(row, "PriceUnit") };
        }

        /// <summary>
        /// The business rule of a market, stock type and direction: the row of the block type if
        /// there is one, else the row without block type; null when the business does not exist.
        /// </summary>
        public T Business<T>(int marketNo, int stockType, int direction, string blockType) where T : SpotEntrustEntity, new()
        {
            Predicate<Dictionary<string, string>> kind = r => Int(r, "MarketNo") == marketNo
                && Int(r, "StockType") == stockType && Int(r, "EntrustDirection") == direction;
            Dictionary<string, string> row = null;
            if (!string.IsNullOrEmpty(blockType))
            {
                row = _business.Find(r => kind(r) && Text(r, "BlockType") == blockType);
            }
            row = row ?? _business.Find(r => kind(r) && Text(r, "BlockType").Length == 0);
            if (row == null)
            {
                return null;
            }
            string supportCancel = Text(row, "SupportCancel");
            Dictionary<string, string> units = FindStockType(Int(row, "MarketNo"), Int(row, "StockType"));
            return new T
            {
                MarketNo = Int(row, "MarketNo"),
                TradePlatform = Int(row, "TradePlatform"),
                StockType = Int(row, "StockType"),
                EntrustDirection = Int(row, "EntrustDirection"),
                SupportCancel = supportCancel.Length == 0 || supportCancel == "1"
                    || string.Equals(supportCancel, "true", StringComparison.OrdinalIgnoreCase),
                NumUnit = units == null ? string.Empty : Text(units, "QuantityUnit")
            };
        }
    }

    /// <summary>Spot helpers: rights, securities, boards and the spot business rules.</summary>
    public static class CommFunc
    {
        /// <summary>Whether rows are shown by the operator's asset/combi rights (not only own rows).</summary>
        public static bool OpenTradeCommonRights()
        {
            TradingServer server = TradingServer.Current;
            return server != null && server.OpenTradeCommonRights;
        }

        /// <summary>Whether the operator has rights on the asset unit and combination.</summary>
        public static bool IsAssetCombiRightAvailable(int assetId, int combiId)
        {
            TradingServer server = TradingServer.Current;
            return server != null && server.HasAssetCombiRight(assetId, combiId);
        }

        /// <summary>The security record (an empty record when unknown).</summary>
        public static IStockCache getStockCache(int marketNo, string reportCode)
        {
            return GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(reportCode, marketNo, false);
        }

        private static BoardBlock BoardOf(int marketNo, string reportCode)
        {
            string code = reportCode ?? string.Empty;
            if (marketNo == 1)
            {
                if (code.StartsWith("688") || code.StartsWith("689"))
                {
                    return BoardBlock.STAR;
                }
                return code.StartsWith("6") ? BoardBlock.Main : BoardBlock.NA;
            }
            if (marketNo == 2)
            {
                if (code.StartsWith("300") || code.StartsWith("301"))
                {
                    return BoardBlock.GEM;
                }
                if (code.StartsWith("002"))
                {
                    return BoardBlock.SME;
                }
                return code.StartsWith("00") ? BoardBlock.Main : BoardBlock.NA;
            }
            return BoardBlock.NA;
        }

        /// <summary>The board of a security, as the BoardBlock name.</summary>
        public static string GetBoardBlockTypeStr(IStockCache stock)
        {
            if (stock == null || stock.IsNull())
            {
                return BoardBlock.NA.ToString();
            }
            return BoardOf(stock.MarketNo, stock.ReportCode).ToString();
        }

        /// <summary>
        /// The block type key of the business rules for a security: "G" on the Shanghai star
        /// board, "1" on the Shenzhen growth board, empty otherwise.
        /// </summary>
        public static string getBlockType(string reportCode, int marketNo)
        {
            switch (BoardOf(marketNo, reportCode))
            {
                case BoardBlock.STAR:
                    return "G";
                case BoardBlock.GEM:
                    return "1";
                default:
                    return string.Empty;
            }
        }

        /// <summary>Whether a product is a plainly managed (non-MOM, manage type '0') fund.</summary>
        public static bool IsAdviceFund(int fundId)
        {
            IFundCache fund = GContext.Get<AMF.Cache.IClientCacheReader>().Fund.GetPK(fundId, false);
            return fund != null && !fund.IsNull() && fund.FundManageType == '0' && fund.IsMomFund == '0';
        }

        /// <summary>(Re)loads the spot business rules and stock-type units from the server.</summary>
        public static void InitSpotParam()
        {
            BusinessRules.Reload(false);
        }

        /// <summary>The units of a stock type on a market, or null.</summary>
        public static SpotStockTypeEntity GetSpotTradeStockTypeRule(string marketNo, string stockType)
        {
            return BusinessRules.Spot.StockTypeRule<SpotStockTypeEntity>(marketNo, stockType);
        }

        /// <summary>The spot business rule of a market, stock type, direction and block type, or null.</summary>
        public static SpotEntrustEntity GetEntrustInfo(string marketNo, string stockType, string entrustDirection, string blockType)
        {
            return BusinessComm.GetTradeBusiness(BusinessRules.ParseInt(marketNo), BusinessRules.ParseInt(stockType),
                BusinessRules.ParseInt(entrustDirection), blockType);
        }

        /// <summary>The program folder (without a trailing separator).</summary>
        public static string GetSystemPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }

    /// <summary>Spot trade business look-up.</summary>
    public static class BusinessComm
    {
        public static SpotEntrustEntity GetTradeBusiness(int marketNo, int stockType, int entrustDirection, string blockType)
        {
            return BusinessRules.Spot.Business<SpotEntrustEntity>(marketNo, stockType, entrustDirection, blockType);
        }
    }

    /// <summary>Margin helpers: the margin business rules.</summary>
    public static class RzrqCommFunc
    {
        /// <summary>(Re)loads the margin business rules and stock-type units from the server.</summary>
        public static void InitSpotParam()
        {
            BusinessRules.Reload(true);
        }

        /// <summary>The units of a margin stock type on a market, or null.</summary>
        public static RzrqStockTypeEntity GetSpotTradeStockTypeRule(string marketNo, string stockType)
        {
            return BusinessRules.Rzrq.StockTypeRule<RzrqStockTypeEntity>(marketNo, stockType);
        }

        /// <summary>The margin business rule of a market, stock type, direction and block type, or null.</summary>
        public static O.BizControl.Rzrq.RzrqEntrustEntity GetEntrustInfo(string marketNo, string stockType, string entrustDirection, string blockType)
        {
            return RzrqComm.GetBusiness(BusinessRules.ParseInt(marketNo), BusinessRules.ParseInt(stockType),
                BusinessRules.ParseInt(entrustDirection), blockType);
        }
    }

    /// <summary>Margin trade business look-up.</summary>
    public static class RzrqComm
    {
        public static O.BizControl.Rzrq.RzrqEntrustEntity GetBusiness(int marketNo, int stockType, int entrustDirection, string blockType)
        {
            return BusinessRules.Rzrq.Business<O.BizControl.Rzrq.RzrqEntrustEntity>(marketNo, stockType, entrustDirection, blockType);
        }
    }

    /// <summary>Small number helpers.</summary>
    public static class InsComm
    {
        public static bool DoubleEqualZero(double value)
        {
            return Math.Abs(value) < 1e-8;
        }
    }

    /// <summary>Division of quantities for ratio columns.</summary>
    public static class NumberHelper
    {
        /// <summary>
        /// a / b to the given decimals (0 when b is 0): rounded half away from zero, except with
        /// RoundMode.None, which keeps the plain quotient.
        /// </summary>
        public static double DoubleDivision(double a, double b, int decimals, AMF.Common.RoundMode mode = AMF.Common.RoundMode.Default)
        {
            if (b == 0)
            {
                return 0;
            }
            double value = a / b;
            if (mode == AMF.Common.RoundMode.None)
            {
                return value;
            }
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>Look-ups of names for grid rows.</summary>
    public static class DataHelper
    {
        /// <summary>The security name, or empty when the security is unknown.</summary>
        public static string GetStockName(int marketNo, string reportCode)
        {
            IStockCache stock = CommFunc.getStockCache(marketNo, reportCode);
            return stock == null || stock.IsNull() ? string.Empty : stock.StockName;
        }
    }

    /// <summary>Equity settings paths.</summary>
    public static class CommonHelper
    {
        /// <summary>
        /// The folder prefix configured for an equity setting item. Nothing configures one here,
        /// so the prefix is empty and a layout path starts at the program folder.
        /// </summary>
        public static string GetEquityPath(string item)
        {
            return string.Empty;
        }
    }

    /// <summary>A row of the cancel confirm list (spot, margin and basket orders).</summary>
    public class CancelEntrustEntity
    {
        [DisplayName("委托批号")]
        public int EntrustBatchNo { get; set; }

        [DisplayName("委托序号")]
        public int EntrustNo { get; set; }

        [DisplayName("证券代码")]
        public string StockCode { get; set; }

        [DisplayName("证券名称")]
        public string StockName { get; set; }

        [DisplayName("委托方向")]
        public int EntrustDirect { get; set; }

        [DisplayName("委托价格")]
        public double EntrustPrice { get; set; }

        [DisplayName("未成交数量")]
        public double EntrustNum { get; set; }

        [DisplayName("成交数量")]
        public double DealNum { get; set; }

        [DisplayName("成交进度")]
        public double DealProcess { get; set; }

        [DisplayName("委托状态")]
        public char EntrustStatus { get; set; }

        [DisplayName("价格类型")]
        public char PriceType { get; set; }

        [DisplayName("成交金额")]
        public double DealAmount { get; set; }

        [DisplayName("成交均价")]
        public double DealAvgPrice { get; set; }

        [DisplayName("委托时间")]
        public int EntrustTime { get; set; }

        [DisplayName("产品")]
        public int FundId { get; set; }

        [DisplayName("单元")]
        public int AssetId { get; set; }

        [DisplayName("组合")]
        public int ComboId { get; set; }

        [DisplayName("撤单原因")]
        public string RevokeCause { get; set; }

        [DisplayName("指令序号")]
        public int InsNo { get; set; }

        [Browsable(false)]
        public ConfirmType ConfirmResult { get; set; }

        [Browsable(false)]
        public string TipStr { get; set; }

        /// <summary>The text of a row that may not be confirmed (empty for a plain row).</summary>
        [Browsable(false)]
        public string ConfirmStr { get; set; }
    }

    /// <summary>The answer of the server to the cancel of one order.</summary>
    public class RetCancel
    {
        public int EntrustSerialNo { get; set; }
        public int ErrorNo { get; set; }
        public string ErrorMsg { get; set; }
    }
}
