// Stand-in for the maker's spot strategy list control (O.BizControl.Spot.StrategyMonitorPanel):
// a grid of the strategies of the SpotStrategy cache that the operator may see. A row click
// focuses the strategy and raises GridRowClick with its scheme code; the context menu turns the
// strategy-operation prompt off and on (NoMoreTipChangedEvent "StrategyOperateNeedTips").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AMF.Cache.EquityCache;
using AMF.GlobalContext;
using O.EquityCommon;

namespace O.BizControl.Spot
{
    /// <summary>A strategy of the list: its cache record.</summary>
    public class StrategyEntity
    {
        public StrategyEntity(ISpotStrategyCache cacheItem)
        {
            CacheItem = cacheItem;
        }

        public ISpotStrategyCache CacheItem { get; private set; }
    }

    /// <summary>Reads the fields of a strategy record (its public properties) for display.</summary>
    internal static class StrategyFields
    {
        private static readonly Dictionary<string, string> Captions = new Dictionary<string, string>
        {
            { "SchemeCode", "策略编号" },
            { "SchemeName", "策略名称" },
            { "TradeInterfaceType", "交易接口" },
            { "FundId", "产品" },
            { "AssetId", "单元" },
            { "CombiId", "组合" },
            { "OperatorNo", "操作员" }
        };

        public static List<PropertyInfo> Of(object record)
        {
            return record.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .ToList();
        }

        public static string Caption(string name)
        {
            string caption;
            return Captions.TryGetValue(name, out caption) ? caption : name;
        }

        public static string Text(object record, PropertyInfo property)
        {
            object value = property.GetValue(record, null);
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    public class StrategyMonitorPanel : UserControl
    {
        public delegate void GridClick(object sender, string schemeCode);

        public delegate void NoMoreTipChangedHandler(string type, bool value);

        private readonly DataGridView _grid;
        private readonly ContextMenuStrip _menu;
        private readonly ToolStripMenuItem _noMoreTipItem;
        private ISpotStrategyCacheTable _table;
        private bool _strategyOperateNeedTps = true;
        private bool _settingCheck;

        public event GridClick GridRowClick;

        /// <summary>Raised when a prompt of this list is turned off or on: (key, prompt shown).</summary>
        public event NoMoreTipChangedHandler NoMoreTipChangedEvent;

        public StrategyMonitorPanel()
        {
            _grid = Stubs.Dialogs.DialogSupport.NewGrid();
            _grid.ReadOnly = true;
            _grid.MultiSelect = false;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.CellClick += Grid_CellClick;

            _noMoreTipItem = new ToolStripMenuItem("策略操作不再提示");
            _noMoreTipItem.CheckOnClick = true;
            _noMoreTipItem.CheckedChanged += NoMoreTipItem_CheckedChanged;
            _menu = new ContextMenuStrip();
            _menu.Items.Add(_noMoreTipItem);
            _grid.ContextMenuStrip = _menu;

            Controls.Add(_grid);
        }

        /// <summary>The host's cancel prompt settings, kept; this list has no cancel of its own.</summary>
        public bool BeforeCancelOrder { get; set; }

        public bool CancelEntrustNeedTps { get; set; }

        /// <summary>Confirm before a strategy operation (the context menu's choice).</summary>
        public bool StrategyOperateNeedTps
        {
            get { return _strategyOperateNeedTps; }
            set
            {
                _strategyOperateNeedTps = value;
                _settingCheck = true;
                _noMoreTipItem.Checked = !value;
                _settingCheck = false;
            }
        }

        /// <summary>Trade interface types shown, comma separated; empty shows every strategy.</summary>
        public string MenuIdList { get; set; }

        /// <summary>Investment advice: strategies of every operator are shown.</summary>
        public bool IsAdvice { get; set; }

        /// <summary>Name of the list's grid.</summary>
        public string GridViewName
        {
            get { return _grid.Name; }
            set { _grid.Name = value; }
        }

        public SpotStrategyFilterMode FilterMode { get; set; }

        public bool IsShowFixOrderId { get; set; }

        public InsShowMode ShowMode { get; set; }

        /// <summary>The strategy of the clicked row (null before any click).</summary>
        public StrategyEntity FocusedStrategy { get; private set; }

        private ISpotStrategyCacheTable Table
        {
            get
            {
                if (_table == null)
                {
                    _table = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotStrategy;
                    _table.Changed += Table_Changed;
                }
                return _table;
            }
        }

        /// <summary>Loads the strategy list from the cache (and follows its changes).</summary>
        public void AsynInitAllStrategy()
        {
            Reload();
        }

        /// <summary>Reloads the strategies from the server, then shows them.</summary>
        public void RefreshData()
        {
            Table.RefreshFromServer();
            Reload();
        }

        /// <summary>Shows the strategies of the cache again.</summary>
        public void RefreshNow()
        {
            Reload();
        }

        private void Table_Changed(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new Action(Reload));
                }
                return;
            }
            Reload();
        }

