// Stand-in for the client framework's grid library (AMF.BizControlWF.GridControls): the
// controllers that feed a grid or a tree from a cache table. They wrap each cache record in its
// view model, keep the records that pass the filter, sort, group, page, bind the result to the
// grid or tree, and do it again when the table raises Changed, on their Windows Forms timer and on
// the refresh calls. Dispose stops them.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AMF.Cache;
using DevExpress.XtraGrid.Views.Grid;
using Stubs.Grid;

namespace AMF.BizControlWF.GridControls
{
    /// <summary>
    /// A flat grid of one row per cache record. The predicates are chosen by DataMatchType
    /// (at first the first key of the dictionary).
    /// </summary>
    public class OCacheViewController<TView, TCache> : IDisposable
        where TView : CacheViewModel<TCache>, new()
        where TCache : class, ICacheItem
    {
        private readonly OGridControl _gridControl;
        private readonly Dictionary<string, Predicate<TView>> _dataMatch;
        private readonly SortFunc<TView> _sortFunc;
        private readonly int _interval;
        private readonly CacheFeed<TCache> _feed;
        private readonly List<TView> _rows = new List<TView>();
        private Dictionary<TCache, TView> _wrappers = new Dictionary<TCache, TView>(ReferenceComparer<TCache>.Instance);

        /// <param name="interval">Milliseconds between the timer's re-reads of the cache.</param>
        /// <param name="visibleRowCount">Rows the grid shows at once; not needed here, the grid scrolls.</param>
        /// <param name="viewAutoTimer">Whether the timer re-reads the cache.</param>
        /// <param name="isCacheLoad">Whether the cache is read already here rather than in CacheViewLoad.</param>
        public OCacheViewController(OGridControl gridControl, ICacheTable<TCache> cache,
            Dictionary<string, Predicate<TView>> dataMatch, SortFunc<TView> sortFunc,
            int interval = 1000, int visibleRowCount = 0, bool viewAutoTimer = false, bool isCacheLoad = false)
        {
            _gridControl = gridControl;
            _dataMatch = dataMatch ?? new Dictionary<string, Predicate<TView>>();
            _sortFunc = sortFunc;
            _interval = viewAutoTimer ? interval : 0;
            foreach (string key in _dataMatch.Keys)
            {
                DataMatchType = key;
                break;
            }
            _feed = new CacheFeed<TCache>(gridControl, cache, Rebuild, () => GridBinder.Refresh(_gridControl, _rows, Rebuild));
            if (isCacheLoad)
            {
                _feed.Read();
            }
        }

        /// <summary>Key of the predicate in use; RefreshViewNow applies a new one.</summary>
        public string DataMatchType { get; set; }

        /// <summary>Newest records (last in the cache) first.</summary>
        public bool InsertDataReverse { get; set; }

        /// <summary>Keep the selected rows selected when the rows are rebuilt.</summary>
        public bool FixSelectedRow { get; set; }

        /// <summary>Reads the cache, binds the rows and starts following the cache.</summary>
        public void CacheViewLoad()
        {
            _feed.Load(_interval);
        }

        /// <summary>Reads the cache again and rebuilds the rows.</summary>
        public void RefreshFromCache()
        {
            _feed.Reload();
        }

        /// <summary>Rebuilds the rows from the records last read (e.g. after DataMatchType changed).</summary>
        public void RefreshViewNow()
        {
            Rebuild();
        }

        public void Dispose()
        {
            _feed.Dispose();
        }

        private void Rebuild()
        {
            if (_feed.Disposed)
            {
                return;
            }
            Predicate<TView> match = null;
            if (DataMatchType != null)
            {
                _dataMatch.TryGetValue(DataMatchType, out match);
            }
            List<TCache> records = new List<TCache>(_feed.Snapshot);
            if (InsertDataReverse)
            {
                records.Reverse();
            }
            Dictionary<TCache, TView> wrappers = new Dictionary<TCache, TView>(ReferenceComparer<TCache>.Instance);
            List<TView> rows = new List<TView>();
            foreach (TCache record in records)
            {
                if (record == null || record.IsNull() || wrappers.ContainsKey(record))
                {
                    continue;
                }
                TView row;
                if (!_wrappers.TryGetValue(record, out row))
                {
                    row = new TView();
                    row.CacheItem = record;
                }
                row.SetValue();
                wrappers[record] = row;
                if (match == null || match(row))
                {
                    rows.Add(row);
                }
            }
            _wrappers = wrappers;
            if (_sortFunc != null)
            {
                RowSorter.Sort(rows, _sortFunc);
            }
            GridBinder.Bind(_gridControl, _rows, rows, FixSelectedRow);
        }
    }

