/*
 * Shows filtered spot or margin entrust rows in the gcEntrust grid of a strategy-monitor panel, in
 * either a detail mode or a grouped summary mode chosen by radio buttons. Loading the panel runs
 * Init, which registers RefreshView as a 1000-interval auto-run handler. GetCacheView builds the
 * cache-view controller for the current mode, sets which columns are visible and forces a refresh.
 * Each controller calls an EntrustCacheFilter overload for every cache row, and that overload
 * reads the panel's filter fields. The AsynInit methods change one filter value and then rebuild
 * the view.
 */
#region 必要的引用
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraGrid;
using AMF.BaseControlWF;
using AMF.Common;
using AMF.GlobalContext;
using AMF.Cache.EquityCache;
using AMF.TaskWF;
using O.BizControl.Spot;
using AMF.Service.EQ;
using DevExpress.XtraGrid.Views.Base;
using AMF.BizControlWF.GridControls;
using O.BizControl.Rzrq;
using DevExpress.XtraGrid.Columns;
using AMF.ThemeWF.Skin;
using O.EquityCommon;
using AMF.QuotationService;
#endregion
namespace O.Menu.Trade.StrategyMonitor
{
    public partial class EntrustStrategyPanel : OUserControl, IEntrustPanelView
    {
        /// <summary>
        /// 一键改单事件
        /// </summary>
        [Description("一键改单事件"), Browsable(true)]
        public event OneChangeClick OneChangedClick
        {
            // Subscriptions are combined into the private _oneChangeClick delegate. Removing a
            // handler that was never added leaves the delegate unchanged.
            add
            {
                this._oneChangeClick += value;
            }
            remove
            {
                this._oneChangeClick -= value;
            }
        }

        #region 成员的属性

        /// <summary>
        /// 标的ID
        /// </summary>
        [DefaultValue(0)]
        public int InsId
        {
            // When _insId is 0, EntrustCacheFilter does not filter by instruction; any other value
            // keeps only rows with that InsId. Setting the property does not rebuild or refresh
            // the view by itself.
            get { return this._insId; }
            set { this._insId = value; }
        }

        public string ShcemeCode
        {
            // EntrustCacheFilter compares this value against each row's SchemeCode, and
            // AsynInitStrategyEntrust compares against it to decide whether to rebuild.
            get { return this._schemeCode; }
            set { this._schemeCode = value; }
        }

        public string ReportCode
        {
            get { return _reportCode; }
            set { _reportCode = value; }
        }

        /// <summary>
        /// 市场编号
        /// </summary>
        public int MarketNo
        {
            // A value of 0 means any market. Any other value keeps only rows whose MarketNo is
            // equal to it.
            get { return this._marketNo; }
            set { this._marketNo = value; }
        }

        /// <summary>
        /// 买卖方向
        /// </summary>
        public string EntrustDirect
        {
            get { return this._entrustDirect; }
            set { this._entrustDirect = value; }
        }

        /// <summary>
        /// 状态类型
        /// </summary>
        public string Status
        {
            get { return this._status; }
            set { this._status = value; }
        }

        /// <summary>
        /// 价格类型
        /// </summary>
        [DefaultValue(' ')]
        public char PriceType
        {
            get { return this._pricetype; }
            set { this._pricetype = value; }
        }

        /// <summary>
        /// 汇总模式
        /// </summary>
        public EntrustSumMode SumMode
        {
            // rbtSum_CheckedChanged sets this to NO_SUM or BUY_SELL before it rebuilds the view.
            get { return this._sumMode; }
            set { this._sumMode = value; }
        }

        /// <summary>
        /// 委托状态过滤
        /// </summary>
        public EntustStatusFilter StatusFilter
        {
            get
            {
                return this._statusFilter;
            }
            set
            {
                _statusFilter = value;
            }
        }
        #endregion

        #region 事件处理

