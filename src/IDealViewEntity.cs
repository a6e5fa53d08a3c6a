namespace O.Menu.Trade.StrategyMonitor
{
    /// <summary>
    /// 成交树行
    /// </summary>
    /// <remarks>
    /// A trade row or a trade group row of the deal tree, spot or margin. The tree controller is
    /// typed on this interface so both row kinds go into one list; the columns bind to the rows'
    /// own properties by field name.
    /// </remarks>
    public interface IDealViewEntity
    {
    }
}