    /// <summary>
    /// A grid of one row per group of cache records: the records that pass the filter, grouped by
    /// the key function (one row per key, its Detail the group's records).
    /// </summary>
    public class OCacheGroupViewController<TView, TCache> : IDisposable
        where TView : CacheGroupViewModel<TCache>, new()
        where TCache : class, ICacheItem
    {
        private readonly OGridControl _gridControl;
        private readonly Predicate<TCache> _filter;
        private readonly Func<TCache, string> _groupKey;
        private readonly SortFunc<TView> _sortFunc;
        private readonly int _interval;
        private readonly CacheFeed<TCache> _feed;
        private readonly List<TView> _rows = new List<TView>();
        private Dictionary<string, TView> _wrappers = new Dictionary<string, TView>();

        /// <param name="interval">Milliseconds between the timer's re-reads of the cache (0: none).</param>
        /// <param name="isCacheLoad">Whether the cache is read already here rather than in CacheViewLoad.</param>
        public OCacheGroupViewController(OGridControl gridControl, ICacheTable<TCache> cache,
            Predicate<TCache> filter, Func<TCache, string> groupKey, SortFunc<TView> sortFunc,
            int interval, bool isCacheLoad)
        {
            _gridControl = gridControl;
            _filter = filter;
            _groupKey = groupKey;
            _sortFunc = sortFunc;
            _interval = interval;
            _feed = new CacheFeed<TCache>(gridControl, cache, Rebuild, () => GridBinder.Refresh(_gridControl, _rows, Rebuild));
            if (isCacheLoad)
            {
                _feed.Read();
            }
        }

        /// <summary>Keep the selected rows selected when the rows are rebuilt.</summary>
        public bool FixSelectedRow { get; set; }

        /// <summary>Reads the cache, binds the rows and starts following the cache.</summary>
        public void CacheViewLoad()
        {
            _feed.Load(_interval);
        }

        /// <summary>Reads the cache again and regroups.</summary>
        public void RefreshFromCache()
        {
            _feed.Reload();
        }

        public void Dispose()
        {
            _feed.Dispose();
        }

        private void Rebuild()
        {
            if (_feed.Disposed)
            {
                return;
            }
            Dictionary<string, TView> wrappers = new Dictionary<string, TView>();
            List<TView> rows = new List<TView>();
            foreach (KeyValuePair<string, List<TCache>> group in RecordGroups.Of(_feed.Snapshot, _filter, _groupKey))
            {
                TView row;
                if (!_wrappers.TryGetValue(group.Key, out row))
                {
                    row = new TView();
                }
                row.Groupkey = group.Key;
                row.Detail = group.Value;
                row.SetValue();
                wrappers[group.Key] = row;
                rows.Add(row);
            }
            _wrappers = wrappers;
            if (_sortFunc != null)
            {
                RowSorter.Sort(rows, _sortFunc);
            }
            GridBinder.Bind(_gridControl, _rows, rows, FixSelectedRow);
        }
    }

