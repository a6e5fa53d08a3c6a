// Stand-in for the maker's strategy parameter panel (O.Menu.Trade.Package.Panel): a grid of the
// parameters (the fields) of the strategies handed to DataInit, one name/value row a field;
// RefreshData shows them again as the SpotStrategy cache now has them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using AMF.Cache.EquityCache;
using AMF.GlobalContext;
using O.BizControl.Spot;

namespace O.Menu.Trade.Package.Panel
{
    public class PackageStrategyParamPanel : UserControl
    {
        private readonly DataGridView _grid;
        private readonly List<string> _schemeCodes = new List<string>();

        public PackageStrategyParamPanel()
        {
            _grid = Stubs.Dialogs.DialogSupport.NewGrid();
            _grid.ReadOnly = true;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.Columns.Add("SchemeCode", "策略编号");
            _grid.Columns.Add("ParamName", "参数");
            _grid.Columns.Add("ParamValue", "值");
            Controls.Add(_grid);
        }

        /// <summary>Shows the parameters of these strategies (an empty list shows nothing).</summary>
        public void DataInit(List<ISpotStrategyCache> strategies)
        {
            _schemeCodes.Clear();
            List<ISpotStrategyCache> shown = new List<ISpotStrategyCache>();
            if (strategies != null)
            {
                foreach (ISpotStrategyCache strategy in strategies)
                {
                    if (strategy != null && !strategy.IsNull())
                    {
                        _schemeCodes.Add(strategy.SchemeCode);
                        shown.Add(strategy);
                    }
                }
            }
            Show(shown);
        }

        /// <summary>Shows the parameters of the same strategies again, read anew from the cache.</summary>
        public void RefreshData()
        {
            if (_schemeCodes.Count == 0)
            {
                Show(new List<ISpotStrategyCache>());
                return;
            }
            ISpotStrategyCacheTable table = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotStrategy;
            List<ISpotStrategyCache> shown = new List<ISpotStrategyCache>();
            foreach (string code in _schemeCodes)
            {
                ISpotStrategyCache strategy = table.Find(p => p.SchemeCode == code);
                if (strategy != null && !strategy.IsNull())
                {
                    shown.Add(strategy);
                }
            }
            Show(shown);
        }

        private void Show(List<ISpotStrategyCache> strategies)
        {
            _grid.Rows.Clear();
            foreach (ISpotStrategyCache strategy in strategies)
            {
                foreach (PropertyInfo p in StrategyFields.Of(strategy))
                {
                    _grid.Rows.Add(strategy.SchemeCode, StrategyFields.Caption(p.Name), StrategyFields.Text(strategy, p));
                }
            }
        }
    }
}