        private void SpotEntrustPanel_Load(object sender, EventArgs e)
        {
            // Returning here in the designer keeps the service lookup and the handler registration
            // in Init from running at design time.
            if (global::AMF.Common.FormHelper.IsDesignMode())
            {
                return;
            }
            this.Init();
        }

        #endregion

        #region 私有方法
        private void Init()
        {
            _h5Service = AMF.GlobalContext.GContext.Get<AMF.QuotationService.IQuotationService>();

            // The grid's filter panel is never shown; rows are narrowed by EntrustCacheFilter
            // instead.
            gvEntrust.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;

            // cancelStatus is filled with the codes '5', '7', '8' and '9'. Each call to Init
            // appends these codes again.
            cancelStatus.Add('5');
            cancelStatus.Add('7');
            cancelStatus.Add('8');
            cancelStatus.Add('9');

            // The button, the context-menu item and the panel that offer the one-key change all
            // follow the same isCommonShowBtnChangeOne flag.
            this.btnChangeOne.Visible = this.isCommonShowBtnChangeOne;
            this.一键改单ToolStripMenuItem.Visible = this.isCommonShowBtnChangeOne;
            this.opnlChangeOne.Visible = this.isCommonShowBtnChangeOne;

            // RefreshView is registered to run automatically with an interval of 1000, so the grid
            // re-reads its rows on a timer as well as on demand.
            this.RegisterVisibleAutoRunHandler(RefreshView, 1000, true);
        }

        public void GetColumsName()
        {

            // GetCacheView builds the view and refreshes it. Only after that is the grid's
            // DataSource replaced with an empty EntrustEntity list, and only when a detail view
            // exists.
            this.GetCacheView();

            if (_entrustCacheView != null)
            {
                this.gcEntrust.DataSource = new List<EntrustEntity>();
            }

            if (this.gvEntrust.Columns[TableFieldName.指令序号] != null)
            {
                this.gvEntrust.Columns[TableFieldName.指令序号].Visible = this.isShowInsNo;
            }
        }

        private void GetCacheView()
        {

            // When rbtNoSum is checked, the detail builder runs; otherwise the grouped summary
            // builder runs.
            if (rbtNoSum.Checked)
            {

                GetEntrustEntity();

            }
            else
            {
                GetEntrustSumEntity();
            }

            // Column visibility is set again after the builder has run. Each null check allows for
            // a column that is not in the current layout.
            if (this.gvEntrust.Columns[TableFieldName.指令序号] != null)
            {
                this.gvEntrust.Columns[TableFieldName.指令序号].Visible = this.isShowInsNo;
            }

            if (this.gvEntrust.Columns[TableFieldName.委托金额] != null)
            {
                this.gvEntrust.Columns[TableFieldName.委托金额].Visible = this.isShowEntrustBalance;
            }

            if (this.gvEntrust.Columns[TableFieldName.挂单状态] != null)
            {
                this.gvEntrust.Columns[TableFieldName.挂单状态].Visible = this.isPendingFieldShow;
            }

            if (this.gvEntrust.Columns[TableFieldName.策略编号] != null)
            {
                // 策略编号 is shown exactly when 挂单状态 is hidden, so only one of the two columns is
                // visible at a time.
                this.gvEntrust.Columns[TableFieldName.策略编号].Visible = !this.isPendingFieldShow;
            }

            oSeparateLabel.Visible = false;
            // This refresh happens at once rather than on the next tick of the 1000-interval
            // handler.
            RunHandlerNow(RefreshView);
        }