    /// <summary>
    /// A tree of group rows (TGroup, one per group key) with the records of each group under it
    /// (TLeaf). Filter and group function are chosen by DataMatchType (at first the first key of
    /// the filter dictionary); the group function gets DataMatchType and the record. Groups are
    /// cut into pages of PageSize; PageIndex (from 1) picks the page shown.
    /// </summary>
    public class EquityCacheTreeController<TInterface, TLeaf, TGroup, TCache> : IDisposable
        where TInterface : class
        where TLeaf : CacheTreeModelForEquity<TCache>, TInterface, new()
        where TGroup : CacheTreeGroupModelForEquity<TCache>, TInterface, new()
        where TCache : class, ICacheItem
    {
        private readonly OTreeList _treeList;
        private readonly Dictionary<string, Predicate<TCache>> _filters;
        private readonly Dictionary<string, Func<string, TCache, string>> _groupFuncs;
        private readonly SortFunc<TInterface> _sortFunc;
        private readonly int _interval;
        private readonly CacheFeed<TCache> _feed;
        private List<TInterface> _rows = new List<TInterface>();
        private Dictionary<string, TGroup> _groupWrappers = new Dictionary<string, TGroup>();
        private Dictionary<TCache, TLeaf> _leafWrappers = new Dictionary<TCache, TLeaf>(ReferenceComparer<TCache>.Instance);
        private int _pageIndex = 1;

        /// <param name="sortFunc">Order of the group rows (null: order of the cache).</param>
        /// <param name="interval">Milliseconds between the timer's re-reads of the cache (0: none).</param>
        /// <param name="isCacheLoad">Whether the cache is read already here rather than in CacheViewLoad.</param>
        public EquityCacheTreeController(OTreeList treeList, ICacheTable<TCache> cache,
            Dictionary<string, Predicate<TCache>> filters, Dictionary<string, Func<string, TCache, string>> groupFuncs,
            SortFunc<TInterface> sortFunc, int interval, bool isCacheLoad)
        {
            _treeList = treeList;
            _filters = filters != null ? new Dictionary<string, Predicate<TCache>>(filters) : new Dictionary<string, Predicate<TCache>>();
            _groupFuncs = groupFuncs != null ? new Dictionary<string, Func<string, TCache, string>>(groupFuncs) : new Dictionary<string, Func<string, TCache, string>>();
            _sortFunc = sortFunc;
            _interval = interval;
            PageSize = 1000;
            foreach (string key in _filters.Keys)
            {
                DataMatchType = key;
                break;
            }
            _feed = new CacheFeed<TCache>(treeList, cache, Rebuild, RefreshTree);
            if (isCacheLoad)
            {
                _feed.Read();
            }
        }

        /// <summary>Key of the filter and group function in use.</summary>
        public string DataMatchType { get; set; }

        /// <summary>Newest records (last in the cache) first.</summary>
        public bool InsertDataReverse { get; set; }

        /// <summary>Keep the selected rows selected when the rows are rebuilt (the tree keeps them by key).</summary>
        public bool FixSelectedRow { get; set; }

        /// <summary>Groups a page holds.</summary>
        public int PageSize { get; private set; }

        /// <summary>Groups that passed the filter (all pages).</summary>
        public int GroupDataCount { get; private set; }

        /// <summary>Whether there are more groups than one page holds.</summary>
        public bool IsPageSliced
        {
            get { return GroupDataCount > PageSize; }
        }

        /// <summary>The page shown, from 1; setting it shows that page.</summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                Rebuild();
            }
        }

        /// <summary>Reads the cache, binds the rows and starts following the cache.</summary>
        public void CacheViewLoad()
        {
            _feed.Load(_interval);
        }

        /// <summary>Reads the cache again and rebuilds the tree.</summary>
        public void RefreshFromCache()
        {
            _feed.Reload();
        }

        /// <summary>
        /// Takes filter and group function for the current DataMatchType and regroups from the
        /// first page.
        /// </summary>
        public void RefreshGroupViewNow(Predicate<TCache> filter, Func<string, TCache, string> groupFunc)
        {
            string key = DataMatchType ?? string.Empty;
            _filters[key] = filter;
            _groupFuncs[key] = groupFunc;
            _pageIndex = 1;
            Rebuild();
        }

        public void Dispose()
        {
            _feed.Dispose();
        }

        private void RefreshTree()
        {
            if (!ReferenceEquals(_treeList.DataSource, _rows))
            {
                Rebuild();
                return;
            }
            _treeList.RefreshDataSource();
        }

        private void Rebuild()
        {
            if (_feed.Disposed)
            {
                return;
            }
            string type = DataMatchType ?? string.Empty;
            Predicate<TCache> filter;
            _filters.TryGetValue(type, out filter);
            Func<string, TCache, string> groupFunc;
            _groupFuncs.TryGetValue(type, out groupFunc);

            List<TCache> records = new List<TCache>(_feed.Snapshot);
            if (InsertDataReverse)
            {
                records.Reverse();
            }
            // Without a group function every record is a top row of its own.
            List<KeyValuePair<string, List<TCache>>> groups = RecordGroups.Of(records, filter,
                groupFunc != null ? (Func<TCache, string>)(r => groupFunc(type, r)) : null);

            Dictionary<string, TGroup> groupWrappers = new Dictionary<string, TGroup>();
            List<TGroup> groupRows = new List<TGroup>();
            if (groupFunc != null)
            {
                foreach (KeyValuePair<string, List<TCache>> pair in groups)
                {
                    TGroup group;
                    if (!_groupWrappers.TryGetValue(pair.Key, out group))
                    {
                        group = new TGroup();
                    }
                    group.Groupkey = pair.Key;
                    group.Detail = pair.Value;
                    groupWrappers[pair.Key] = group;
                    groupRows.Add(group);
                }
                if (_sortFunc != null)
                {
                    List<TInterface> sorted = groupRows.ConvertAll(g => (TInterface)g);
                    RowSorter.Sort(sorted, _sortFunc);
                    groupRows = sorted.ConvertAll(g => (TGroup)g);
                }
            }
            _groupWrappers = groupWrappers;

            GroupDataCount = groupFunc != null ? groupRows.Count : 0;
            int pages = (GroupDataCount + PageSize - 1) / PageSize;
            if (_pageIndex > pages)
            {
                _pageIndex = pages;
            }
            if (_pageIndex < 1)
            {
                _pageIndex = 1;
            }

            Dictionary<TCache, TLeaf> leafWrappers = new Dictionary<TCache, TLeaf>(ReferenceComparer<TCache>.Instance);
            List<TInterface> rows = new List<TInterface>();
            if (groupFunc != null)
            {
                int first = (_pageIndex - 1) * PageSize;
                for (int i = first; i < groupRows.Count && i < first + PageSize; i++)
                {
                    TGroup group = groupRows[i];
                    group.setDefaultValue();
                    group.SetValue();
                    rows.Add(group);
                    foreach (TCache record in group.Detail)
                    {
                        rows.Add(Leaf(record, group.Groupkey, leafWrappers));
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, List<TCache>> pair in groups)
                {
                    foreach (TCache record in pair.Value)
                    {
                        rows.Add(Leaf(record, string.Empty, leafWrappers));
                    }
                }
            }
            _leafWrappers = leafWrappers;

            _rows = rows;
            _treeList.KeyFieldName = "PrimaryKey";
            _treeList.ParentFieldName = "ParentKey";
            _treeList.DataSource = _rows;
        }

        private TLeaf Leaf(TCache record, string groupKey, Dictionary<TCache, TLeaf> leafWrappers)
        {
            TLeaf leaf;
            if (!_leafWrappers.TryGetValue(record, out leaf) && !leafWrappers.TryGetValue(record, out leaf))
            {
                leaf = new TLeaf();
            }
            leaf.CacheItem = record;
            leaf.Groupkey = groupKey;
            leaf.setDefaultValue();
            leaf.SetValue();
            leafWrappers[record] = leaf;
            return leaf;
        }
    }
}

