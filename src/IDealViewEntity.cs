namespace O.Menu.Trade.StrategyMonitor
{
    /// <summary>
    /// 成交树行
    /// </summary>
    /// <remarks>
    /// Common shape of a trade row and of a trade group row in the deal tree, spot or margin. The
    /// tree controller is typed on this interface, so both row kinds bind to the same columns.
    /// </remarks>
    public interface IDealViewEntity
    {
        /// <summary>
        /// 成交序号
        /// </summary>
        string DealNo { get; }

        /// <summary>
        /// 成交时间
        /// </summary>
        string DealTime { get; }

        /// <summary>
        /// 证券代码
        /// </summary>
        string StockCode { get; }

        /// <summary>
        /// 证券名称
        /// </summary>
        string StockName { get; }

        /// <summary>
        /// 委托方向
        /// </summary>
        int EntrustDirect { get; }

        /// <summary>
        /// 委托方向
        /// </summary>
        string EntrustDirection { get; }

        /// <summary>
        /// 成交价格
        /// </summary>
        double DealPrice { get; }

        /// <summary>
        /// 成交数量
        /// </summary>
        double DealNum { get; }

        /// <summary>
        /// 成交金额
        /// </summary>
        double DealBalance { get; }

        /// <summary>
        /// 委托序号
        /// </summary>
        string EntrustNo { get; }

        /// <summary>
        /// 委托批号
        /// </summary>
        string EntrustBatchNo { get; }

        /// <summary>
        /// 指令序号
        /// </summary>
        string InsID { get; }

        /// <summary>
        /// 产品
        /// </summary>
        int FundId { get; }

        /// <summary>
        /// 单元
        /// </summary>
        int AssetId { get; }

        /// <summary>
        /// 组合
        /// </summary>
        int CombiId { get; }

        /// <summary>
        /// 产品名称
        /// </summary>
        string FundName { get; }

        /// <summary>
        /// 单元名称
        /// </summary>
        string AssetName { get; }

        /// <summary>
        /// 组合名称
        /// </summary>
        string CombiName { get; }

        /// <summary>
        /// 市场代码
        /// </summary>
        int MarketNo { get; }

        /// <summary>
        /// 市场名称
        /// </summary>
        string MarketName { get; }

        /// <summary>
        /// 总费用
        /// </summary>
        double TotalFee { get; }

        /// <summary>
        /// 板块类型
        /// </summary>
        string BoardBlockType { get; }
    }
}
