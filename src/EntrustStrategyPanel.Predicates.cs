/*
 * Supplies the predicates, comparers and small capture classes that the entrust strategy panel
 * hands to its grids and cache queries. Status filters combine the panel's shared cache filter
 * with a status check keyed by radio button captions. Batch comparers order rows by entrust batch
 * number. The nested context classes hold one cache item or entity, plus the panel where needed,
 * so that their instance methods can serve as per-item predicates over advise caches, change
 * records and margin stock-type caches. Each context's fields must be set before its methods are
 * called.
 */
namespace O.Menu.Trade.StrategyMonitor
{
    using AMF.BaseControlWF;
    using AMF.BizControlWF.GridControls;
    using AMF.Cache;
    using AMF.Cache.EquityCache;
    using AMF.Common;
    using O.BizControl.Rzrq;
    using O.BizControl.Spot;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public partial class EntrustStrategyPanel : OUserControl, IEntrustPanelView
    {
        public delegate void NoMoreTipChangedHandler(string type, bool args);

        public delegate void OneChangeClick();
        /// <summary>
        /// A null cache returns false without calling EntrustCacheFilter, so the shared filter only
        /// ever sees non-null margin caches from this path.
        /// </summary>
        private bool FilterRzrqCache(IRzrqEntrustCache cache) =>
            (cache != null) && this.EntrustCacheFilter(cache);

        private bool FilterSpotCache(ISpotEntrustCache cache) =>
            (cache != null) && this.EntrustCacheFilter(cache);

        /// <summary>
        /// Every status filter first applies the shared cache filter, then asks MatchStatusType with the
        /// radio button's Text. The status is therefore identified by the button caption, and
        /// changing a caption changes which orders match.
        /// </summary>
        private bool MatchRzrqAll(RzrqEntrustEntity entity) =>
            this.EntrustCacheFilter(entity.CacheItem) && this.MatchStatusType(this.rbtAll.Text, entity.CacheItem);

        private bool MatchRzrqUnfinished(RzrqEntrustEntity entity) =>
            this.EntrustCacheFilter(entity.CacheItem) && this.MatchStatusType(this.rbtUnfinish.Text, entity.CacheItem);

        private bool MatchRzrqFinished(RzrqEntrustEntity entity) =>
            this.EntrustCacheFilter(entity.CacheItem) && this.MatchStatusType(this.rbtFinish.Text, entity.CacheItem);

        private bool MatchRzrqCancel(RzrqEntrustEntity entity) =>
            this.EntrustCacheFilter(entity.CacheItem) && this.MatchStatusType(this.rbtCancel.Text, entity.CacheItem);

        private bool MatchRzrqAbolish(RzrqEntrustEntity entity) =>
            this.EntrustCacheFilter(entity.CacheItem) && this.MatchStatusType(this.rbtAbolish.Text, entity.CacheItem);

        /// <summary>
        /// Returns Less when the left batch number is larger and Greater otherwise, ties included.
        /// For batches 7 and 5, comparing 7 with 5 gives Less and comparing 5 with 7 gives Greater.
        /// </summary>
        private static SortResult CompareRzrqBatchNo(RzrqEntrustEntity left, RzrqEntrustEntity right) =>
            ((left.EntrustBatchNo > right.EntrustBatchNo) ? SortResult.Less : SortResult.Greater);

        /// <summary>
        /// The cash-account filters follow the same rule as the margin ones: the shared cache
        /// filter first, then MatchStatusType with the radio button caption.
        /// </summary>
        private bool MatchSpotAll(EntrustEntity entity) =>
            this.EntrustCacheFilter(entity.CacheItem) && this.MatchStatusType(this.rbtAll.Text, entity.CacheItem);

        private bool MatchSpotUnfinished(EntrustEntity entity) =>
            this.EntrustCacheFilter(entity.CacheItem) && this.MatchStatusType(this.rbtUnfinish.Text, entity.CacheItem);

        private bool MatchSpotFinished(EntrustEntity entity) =>
            this.EntrustCacheFilter(entity.CacheItem) && this.MatchStatusType(this.rbtFinish.Text, entity.CacheItem);

        private bool MatchSpotCancel(EntrustEntity entity) =>
            this.EntrustCacheFilter(entity.CacheItem) && this.MatchStatusType(this.rbtCancel.Text, entity.CacheItem);

        private bool MatchSpotAbolish(EntrustEntity entity) =>
            this.EntrustCacheFilter(entity.CacheItem) && this.MatchStatusType(this.rbtAbolish.Text, entity.CacheItem);

        /// <summary>
        /// Uses the same ordering as the margin comparer, applied to cash-account entities.
        /// </summary>
        private static SortResult CompareSpotBatchNo(EntrustEntity left, EntrustEntity right) =>
            ((left.EntrustBatchNo > right.EntrustBatchNo) ? SortResult.Less : SortResult.Greater);

        /// <summary>
        /// Keeps only strategy caches whose SchemeCode equals the panel's ShcemeCode.
        /// </summary>
        private bool MatchSchemeCode(ISpotStrategyCache p) =>
            p.SchemeCode == ShcemeCode;

        /// <summary>
        /// Any nonzero ErrorNo counts as a failed cancel, so zero is the only value treated as
        /// success.
        /// </summary>
        private static bool IsCancelFailed(CancelResultEntity p) =>
            p.ErrorNo != 0;

        /// <summary>
        /// Holds the panel and one cash-account entrust cache so its methods can test advise caches
        /// against that entrust.
        /// </summary>
        private sealed class SpotEntrustFilterContext
        {
            public EntrustStrategyPanel Panel;
            public ISpotEntrustCache cache;

            /// <summary>
            /// The entrust's SchemeCode is converted on every call, so a value Convert.ToInt32
            /// cannot convert throws instead of yielding false.
            /// </summary>
            public bool MatchSchemeSerial(IAdviseCache p) =>
                (p.SchemeSerialNo == Convert.ToInt32(this.cache.SchemeCode));

            /// <summary>
            /// An advise matches when its batch serial equals the entrust's and, if the panel has a
            /// menu id list, its TradeInterfaceType appears in that comma-separated list. With a
            /// null or empty list any interface type passes. With "1,3", types 1 and 3 match and 2
            /// does not.
            /// </summary>
            public bool MatchBatchAndMenu(IAdviseCache p)
            {
                if (p.BatchSerialNo == this.cache.BatchSerialNo)
                {
                    if (!string.IsNullOrEmpty(this.Panel._menuIdList))
                    {
                        // Split does not trim, so an entry like " 3" never equals "3". The list is
                        // split again on every call.
                        string[] source = this.Panel._menuIdList.Split(new char[] { ',' });
                        return source.Contains<string>(p.TradeInterfaceType.ToString());
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Margin-account counterpart of the cash context, applying the same scheme and batch/menu
        /// rules to an IRzrqEntrustCache.
        /// </summary>
        private sealed class RzrqEntrustFilterContext
        {
            public EntrustStrategyPanel Panel;
            public IRzrqEntrustCache cache;

            public bool MatchSchemeSerial(IAdviseCache p) =>
                (p.SchemeSerialNo == Convert.ToInt32(this.cache.SchemeCode));

            public bool MatchBatchAndMenu(IAdviseCache p)
            {
                if (p.BatchSerialNo == this.cache.BatchSerialNo)
                {
                    if (!string.IsNullOrEmpty(this.Panel._menuIdList))
                    {
                        string[] source = this.Panel._menuIdList.Split(new char[] { ',' });
                        return source.Contains<string>(p.TradeInterfaceType.ToString());
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Lets change records be matched to one pending cash entrust by comparing EntrustId with
        /// its EntrustNo.
        /// </summary>
        private sealed class PendingSpotEntrustContext
        {
            public EntrustEntity pendingentity;

            public bool MatchEntrustNo(EntrustChangeEntity p) =>
                (p.EntrustId == this.pendingentity.EntrustNo);
        }

        /// <summary>
        /// Matches change records against a pending margin entrust's EntrustNo.
        /// </summary>
        private sealed class PendingRzrqEntrustContext
        {
            public EntrustStrategyPanel.PendingSpotEntrustContext Context;
            public RzrqEntrustEntity rzrqEntrustEntity;

            public bool MatchEntrustNo(EntrustChangeEntity p) =>
                (p.EntrustId == this.rzrqEntrustEntity.EntrustNo);
        }

        /// <summary>
        /// Gathers entrust ids from change records. listno must be assigned before Collect runs,
        /// and duplicates and arrival order are kept.
        /// </summary>
        private sealed class EntrustIdCollector
        {
            public List<int> listno;

            public void Collect(EntrustChangeEntity x)
            {
                this.listno.Add(x.EntrustId);
            }
        }

        /// <summary>
        /// Pairs a collector with a pending cash entrust so that matching change records can be
        /// found and their ids gathered.
        /// </summary>
        private sealed class PendingSpotCollectorContext
        {
            public EntrustStrategyPanel.EntrustIdCollector Collector;
            public EntrustEntity pendingentity;

            public bool MatchEntrustNo(EntrustChangeEntity p) =>
                (p.EntrustId == this.pendingentity.EntrustNo);
        }

        /// <summary>
        /// Margin counterpart, matching change records on the margin entrust's EntrustNo.
        /// </summary>
        private sealed class PendingRzrqCollectorContext
        {
            public EntrustStrategyPanel.PendingSpotCollectorContext SpotContext;
            public EntrustStrategyPanel.EntrustIdCollector Collector;
            public RzrqEntrustEntity rzrqEntrustEntity;

            public bool MatchEntrustNo(EntrustChangeEntity p) =>
                (p.EntrustId == this.rzrqEntrustEntity.EntrustNo);
        }

        /// <summary>
        /// Holds a margin entrust cache and its stock cache so that margin trade stock-type entries
        /// can be matched against them.
        /// </summary>
        private sealed class CancelContext
        {
            public IRzrqEntrustCache cache;
            public IStockCache stockCache;

            /// <summary>
            /// Both market and stock type must match. The stock type is read only after the market
            /// check passes, so stockCache is not touched for entries from another market.
            /// </summary>
            public bool MatchMarketAndStockType(IRzrqTradeStockTypeCache o)
            {
                if (o.MarketNo == this.cache.MarketNo)
                {
                    return (o.StockType == this.stockCache.StockType);
                }
                return false;
            }
        }
    }
}