namespace Stubs.Grid
{
    using AMF.BizControlWF.GridControls;

    /// <summary>
    /// Follows one cache table for a controller: the records last read, the table's Changed event
    /// and the timer. Both run the controller's rebuild on the UI thread of the bound control.
    /// </summary>
    internal class CacheFeed<TCache> : IDisposable where TCache : class
    {
        private readonly Control _control;
        private readonly ICacheTable<TCache> _cache;
        private readonly Action _rebuild;
        private readonly Action _refresh;
        private Timer _timer;
        private bool _listening;

        public CacheFeed(Control control, ICacheTable<TCache> cache, Action rebuild, Action refresh)
        {
            _control = control;
            _cache = cache;
            _rebuild = rebuild;
            _refresh = refresh;
            Snapshot = new List<TCache>();
        }

        /// <summary>The records last read from the table.</summary>
        public List<TCache> Snapshot { get; private set; }

        private bool HasSnapshot { get; set; }

        public bool Disposed { get; private set; }

        /// <summary>Reads the table unless read already, rebuilds, and starts following it.</summary>
        public void Load(int interval)
        {
            if (!HasSnapshot)
            {
                Read();
            }
            _rebuild();
            Start(interval);
        }

        /// <summary>Reads the table again and rebuilds.</summary>
        public void Reload()
        {
            Read();
            _rebuild();
        }

        public void Read()
        {
            List<TCache> all = _cache != null ? _cache.GetAll() : null;
            Snapshot = all ?? new List<TCache>();
            HasSnapshot = true;
        }

        /// <summary>Starts following Changed, and the timer when interval is above 0.</summary>
        private void Start(int interval)
        {
            if (Disposed)
            {
                return;
            }
            if (!_listening && _cache != null)
            {
                _cache.Changed += Cache_Changed;
                _listening = true;
            }
            if (interval > 0 && _timer == null)
            {
                _timer = new Timer();
                _timer.Interval = interval;
                _timer.Tick += Timer_Tick;
                _timer.Start();
            }
        }

        public void Dispose()
        {
            Disposed = true;
            if (_listening)
            {
                _cache.Changed -= Cache_Changed;
                _listening = false;
            }
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }

        private void Cache_Changed(object sender, EventArgs e)
        {
            if (_control.IsHandleCreated && _control.InvokeRequired)
            {
                _control.BeginInvoke(new Action(OnChanged));
            }
            else
            {
                OnChanged();
            }
        }

        private void OnChanged()
        {
            if (Disposed || _control.IsDisposed)
            {
                return;
            }
            Read();
            _rebuild();
        }