        private bool MaySee(ISpotStrategyCache strategy)
        {
            if (strategy == null || strategy.IsNull())
            {
                return false;
            }
            List<int> types = (MenuIdList ?? string.Empty).Split(',')
                .Select(s => s.Trim())
                .Where(s => s.Length > 0 && s.All(char.IsDigit))
                .Select(s => int.Parse(s, CultureInfo.InvariantCulture))
                .ToList();
            if (types.Count > 0 && !types.Contains(strategy.TradeInterfaceType))
            {
                return false;
            }
            if (CommFunc.OpenTradeCommonRights())
            {
                if (!CommFunc.IsAssetCombiRightAvailable(strategy.AssetId, strategy.CombiId))
                {
                    return false;
                }
            }
            else if (!IsAdvice && strategy.OperatorNo != GContext.Get<IAppSession>().OperatorInfo.OperatorNo)
            {
                return false;
            }
            return true;
        }

        private void Reload()
        {
            List<ISpotStrategyCache> strategies = Table.GetAll().FindAll(MaySee);
            string focused = FocusedStrategy == null ? null : FocusedStrategy.CacheItem.SchemeCode;

            _grid.Rows.Clear();
            if (strategies.Count > 0 && _grid.Columns.Count == 0)
            {
                foreach (PropertyInfo p in StrategyFields.Of(strategies[0]))
                {
                    _grid.Columns.Add(p.Name, StrategyFields.Caption(p.Name));
                }
            }
            foreach (ISpotStrategyCache strategy in strategies)
            {
                int index = _grid.Rows.Add();
                DataGridViewRow row = _grid.Rows[index];
                row.Tag = strategy;
                foreach (PropertyInfo p in StrategyFields.Of(strategy))
                {
                    if (_grid.Columns.Contains(p.Name))
                    {
                        row.Cells[p.Name].Value = StrategyFields.Text(strategy, p);
                    }
                }
            }

            // The focused strategy stays focused (with its new record) while it is still listed.
            _grid.ClearSelection();
            if (focused != null)
            {
                ISpotStrategyCache again = strategies.Find(s => s.SchemeCode == focused);
                if (again == null)
                {
                    FocusedStrategy = null;
                    return;
                }
                FocusedStrategy = new StrategyEntity(again);
                foreach (DataGridViewRow row in _grid.Rows)
                {
                    if (row.Tag == again)
                    {
                        row.Selected = true;
                    }
                }
            }
        }

        private void Grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= _grid.Rows.Count)
            {
                return;
            }
            ISpotStrategyCache strategy = _grid.Rows[e.RowIndex].Tag as ISpotStrategyCache;
            if (strategy == null)
            {
                return;
            }
            FocusedStrategy = new StrategyEntity(strategy);
            if (GridRowClick != null)
            {
                GridRowClick(this, strategy.SchemeCode);
            }
        }

        private void NoMoreTipItem_CheckedChanged(object sender, EventArgs e)
        {
            if (_settingCheck)
            {
                return;
            }
            _strategyOperateNeedTps = !_noMoreTipItem.Checked;
            if (NoMoreTipChangedEvent != null)
            {
                NoMoreTipChangedEvent("StrategyOperateNeedTips", _strategyOperateNeedTps);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_table != null)
                {
                    _table.Changed -= Table_Changed;
                    _table = null;
                }
                _menu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