        private bool EntrustCacheFilter(ISpotEntrustCache cache)
        {
            // With common trade rights on, a row passes only if its asset and combination rights
            // are available. With them off and outside advice mode, only the logged-in operator's
            // own entrusts pass. In advice mode neither check applies, and the advice block
            // further down decides instead.
            if (CommFunc.OpenTradeCommonRights() == true)
            {
                if (CommFunc.IsAssetCombiRightAvailable(cache.AssetId, cache.CombiId) == false)
                {
                    return false;
                }
            }
            else if (isAdvice == false)
            {
                if (cache.OperatorNo != AMF.GlobalContext.GContext.Get<AMF.GlobalContext.IAppSession>().OperatorInfo.OperatorNo)
                {
                    return false;
                }
            }

            //未可报状态不显示
            if (cache.EntrustStatus == '0')
            {
                return false;
            }

            // _menuIdList is split on commas and compared as exact strings, without trimming. For
            // example, with "1,3" a row with TradeInterfaceType 3 passes and one with 2 fails,
            // while with "1, 3" the entry is " 3" and type 3 fails. The split is done again for
            // every row.
            List<string> menuIds = _menuIdList.Split(',').ToList();
            if (!menuIds.Contains(cache.TradeInterfaceType.ToString()))
            {
                return false;
            }

            // ArbitrageIns keeps only rows whose InsId is 0, and CommonIns keeps only rows whose
            // InsId is not 0.
            if (_insFilter == InsFilter.ArbitrageIns && cache.InsId != 0)
            {
                return false;
            }

            if (_insFilter == InsFilter.CommonIns && cache.InsId == 0)
            {
                return false;
            }

            if (_insId != 0 && _insId != cache.InsId)
            {
                return false;
            }

            // _arbitrageId is set by AsynInitArbitrageIdEntrust. When it is 0, this check is off.
            if (_arbitrageId != 0 && _arbitrageId != cache.ArbitrageSerialNo)
            {
                return false;
            }

            //只显示所有策略的委托
            if (_strategyFilter == StrategyFilter.OnlyStrategy)
            {
                if (string.IsNullOrWhiteSpace(cache.SchemeCode) == true)
                {
                    return false;
                }
            }

            //只显示非策略的委托
            if (_strategyFilter == StrategyFilter.OnlyNoStrategy)
            {
                if (string.IsNullOrWhiteSpace(cache.SchemeCode) == false)
                {
                    return false;
                }
            }

            // In OnlyStrategy mode, the panel's own _schemeCode must also be non-blank. If it is
            // "", every row fails here, whatever the row's SchemeCode is.
            if (_strategyFilter == StrategyFilter.OnlyStrategy)
            {
                if (string.IsNullOrWhiteSpace(this._schemeCode) == true)
                {
                    return false;
                }
            }


            // While the pending-status column is shown, only rows whose status is in showStatus
            // are kept.
            if (isPendingFieldShow && !showStatus.Contains(cache.EntrustStatus))
            {
                return false;
            }

            // A null _schemeCode is not equal to "", so every row whose SchemeCode is not null
            // would be dropped; the empty string is the value that means no scheme filter.
            if (_schemeCode != "" && _schemeCode != cache.SchemeCode)
            {
                return false;
            }

            if (_marketNo != 0 && _marketNo != cache.MarketNo)
            {
                return false;
            }

            //投资建议
            if (isAdvice == true)
            {
                // 剔除公募
                if (this.isAdviceDecide == true)
                {
                    // When isAdviceDecide is set, rows whose FundId is an advice fund are dropped
                    // before the advice lookup.
                    if (CommFunc.IsAdviceFund(cache.FundId) == true)
                    {
                        return false;
                    }
                }

                // If SchemeCode is blank or parses to a value of 0 or less, the advice record is
                // found by AdviceNo; otherwise it is found by SchemeId. For example, "12" looks up
                // SchemeId 12, while "0" falls back to AdviceNo. Convert.ToInt32 throws unless a
                // non-blank SchemeCode is numeric.
                var row = string.IsNullOrWhiteSpace(cache.SchemeCode) || Convert.ToInt32(cache.SchemeCode) <= 0 ? GContext.Get<IClientCacheReader>().Advise.Find(p => p.AdviceNo == cache.AdviceNo) : GContext.Get<IClientCacheReader>().Advise.Find(p => p.SchemeId == Convert.ToInt32(cache.SchemeCode));

                // A row passes only when an advice record exists and its DirectOperator is the
                // current operator.
                if (row == null || row.IsNull() || row.DirectOperator != AMF.GlobalContext.GContext.Get<AMF.GlobalContext.IAppSession>().OperatorInfo.OperatorNo)
                {
                    return false;
                }
            }

            // filterByAsset and filterByCombi are ignored when they are 0 or less.
            if (filterByAsset > 0 && filterByAsset != cache.AssetId)
            {
                return false;
            }

            if (filterByCombi > 0 && filterByCombi != cache.CombiId)
            {
                return false;
            }

            // In summary mode only statuses accepted by filterStatus pass; in detail mode any row
            // that reaches this point passes. Because '0' was rejected earlier, summary mode drops
            // only codes outside '1' to '9' and 'a'.
            if (rbtSum.Checked)
            {
                if (filterStatus(cache))
                    return true;
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the same checks in the same order as the spot overload, for margin entrust rows,
        /// but without the arbitrage serial check.
        /// </summary>
        private bool EntrustCacheFilter(IRzrqEntrustCache cache)
        {
            if (CommFunc.OpenTradeCommonRights() == true)
            {
                if (CommFunc.IsAssetCombiRightAvailable(cache.AssetId, cache.CombiId) == false)
                {
                    return false;
                }
            }
            else if (isAdvice == false)
            {
                if (cache.OperatorNo != AMF.GlobalContext.GContext.Get<AMF.GlobalContext.IAppSession>().OperatorInfo.OperatorNo)
                {
                    return false;
                }
            }

            //未可报状态不显示
            if (cache.EntrustStatus == '0')
            {
                return false;
            }

            List<string> menuIds = _menuIdList.Split(',').ToList();
            if (!menuIds.Contains(cache.TradeInterfaceType.ToString()))
            {
                return false;
            }

            if (_insFilter == InsFilter.ArbitrageIns && cache.InsId != 0)
            {
                return false;
            }

            if (_insFilter == InsFilter.CommonIns && cache.InsId == 0)
            {
                return false;
            }

            if (_insId != 0 && _insId != cache.InsId)
            {
                return false;
            }

            //只显示所有策略的委托
            if (_strategyFilter == StrategyFilter.OnlyStrategy)
            {
                if (string.IsNullOrWhiteSpace(cache.SchemeCode) == true)
                {
                    return false;
                }
            }

            //只显示非策略的委托
            if (_strategyFilter == StrategyFilter.OnlyNoStrategy)
            {
                if (string.IsNullOrWhiteSpace(cache.SchemeCode) == false)
                {
                    return false;
                }
            }

            if (_strategyFilter == StrategyFilter.OnlyStrategy)
            {
                if (string.IsNullOrWhiteSpace(this._schemeCode) == true)
                {
                    return false;
                }
            }


            if (isPendingFieldShow && !showStatus.Contains(cache.EntrustStatus))
            {
                return false;
            }

            // Uses the same empty-string convention for _schemeCode as the spot overload.
            if (_schemeCode != "" && _schemeCode != cache.SchemeCode)
            {
                return false;
            }
            if (_marketNo != 0 && _marketNo != cache.MarketNo)
            {
                return false;
            }

            //投资建议
            if (this.isAdvice == true)
            {
                // 剔除公募
                if (this.isAdviceDecide == true)
                {
                    if (CommFunc.IsAdviceFund(cache.FundId) == true)
                    {
                        return false;
                    }
                }

                // Follows the same advice lookup rule, and the same need for a numeric SchemeCode,
                // as the spot overload.
                var row = string.IsNullOrWhiteSpace(cache.SchemeCode) || Convert.ToInt32(cache.SchemeCode) <= 0 ? GContext.Get<IClientCacheReader>().Advise.Find(p => p.AdviceNo == cache.AdviceNo) : GContext.Get<IClientCacheReader>().Advise.Find(p => p.SchemeId == Convert.ToInt32(cache.SchemeCode));

                if (row == null || row.IsNull() || row.DirectOperator != AMF.GlobalContext.GContext.Get<AMF.GlobalContext.IAppSession>().OperatorInfo.OperatorNo)
                {
                    return false;
                }
            }

            if (filterByAsset > 0 && filterByAsset != cache.AssetId)
            {
                return false;
            }

            if (filterByCombi > 0 && filterByCombi != cache.CombiId)
            {
                return false;
            }

            if (rbtSum.Checked)
            {
                if (filterStatus(cache))
                    return true;
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scans the ten accepted codes in turn. The result is true exactly when the row's status
        /// is one of them.
        /// </summary>
        private bool filterStatus(ISpotEntrustCache cache)
        {
            char[] status = { '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a' };
            foreach (var item in status)
            {
                if (cache.EntrustStatus == item)
                {
                    return true;
                }
            }
            return false;

        }

        private bool filterStatus(IRzrqEntrustCache cache)
        {
            char[] status = { '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a' };
            foreach (var item in status)
            {
                if (cache.EntrustStatus == item)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a radio-button caption to a set of status codes. For example, rbtUnfinish gives
        /// '1', '2', '3', '4' and '6', so a row with status '7' fails and one with '3' passes. type
        /// must equal one of the five captions.
        /// </summary>
        private bool MatchStatusType(string type, ISpotEntrustCache cache)
        {
            char[] match = null;
            if (type == rbtAll.Text)
            {
                match = new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a' };
            }
            else if (type == rbtUnfinish.Text)
            {
                match = new char[] { '1', '2', '3', '4', '6' };
            }
            else if (type == rbtCancel.Text)
            {
                match = new char[] { '9' };
            }
            else if (type == rbtFinish.Text)
            {
                match = new char[] { '7' };
            }
            else if (type == rbtAbolish.Text)
            {
                match = new char[] { '5' };
            }
            foreach (var item in match)
            {
                if (cache.EntrustStatus == item)
                {
                    return true;
                }
            }
            return false;
        }

        private bool MatchStatusType(string type, IRzrqEntrustCache cache)
        {
            // Uses the same caption-to-status mapping as the spot overload, applied to margin
            // rows.
            char[] match = null;
            if (type == rbtAll.Text)
            {
                match = new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a' };
            }
            else if (type == rbtUnfinish.Text)
            {
                match = new char[] { '1', '2', '3', '4', '6' };
            }
            else if (type == rbtCancel.Text)
            {
                match = new char[] { '9' };
            }
            else if (type == rbtFinish.Text)
            {
                match = new char[] { '7' };
            }
            else if (type == rbtAbolish.Text)
            {
                match = new char[] { '5' };
            }
            foreach (var item in match)
            {
                if (cache.EntrustStatus == item)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region IEntrustPanelView 成员


        /// <summary>
        /// RefreshView belongs to the UI auto-run group. It makes the grid re-read its current rows
        /// and does not rebuild the cache-view controllers.
        /// </summary>
        [AutoRunGroup(AutoRunGroup.UI)]
        public void RefreshView()
        {

            gvEntrust.RefreshData();
        }

        public void RefreshNow()
        {
            // Runs RefreshView at once, outside its regular interval.
            RunHandlerNow(RefreshView);
        }

        /// <summary>
        /// Reloads the detail and summary views, spot and margin, from cache; each is skipped when
        /// null, since only the one for the current mode exists.
        /// </summary>
        public void ReLoadEntrustCache()
        {
            if (_entrustCacheView != null)
            {
                _entrustCacheView.RefreshFromCache();
            }
            if (_entrustSumCacheView != null)
            {
                _entrustSumCacheView.RefreshFromCache();
            }
            if (_rzrqEntrustCacheView != null)
            {
                _rzrqEntrustCacheView.RefreshFromCache();
            }
            if (_rzrqEntrustSumCacheView != null)
            {
                _rzrqEntrustSumCacheView.RefreshFromCache();
            }
        }

        public void AsynInitAllEntrust()
        {
            // GetCacheView already ends with RunHandlerNow(RefreshView), so the refresh runs a
            // second time here.
            this.GetCacheView();
            RunHandlerNow(RefreshView);
        }

        public void AsynInitArbitrageIdEntrust(int arbitrageId)
        {
            // The view is rebuilt only when the id actually changes. Passing 0 turns off the
            // arbitrage filter on the next rebuild.
            if (_arbitrageId != arbitrageId)
            {
                _arbitrageId = arbitrageId;
                this.GetCacheView();
                RunHandlerNow(RefreshView);
            }
        }

        public void AsynInitStrategyEntrust(string schemeCode)
        {
            if (this.ShcemeCode != schemeCode)
            {
                // The scheme code is stored and _isRzrq is worked out before GetCacheView runs,
                // because the summary builder reads _isRzrq to choose between the margin and the
                // spot cache.
                this.ShcemeCode = schemeCode;
                _isRzrq = this.IsRzrq();
                this.GetCacheView();
                RunHandlerNow(RefreshView);
            }
        }

        #endregion

        private void DealCursor(bool loading)
        {
            // A true value shows the wait cursor over the panel, and a false value restores the
            // default cursor.
            if (loading)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        public void RefreshData()
        {
            // Asks the presenter to reload from the server asynchronously; the local filter fields
            // are left unchanged.
            _entrustPresenter.AsyncReloadFromServer();
        }

        private void rbtSum_CheckedChanged(object sender, EventArgs e)
        {
            // In detail mode SetEnable(true) is called, and in summary mode SetEnable(false). In
            // both modes the grid's columns are cleared before GetCacheView, so the new mode's
            // columns do not sit alongside the old ones.
            if (rbtNoSum.Checked)
            {
                this.SumMode = EntrustSumMode.NO_SUM;
                this.SetEnable(true);
                this.gvEntrust.Columns.Clear();
                GetCacheView();
            }
            else
            {
                this.SumMode = EntrustSumMode.BUY_SELL;
                this.SetEnable(false);
                this.gvEntrust.Columns.Clear();
                GetCacheView();
            }

            RunHandlerNow(RefreshView);
        }

        /// <summary>
        /// Switches the grid to grouped rows. Every view, the one being replaced included, is
        /// disposed first so that only one controller is bound to gcEntrust. The margin or spot
        /// source is picked by _isRzrq, which is set in AsynInitStrategyEntrust.
        /// </summary>
        private void GetEntrustSumEntity()
        {
            DisposeCacheViews();

            if (_isRzrq)
            {
                // The controller takes the grid, the margin entrust cache, the filter lambda and
                // MatchEvent, followed by null, 1000 and false.
                _rzrqEntrustSumCacheView = new OCacheGroupViewController<RzrqEntrustSumEntity, IRzrqEntrustCache>(
                    gcEntrust,
                    GContext.Get<IClientCacheReader>().RzrqEntrust,
                    cache => this.EntrustCacheFilter(cache),
                    MatchEvent,
                    null,
                    1000,
                    false);
                // FixSelectedRow is set before CacheViewLoad, so the load runs with this setting
                // in place.
                _rzrqEntrustSumCacheView.FixSelectedRow = true;
                _rzrqEntrustSumCacheView.CacheViewLoad();
            }
            else
            {
                // Takes the same arguments as the margin branch, but reads the spot entrust cache
                // and groups rows into EntrustStrategySumEntity.
                _entrustSumCacheView = new OCacheGroupViewController<EntrustStrategySumEntity, ISpotEntrustCache>(
                    gcEntrust,
                    GContext.Get<IClientCacheReader>().SpotEntrust,
                    cache => this.EntrustCacheFilter(cache),
                    MatchEvent,
                    null,
                    1000,
                    false);
                _entrustSumCacheView.FixSelectedRow = true;
                _entrustSumCacheView.CacheViewLoad();
            }

        }
    }
}
