/*
 * Shows a strategy's order list in a grid and cancels orders from it. GetEntrustEntity builds one
 * cache-view controller, spot or margin depending on _isRzrq, and gives it a set of filter
 * predicates keyed by the status radio buttons' captions. Each radio handler picks a predicate by
 * passing its caption as DataMatchType, records _statusFilter, then refreshes the grid. Single
 * cancel, Delete key and cancel-all gather entrust numbers from grid rows and pass them to one
 * lazily created CancelEntrustCom. The margin path goes through AsyncCancelByEntrustSerialNo
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using AMF.BaseControlWF;
using HSUCF.Controls;
using HSUCF.Helper;
using O.BizControl.Spot;
using AMF.BizControlWF.GridControls;
using AMF.Cache;
using AMF.Cache.EquityCache;
using IClientCacheReader = AMF.Cache.IClientCacheReader;
using AMF.GlobalContext;
using AMF.Common;
using AMF.Cache.Query;
using AMF.ThemeWF.Skin;
using System.Drawing;

namespace O.Menu.Trade.StrategyMonitor
{
    public partial class EntrustStrategyPanel : OUserControl, IEntrustPanelView
    {
        /// <summary>
        /// Disposes every view, the one being replaced included, before the next one is built, so
        /// only one controller ever drives gcEntrust. The filter handlers apply the status to
        /// whichever detail view exists, spot or margin.
        /// </summary>
        private void DisposeCacheViews()
        {
            if (_entrustSumCacheView != null)
            {
                _entrustSumCacheView.Dispose();
                _entrustSumCacheView = null;
            }
            if (_rzrqEntrustSumCacheView != null)
            {
                _rzrqEntrustSumCacheView.Dispose();
                _rzrqEntrustSumCacheView = null;
            }
            if (_entrustCacheView != null)
            {
                _entrustCacheView.Dispose();
                _entrustCacheView = null;
            }
            if (_rzrqEntrustCacheView != null)
            {
                _rzrqEntrustCacheView.Dispose();
                _rzrqEntrustCacheView = null;
            }
        }

        /// <summary>
        /// 获取委托数据
        /// </summary>
        private void GetEntrustEntity()
        {
            // Runs first so that a rebuild, for example after _isRzrq changes, never leaves the
            // spot and margin controllers both alive.
            DisposeCacheViews();
            if (_isRzrq)
            {
                // Keys are the radio buttons' captions, so DataMatchType set in the CheckedChanged
                // handlers selects the predicate. Dictionary.Add throws ArgumentException if two
                // buttons share the same caption.
                Dictionary<string, Predicate<RzrqEntrustEntity>> dictRzqMatchCondition = new Dictionary<string, Predicate<RzrqEntrustEntity>>();
                dictRzqMatchCondition.Add(rbtAll.Text, MatchRzrqAll);
                dictRzqMatchCondition.Add(rbtUnfinish.Text, MatchRzrqUnfinished);
                dictRzqMatchCondition.Add(rbtFinish.Text, MatchRzrqFinished);
                dictRzqMatchCondition.Add(rbtCancel.Text, MatchRzrqCancel);
                dictRzqMatchCondition.Add(rbtAbolish.Text, MatchRzrqAbolish);
                // The sorter is created only when none is set, so a sorter already assigned
                // survives every rebuild of the view.
                if (RzrqEntrustSorter == null)
                {
                    RzrqEntrustSorter = new SortFunc<RzrqEntrustEntity>(CompareRzrqBatchNo);
                }
                //融资融券
                _rzrqEntrustCacheView = new OCacheViewController<RzrqEntrustEntity, IRzrqEntrustCache>(gcEntrust,
                    GContext.Get<IClientCacheReader>().RzrqEntrust,
                    dictRzqMatchCondition,
                    RzrqEntrustSorter, visibleRowCount: 1000, viewAutoTimer: true, isCacheLoad: true);
                _rzrqEntrustCacheView.InsertDataReverse = true;//最新委托进行头部插入
                _rzrqEntrustCacheView.FixSelectedRow = true;
                // Loading is started last, after InsertDataReverse and FixSelectedRow are set on
                // the new controller.
                _rzrqEntrustCacheView.CacheViewLoad();
            }
            else
            {
                Dictionary<string, Predicate<EntrustEntity>> dictMatchCondition = new Dictionary<string, Predicate<EntrustEntity>>();
                dictMatchCondition.Add(rbtAll.Text, MatchSpotAll);
                dictMatchCondition.Add(rbtUnfinish.Text, MatchSpotUnfinished);
                dictMatchCondition.Add(rbtFinish.Text, MatchSpotFinished);
                dictMatchCondition.Add(rbtCancel.Text, MatchSpotCancel);
                dictMatchCondition.Add(rbtAbolish.Text, MatchSpotAbolish);
                if (EntrustSorter == null)
                {
                    EntrustSorter = new SortFunc<EntrustEntity>(CompareSpotBatchNo);
                }
                //普通交易账户
                _entrustCacheView = new OCacheViewController<EntrustEntity, ISpotEntrustCache>(gcEntrust,
                    GContext.Get<IClientCacheReader>().SpotEntrust,
                    dictMatchCondition,
                    EntrustSorter, visibleRowCount: 1000, viewAutoTimer: true, isCacheLoad: true);
                // FixSelectedRow keeps the selected row in place while newer orders are inserted
                // at the head.
                _entrustCacheView.InsertDataReverse = true;//最新委托进行头部插入
                _entrustCacheView.FixSelectedRow = true;
                _entrustCacheView.CacheViewLoad();
            }
        }

        /// <summary>
        /// Builds the resource Format2 string from the report code and the entrust direction's enum
        /// name; the margin overload below is the same for the margin cache type.
        /// </summary>
        public string MatchEvent(ISpotEntrustCache cache)
        {
            return string.Format(Properties.Resources.Format2, cache.ReportCode, cache.EntrustDirection.ToString());
        }
        public string MatchEvent(IRzrqEntrustCache cache)
        {
            return string.Format(Properties.Resources.Format2, cache.ReportCode, cache.EntrustDirection.ToString());
        }

        /// <summary>
        /// Turns the panel's command buttons, status radios and context control on or off as one
        /// group. The status panel text turns white (255,255,255) when enabled and grey
        /// (102,102,102) when disabled.
        /// </summary>
        void SetEnable(bool flag)
        {
            btnCancel.Enabled = flag;
            btnQuery.Enabled = flag;
            btnChange.Enabled = flag;
            btnCancelAll.Enabled = flag;
            btnCondition.Enabled = flag;
            rbtAll.Enabled = flag;
            rbtUnfinish.Enabled = flag;
            rbtFinish.Enabled = flag;
            rbtCancel.Enabled = flag;
            rbtAbolish.Enabled = flag;
            context.Enabled = flag;
            if (flag)
            {
                pnlStatus.ForeColor = Color.FromArgb(255, 255, 255);
            }
            else
            {
                pnlStatus.ForeColor = Color.FromArgb(102, 102, 102);
            }
        }
        /// <summary>
        /// 一键撤单 供第三方更新调用
        /// </summary>
        public void CancelAll()
        {
            // The handler does not read sender or e, so passing nulls behaves the same as a click,
            // margin path included.
            btnCancelAll_Click(null, null);
        }
        #region 页面内容过滤
        /// <summary>
        /// RadioButton raises CheckedChanged both on the button losing the check and on the one
        /// gaining it, so the Checked guard lets only the newly selected filter act.
        /// </summary>
        private void rbtAll_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtAll.Checked)
            {
                // Spot is tested first. If neither view exists yet, nothing changes, including
                // _statusFilter.
                if (_entrustCacheView != null)
                {
                    _entrustCacheView.DataMatchType = rbtAll.Text;
                    _statusFilter = EntustStatusFilter.All;
                    // The view is refreshed immediately rather than on its timer, then the grid
                    // redraws and focus moves to the first row. The same sequence appears in the
                    // four handlers below.
                    _entrustCacheView.RefreshViewNow();
                    gvEntrust.RefreshData();
                    //确保选中第一行
                    gvEntrust.FocusedRowHandle = 0;
                }
                else if (_rzrqEntrustCacheView != null)
                {
                    _rzrqEntrustCacheView.DataMatchType = rbtAll.Text;
                    _statusFilter = EntustStatusFilter.All;
                    _rzrqEntrustCacheView.RefreshViewNow();
                    gvEntrust.RefreshData();
                    gvEntrust.FocusedRowHandle = 0;
                }
            }
        }
        /// <summary>
        /// Same pattern as rbtAll: the caption selects the Unfinished predicate and _statusFilter
        /// becomes Unfinish.
        /// </summary>
        private void rbtUnfinish_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtUnfinish.Checked)
            {
                if (_entrustCacheView != null)
                {
                    _entrustCacheView.DataMatchType = rbtUnfinish.Text;
                    _statusFilter = EntustStatusFilter.Unfinish;
                    _entrustCacheView.RefreshViewNow();
                    gvEntrust.RefreshData();
                    //确保选中第一行
                    gvEntrust.FocusedRowHandle = 0;
                }
                else if (_rzrqEntrustCacheView != null)
                {
                    _rzrqEntrustCacheView.DataMatchType = rbtUnfinish.Text;
                    _statusFilter = EntustStatusFilter.Unfinish;
                    _rzrqEntrustCacheView.RefreshViewNow();
                    gvEntrust.RefreshData();
                    gvEntrust.FocusedRowHandle = 0;
                }
            }
        }
        /// <summary>
        /// Caption selects the Finished predicate; _statusFilter becomes Finish.
        /// </summary>
        private void rbtFinish_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtFinish.Checked)
            {
                if (_entrustCacheView != null)
                {
                    _entrustCacheView.DataMatchType = rbtFinish.Text;
                    _statusFilter = EntustStatusFilter.Finish;
                    _entrustCacheView.RefreshViewNow();
                    gvEntrust.RefreshData();
                    //确保选中第一行
                    gvEntrust.FocusedRowHandle = 0;
                }
                else if (_rzrqEntrustCacheView != null)
                {
                    _rzrqEntrustCacheView.DataMatchType = rbtFinish.Text;
                    _statusFilter = EntustStatusFilter.Finish;
                    _rzrqEntrustCacheView.RefreshViewNow();
                    gvEntrust.RefreshData();
                    gvEntrust.FocusedRowHandle = 0;
                }
            }
        }
        /// <summary>
        /// Caption selects the Cancel predicate; _statusFilter becomes Cancel.
        /// </summary>
        private void rbtCancel_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtCancel.Checked)
            {
                if (_entrustCacheView != null)
                {
                    _entrustCacheView.DataMatchType = rbtCancel.Text;
                    _statusFilter = EntustStatusFilter.Cancel;
                    _entrustCacheView.RefreshViewNow();
                    gvEntrust.RefreshData();
                    //确保选中第一行
                    gvEntrust.FocusedRowHandle = 0;
                }
                else if (_rzrqEntrustCacheView != null)
                {
                    _rzrqEntrustCacheView.DataMatchType = rbtCancel.Text;
                    _statusFilter = EntustStatusFilter.Cancel;
                    _rzrqEntrustCacheView.RefreshViewNow();
                    gvEntrust.RefreshData();
                    gvEntrust.FocusedRowHandle = 0;
                }
            }
        }
        /// <summary>
        /// Caption selects the Abolish predicate; _statusFilter becomes Abolish.
        /// </summary>
        private void rbtAbolish_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtAbolish.Checked)
            {
                if (_entrustCacheView != null)
                {
                    _entrustCacheView.DataMatchType = rbtAbolish.Text;
                    _statusFilter = EntustStatusFilter.Abolish;
                    _entrustCacheView.RefreshViewNow();
                    gvEntrust.RefreshData();
                    //确保选中第一行
                    gvEntrust.FocusedRowHandle = 0;
                }
                else if (_rzrqEntrustCacheView != null)
                {
                    _rzrqEntrustCacheView.DataMatchType = rbtAbolish.Text;
                    _statusFilter = EntustStatusFilter.Abolish;
                    _rzrqEntrustCacheView.RefreshViewNow();
                    gvEntrust.RefreshData();
                    gvEntrust.FocusedRowHandle = 0;
                }
            }
        }

        /// <summary>
        /// Opens the condition dialog. Its fields are stored and the grid refreshed only when the
        /// user confirms with OK; the dialog is disposed either way.
        /// </summary>
        private void btnRightQuery_Click(object sender, EventArgs e)
        {
            bool isShowMarket = false;
            // The market choice is offered only when the strategy filter is All.
            if (_strategyFilter == StrategyFilter.All)
                isShowMarket = true;
            QueryPending p = new QueryPending(isPendingFieldShow, false, isShowMarket);
            p.MenuIdList = _menuIdList ;
            DialogResult result = p.ShowDialog(this.FindForm());
            if (result == DialogResult.OK)
            {
                // A null report code is stored as an empty string, the same value
                // ResetSelectCondition uses for "no code".
                _reportCode = p.ReportCode == null ? "" : p.ReportCode;
                _marketNo = p.MarketNo;
                _entrustDirect = p.EntrustDirection;
                _status = p.EntrustStatus;
                _pricetype = p.PriceType ;
                gvEntrust.RefreshData();
            }
            p.Dispose();
        }
        /// <summary>
        /// Puts every condition field back to its cleared value (empty strings, market 0, a space
        /// for price type), then refreshes so the grid shows rows without them.
        /// </summary>
        private void ResetSelectCondition()
        {
            _reportCode = string.Empty;
            _entrustDirect = string.Empty;
            _status = string.Empty;
            _marketNo = 0;
            _pricetype = ' ';
            gvEntrust.RefreshData();
        }
        /// <summary>
        /// Delete acts like the cancel button. The key is still passed on to the base handler, and
        /// its return value decides whether the key counts as handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Delete:
                    btnCancel_Click(this, EventArgs.Empty);
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion
        #region 撤单操作
        /// <summary>
        /// Single-order cancel. In margin mode the selection is not read here; the work is handed
        /// to AsyncCancelByEntrustSerialNo. In spot mode an empty selection shows a tip and stops.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_isRzrq)
            {
                _isAllCancelOrder = false;
                AsyncCancelByEntrustSerialNo();
            }
            else
            {
                _isAllCancelOrder = false;
                List<int> list = gvEntrust.GetSelectedRows().ToList();
                if (list.Count == 0)
                {
                    OMsgBoxUtility.ShowTips(FindForm(), Properties.Resources.NotChoiceEntrust, true);
                    return;
                }
                CancelOrder(list);
            }
        }

        /// <summary>
        /// Turns grid row handles into entrust numbers and sends them as one request. Rows that
        /// GetRow returns as null are skipped, so the list sent can be shorter than the selection.
        /// A row that is neither entity type fails the EntrustEntity cast.
        /// </summary>
        private void CancelOrder(List<int> cancelList)
        {
            if (cancelList.Count > 0)
            {
                List<int> entrustNos = new List<int>();
                foreach (int rowIndex in cancelList)
                {
                    object row = gvEntrust.GetRow(rowIndex);
                    if (row != null)
                    {
                        entrustNos.Add(row is RzrqEntrustEntity ? ((RzrqEntrustEntity)row).EntrustNo : ((EntrustEntity)row).EntrustNo);
                    }
                }
                // Created once and reused. The null check also ensures the tip-changed handler is
                // subscribed only once.
                if (_cancelEntrust == null)
                {
                    _cancelEntrust = new CancelEntrustCom(this.FindForm());
                    _cancelEntrust.NoMoreTipChangedEvent += new CancelEntrustCom.NoMoreTipChangedHandler(_cancelEntrust_NoMoreTipChangedEvent);
                }
                // Confirmation and success-tip settings are copied before every request, so
                // changes to those properties take effect on the next cancel.
                _cancelEntrust.isShowConfirm = this.BeforeCancelOrder;
                _cancelEntrust.isShowTip = this.SuccessCanceOrderNeedTips;
                _cancelEntrust.EntrustNoCancelEntrust(_isAllCancelOrder, entrustNos, this.isAdvice, false, "", true);
            }
        }

        /// <summary>
        /// Passes the component's "no more tips" change on to the panel's own _noMoreTipChanged
        /// delegate, if one is attached.
        /// </summary>
        private void _cancelEntrust_NoMoreTipChangedEvent(string type, bool args)
        {
            if (_noMoreTipChanged != null)
            {
                _noMoreTipChanged(type, args);
            }
        }

        /// <summary>
        /// Cancel-all. It sets _isAllCancelOrder to true before delegating, and that value is
        /// passed to EntrustNoCancelEntrust as the first argument.
        /// </summary>
        private void btnCancelAll_Click(object sender, EventArgs e)
        {
            if (_isRzrq)
            {
                _isAllCancelOrder = true;
                AsyncCancelByEntrustSerialNo();
            }
            else
            {
                _isAllCancelOrder = true;
                List<int> list = gvEntrust.GetSelectedRows().ToList();

                CancelAllEntrust();
            }
        }
        /// <summary>
        /// Collects the entrust number of each non-null row whose handle runs from 0 up to
        /// DataRowCount-1. This covers what the grid currently shows under the active status filter
        /// and query conditions, not the whole cache. Example: with 3 rows shown, handles 0, 1 and
        /// 2 are read.
        /// </summary>
        void CancelAllEntrust()
        {
            List<int> cancelList = new List<int>();
            for (int i = 0; i < gvEntrust.DataRowCount; i++)
            {
                object row = gvEntrust.GetRow(i);
                if (row != null)
                {
                    cancelList.Add(row is RzrqEntrustEntity ? ((RzrqEntrustEntity)row).EntrustNo : ((EntrustEntity)row).EntrustNo);
                }
            }

            // Same lazy creation and single subscription as in CancelOrder, so whichever cancel
            // path runs first creates the shared component.
            if (_cancelEntrust == null)
            {
                _cancelEntrust = new CancelEntrustCom(this.FindForm());
                _cancelEntrust.NoMoreTipChangedEvent += new CancelEntrustCom.NoMoreTipChangedHandler(_cancelEntrust_NoMoreTipChangedEvent);
            }
            _cancelEntrust.isShowConfirm = this.BeforeCancelOrder;
            _cancelEntrust.isShowTip = this.SuccessCanceOrderNeedTips;
            _cancelEntrust.EntrustNoCancelEntrust(_isAllCancelOrder, cancelList, this.isAdvice, false, "", true);
        }
        #endregion
        #region 应价委托手动查询
        /// <summary>
        /// The toolbar query button opens the same condition dialog as the right-hand query button.
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            btnRightQuery_Click(sender, e);
        }
        #endregion
    }
}