        /// <summary>
        /// Re-reads the table; rebuilds when its records changed, else only redraws the rows
        /// (their values are read live from the records).
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (Disposed || _control.IsDisposed)
            {
                return;
            }
            List<TCache> before = Snapshot;
            Read();
            bool same = before.Count == Snapshot.Count;
            for (int i = 0; same && i < before.Count; i++)
            {
                same = ReferenceEquals(before[i], Snapshot[i]);
            }
            if (same)
            {
                _refresh();
            }
            else
            {
                _rebuild();
            }
        }
    }

    /// <summary>Puts a controller's rows into the grid, keeping the selection when asked.</summary>
    internal static class GridBinder
    {
        /// <summary>Redraws the bound rows, or rebuilds when the grid shows other rows now.</summary>
        public static void Refresh<TView>(OGridControl gridControl, List<TView> bound, Action rebuild)
        {
            GridView view = gridControl.MainView as GridView;
            if (!ReferenceEquals(gridControl.DataSource, bound))
            {
                rebuild();
            }
            else if (view != null)
            {
                view.RefreshData();
            }
        }

        public static void Bind<TView>(OGridControl gridControl, List<TView> bound, List<TView> rows, bool keepSelection)
        {
            GridView view = gridControl.MainView as GridView;
            List<object> selected = view != null ? view.SelectedObjects() : new List<object>();
            int[] selectedHandles = view != null ? view.GetSelectedRows() : new int[0];
            int focusedHandle = view != null ? view.FocusedRowHandle : -1;
            object focused = view != null ? view.GetRow(focusedHandle) : null;
            bound.Clear();
            bound.AddRange(rows);
            if (!ReferenceEquals(gridControl.DataSource, bound))
            {
                gridControl.DataSource = bound;
            }
            else if (view != null)
            {
                view.RefreshData();
            }
            if (view == null)
            {
                return;
            }
            if (keepSelection)
            {
                view.RestoreSelection(selected, focused, selectedHandles, focusedHandle);
            }
            else
            {
                view.FocusedRowHandle = 0;
            }
        }
    }

    /// <summary>Groups records by a key, in the order the keys first appear.</summary>
    internal static class RecordGroups
    {
        /// <summary>The records that are not empty and pass the filter, grouped by key (null: one group).</summary>
        public static List<KeyValuePair<string, List<TCache>>> Of<TCache>(IEnumerable<TCache> records,
            Predicate<TCache> filter, Func<TCache, string> key) where TCache : class, ICacheItem
        {
            List<KeyValuePair<string, List<TCache>>> result = new List<KeyValuePair<string, List<TCache>>>();
            Dictionary<string, List<TCache>> groups = new Dictionary<string, List<TCache>>();
            foreach (TCache record in records)
            {
                if (record == null || record.IsNull() || (filter != null && !filter(record)))
                {
                    continue;
                }
                string k = key != null ? (key(record) ?? string.Empty) : string.Empty;
                List<TCache> detail;
                if (!groups.TryGetValue(k, out detail))
                {
                    detail = new List<TCache>();
                    groups[k] = detail;
                    result.Add(new KeyValuePair<string, List<TCache>>(k, detail));
                }
                detail.Add(record);
            }
            return result;
        }
    }

    /// <summary>Stable merge sort by a SortFunc (which need not be consistent for equal rows).</summary>
    internal static class RowSorter
    {
        public static void Sort<T>(List<T> list, SortFunc<T> compare)
        {
            T[] items = list.ToArray();
            T[] buffer = new T[items.Length];
            Sort(items, buffer, 0, items.Length, compare);
            list.Clear();
            list.AddRange(items);
        }

        private static void Sort<T>(T[] items, T[] buffer, int from, int to, SortFunc<T> compare)
        {
            if (to - from < 2)
            {
                return;
            }
            int middle = (from + to) / 2;
            Sort(items, buffer, from, middle, compare);
            Sort(items, buffer, middle, to, compare);
            int left = from;
            int right = middle;
            int at = from;
            while (left < middle && right < to)
            {
                if (compare(items[right], items[left]) == SortResult.Less)
                {
                    buffer[at++] = items[right++];
                }
                else
                {
                    buffer[at++] = items[left++];
                }
            }
            while (left < middle)
            {
                buffer[at++] = items[left++];
            }
            while (right < to)
            {
                buffer[at++] = items[right++];
            }
            Array.Copy(buffer, from, items, from, to - from);
        }
    }

    /// <summary>Compares records by reference.</summary>
    internal class ReferenceComparer<T> : IEqualityComparer<T> where T : class
    {
        public static readonly ReferenceComparer<T> Instance = new ReferenceComparer<T>();

        public bool Equals(T x, T y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}
