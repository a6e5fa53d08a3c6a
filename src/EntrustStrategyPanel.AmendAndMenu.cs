/*
 * Handles the panel's amend, quote-price amend and conditional-cancel actions, the grid
 * context-menu items that forward to them, double-click cancellation and the view interface's
 * error display. Both amend handlers walk grid rows and keep only spot (EntrustEntity) or margin
 * (RzrqEntrustEntity) orders that pass four checks: a blank SchemeNo, a status of '3', '4' or '6',
 * and a cached business rule with SupportModifyEntrust set. Each kept order becomes one
 * EntrustChangeEntity, with no order number repeated. The amend dialog gets those entries, while
 * the quote dialog gets only their order numbers. After either dialog closes, a changed
 * success-tip setting is written back to _successChangeOrderNeedTips and announced through
 * _noMoreTipChanged; conditional cancel picks the margin or spot dialog by _isRzrq and hands the
 * result to one lazily created CancelEntrustCom.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using AMF.Common;
using AMF.GlobalContext;
using AMF.Cache;
using AMF.Cache.EquityCache;
using AMF.BaseControlWF;
using AMF.BizControlWF.GridControls;
using AMF.TaskWF;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using AMF.Service.EQ;
using O.EquityCommon;
using O.BizControl.Rzrq;
using O.BizControl.Spot;
using O.Menu.Trade.StrategyMonitor.Properties;

namespace O.Menu.Trade.StrategyMonitor
{
    /// <summary>
    /// 委托面板
    /// </summary>
    public partial class EntrustStrategyPanel : OUserControl, IEntrustPanelView
    {
        /// <summary>
        /// 改单点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChange_Click(object sender, EventArgs e)
        {
            // Unlike the quote-price amend, an empty selection is not an error here: when rows are
            // loaded but none is selected, every loaded row is considered.
            var gv = gvEntrust;
            int[] selectedindexarr = gv.GetSelectedRows();
            // Only a grid with no data rows stops at this point; whether any row actually
            // qualifies is checked after the loop.
            if (gv.DataRowCount == 0)
            {
                // The tip is shown on the owning form, found through FindForm.
                OMsgBoxUtility.ShowTips(FindForm(), Resources.NotChoiceEntrust, true);
                return;
            }

            // Collects one entry per qualifying order; it is handed to the amend dialog only if it
            // ends up non-empty.
            List<EntrustChangeEntity> ecel = new List<EntrustChangeEntity>();
            // len is the number of rows to walk: the selection count when something is selected,
            // else DataRowCount; e.g. 2 selected out of 10 loaded gives 2, none selected gives 10.
            int len = 0;
            if (selectedindexarr.Length > 0)
                len = selectedindexarr.Length;
            else
                len = gv.DataRowCount;

            for (int i = 0; i < len; i++)
            {
                EntrustEntity pendingentity;
                if (selectedindexarr.Length > 0)
                {
                    // With a selection, i indexes the selection array and the stored row handle is
                    // looked up.
                    pendingentity = gv.GetRow(selectedindexarr[i]) as EntrustEntity;
                }
                else
                {
                    // Without a selection, i itself is used as the row handle, walking 0 to
                    // DataRowCount - 1.
                    pendingentity = gv.GetRow(i) as EntrustEntity;
                }
                // A row that is not an EntrustEntity falls to the else branch, where the same row
                // is tried as a margin order; a row of neither type adds nothing.
                if (!(pendingentity is null))
                {
                    // Only orders with a blank SchemeNo and status '3', '4' or '6' qualify; any
                    // other row is skipped without a message, and the single tip after the loop
                    // covers the case where nothing qualified.
                    if (pendingentity.SchemeNo.Trim().Length <= 0 && (pendingentity.EntrustStatus == '3' ||
                                                                      pendingentity.EntrustStatus == '4' ||
                                                                      pendingentity.EntrustStatus == '6'))
                    {
                        // The stock type comes from the client stock cache; together with market,
                        // direction and block type it selects the entrust-info record used for the
                        // rule lookup.
                        int stockType = GContext.Get<AMF.Cache.IClientCacheReader>()
                            .Stock.GetPK(pendingentity.StockCode, pendingentity.MarketNo, false).StockType;
                        var stockTypeText = stockType.ToString();
                        // The block type is passed to GetEntrustInfo as returned here, before the
                        // narrowing below.
                        var blockType = CommFunc.getBlockType(pendingentity.StockCode, pendingentity.MarketNo);
                        var market = pendingentity.MarketNo;
                        SpotEntrustEntity sce = CommFunc.GetEntrustInfo(market.ToString(), stockTypeText,
                            pendingentity.EntrustDirect.ToString(), blockType);
                        // With no entrust-info record for this combination, the order is dropped.
                        if (!(sce is null))
                        {
                            // For the business-rule key the block type is narrowed to "G" or
                            // empty, so any other value is looked up as the empty block type.
                            if (blockType != "G")
                                blockType = "";
                            // The rule is keyed by the entrust-info record's market, trade
                            // platform, stock type and direction, not by the grid row's own
                            // fields.
                            var pk = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotCommBusiness.GetPK(sce.MarketNo, sce.TradePlatform,
                                sce.StockType, sce.EntrustDirection, blockType, false);
                            if (!pk.IsNull())
                            {
                                // A missing rule or a false SupportModifyEntrust flag drops the
                                // order.
                                if (pk.SupportModifyEntrust)
                                {
                                    // This check keeps one entry per order number even if the same
                                    // EntrustNo turns up on more than one walked row.
                                    if (!ecel.Exists(s => s.EntrustId == pendingentity.EntrustNo))
                                    {
                                        // The new-value fields (EntrustPrice, ProtectEntrustPrice,
                                        // PriceTypeID, PriceType) start equal to their Old
                                        // counterparts, so the dialog opens with the order
                                        // unchanged. PriceMode takes the first label for price
                                        // type '0' and the second for any other. OldPriceType is
                                        // the SubDicName of dictionary entry 610088 keyed by the
                                        // price type. EntrustTime is 24-hour HH:mm:ss, e.g.
                                        // 14:05:09.
                                        EntrustChangeEntity ece = new EntrustChangeEntity
                                        {
                                            Selected = true,
                                            BatchSerialNo = pendingentity.EntrustBatchNo,
                                            EntrustId = pendingentity.EntrustNo,
                                            InsId = pendingentity.InsId,
                                            InsStockId = pendingentity.InsStockId,
                                            FundId = pendingentity.FundId,
                                            AssetId = pendingentity.AssetId,
                                            ComboId = pendingentity.ComboId,
                                            ReportCode = pendingentity.StockCode,
                                            StockName = pendingentity.StockName,
                                            EntrustDirect = pendingentity.EntrustDirect,
                                            MarketNo = pendingentity.MarketNo,
                                            PriceMode = pendingentity.PriceType == '0' ? "市价" : "限价",
                                            EntrustPrice = pendingentity.EntrustPrice,
                                            OldEntrustAmount = pendingentity.EntrustNum,
                                            OldEntrustPrice = pendingentity.EntrustPrice,
                                            ProtectEntrustPrice = pendingentity.EntrustPrice,
                                            OldProtectEntrustPrice = pendingentity.EntrustPrice,
                                            DealAmount = pendingentity.DealNum,
                                            EntrustStatus = pendingentity.EntrustStatusName,
                                            StatusImage = pendingentity.EntrustStatus,
                                            EntrustTime = pendingentity.EntrustTime.ToString("HH:mm:ss"),
                                            OldPriceTypeID = pendingentity.PriceType,
                                            PriceTypeID = pendingentity.PriceType,
                                            PriceType = pendingentity.PriceType.ToString(),
                                            OldPriceType = GContext.Get<AMF.Cache.IClientCacheReader>().Dictionary
                                                .GetPK(610088, pendingentity.PriceType.ToString(), false).SubDicName,
                                            Note = string.Empty
                                        };
                                        // The entry starts with Selected set, so the dialog opens
                                        // with every listed order ticked.
                                        ecel.Add(ece);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The row is fetched again with the same index rule as above and tried as a
                    // margin order.
                    var rzrqEntrustEntity = (selectedindexarr.Length > 0
                        ? gv.GetRow(selectedindexarr[i]) as RzrqEntrustEntity
                        : gv.GetRow(i) as RzrqEntrustEntity);
                    if (!(rzrqEntrustEntity is null))
                    {
                        // Same rules as the spot branch, written as nested checks: blank SchemeNo
                        // first, then status '3', '4' or '6'.
                        if (rzrqEntrustEntity.SchemeNo.Trim().Length <= 0)
                        {
                            if (rzrqEntrustEntity.EntrustStatus == '3' ||
                                rzrqEntrustEntity.EntrustStatus == '4' ||
                                rzrqEntrustEntity.EntrustStatus == '6')
                            {
                                int stockType = GContext.Get<AMF.Cache.IClientCacheReader>()
                                    .Stock.GetPK(rzrqEntrustEntity.StockCode, rzrqEntrustEntity.MarketNo, false).StockType;
                                var stockTypeText = stockType.ToString();
                                var blockType = CommFunc.getBlockType(rzrqEntrustEntity.StockCode, rzrqEntrustEntity.MarketNo);
                                var market = rzrqEntrustEntity.MarketNo;
                                // Margin orders get their entrust-info record from RzrqCommFunc
                                // and their rule from RzrqCommonBusiness instead of the spot
                                // helpers; the block type is still read through CommFunc.
                                O.BizControl.Rzrq.RzrqEntrustEntity sce = RzrqCommFunc.GetEntrustInfo(market.ToString(), stockTypeText, rzrqEntrustEntity.EntrustDirect.ToString(), blockType);
                                if (!(sce is null))
                                {
                                    // Same narrowing as for spot orders: only "G" survives into
                                    // the rule key.
                                    if (blockType != "G")
                                        blockType = "";
                                    var pk = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().RzrqCommonBusiness.GetPK(
                                        sce.MarketNo, sce.TradePlatform, sce.StockType,
                                        sce.EntrustDirection, blockType, false);
                                    if (!pk.IsNull())
                                    {
                                        if (pk.SupportModifyEntrust)
                                        {
                                            // The duplicate check runs against the shared list, so
                                            // a spot entry and a margin entry with the same order
                                            // number also count as one.
                                            if (!ecel.Exists(s => s.EntrustId == rzrqEntrustEntity.EntrustNo))
                                            {
                                                // Fields are filled exactly as for spot orders, so
                                                // the amend dialog treats both kinds alike.
                                                EntrustChangeEntity ece = new EntrustChangeEntity
                                                {
                                                    Selected = true,
                                                    BatchSerialNo = rzrqEntrustEntity.EntrustBatchNo,
                                                    EntrustId = rzrqEntrustEntity.EntrustNo,
                                                    InsId = rzrqEntrustEntity.InsId,
                                                    InsStockId = rzrqEntrustEntity.InsStockId,
                                                    FundId = rzrqEntrustEntity.FundId,
                                                    AssetId = rzrqEntrustEntity.AssetId,
                                                    ComboId = rzrqEntrustEntity.ComboId,
                                                    ReportCode = rzrqEntrustEntity.StockCode,
                                                    StockName = rzrqEntrustEntity.StockName,
                                                    EntrustDirect = rzrqEntrustEntity.EntrustDirect,
                                                    MarketNo = rzrqEntrustEntity.MarketNo,
                                                    PriceMode = rzrqEntrustEntity.PriceType == '0' ? "市价" : "限价",
                                                    EntrustPrice = rzrqEntrustEntity.EntrustPrice,
                                                    OldEntrustAmount = rzrqEntrustEntity.EntrustNum,
                                                    OldEntrustPrice = rzrqEntrustEntity.EntrustPrice,
                                                    ProtectEntrustPrice = rzrqEntrustEntity.EntrustPrice,
                                                    OldProtectEntrustPrice = rzrqEntrustEntity.EntrustPrice,
                                                    DealAmount = rzrqEntrustEntity.DealNum,
                                                    EntrustStatus = rzrqEntrustEntity.EntrustStatusName,
                                                    StatusImage = rzrqEntrustEntity.EntrustStatus,
                                                    EntrustTime = rzrqEntrustEntity.EntrustTime.ToString("HH:mm:ss"),
                                                    OldPriceTypeID = rzrqEntrustEntity.PriceType,
                                                    PriceTypeID = rzrqEntrustEntity.PriceType,
                                                    PriceType = rzrqEntrustEntity.PriceType.ToString(),
                                                    OldPriceType =
                                                        GContext.Get<AMF.Cache.IClientCacheReader>().Dictionary
                                                            .GetPK(610088, rzrqEntrustEntity.PriceType.ToString(), false)
                                                            .SubDicName,
                                                    Note = string.Empty
                                                };
                                                ecel.Add(ece);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }

            // The list is empty when no walked row passed every check. The tip joins the
            // not-chosen message, the status note and the not-supported message.
            if (ecel.Count <= 0)
            {
                OMsgBoxUtility.ShowTips(FindForm(),
                    Resources.NotChoiceEntrust + "申报中或已报的委托才能修改 " + Resources.NotSupportChangeOrder, true);
                return;
            }


            // The dialog gets the entries and isAdvice, and is disposed when the using block ends.
            using (EntrustChangeDialog ecd = new EntrustChangeDialog(ecel, isAdvice))
            {
                // The dialog's tip flag is preset from the panel setting, so a change made inside
                // the dialog shows up as a difference after it closes.
                ecd.isGdShowTip = _successChangeOrderNeedTips;
                ecd.ShowDialog(FindForm());
                // The panel setting is updated only when the dialog changed it and a listener is
                // attached; with no listener the panel keeps its old value.
                if (ecd.isGdShowTip != _successChangeOrderNeedTips && _noMoreTipChanged != null)
                {
                    _successChangeOrderNeedTips = ecd.isGdShowTip;
                    // Listeners receive the source name and the new value.
                    _noMoreTipChanged("改单窗口", _successChangeOrderNeedTips);
                }
            }
        }

        /// <summary>
        /// 盘口价改单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuoteChange_Click(object sender, EventArgs e)
        {
            // This variant needs an explicit selection: with nothing selected it shows the tip
            // even when rows are loaded.
            var gv = gvEntrust;
            int[] selectedindexarr = gv.GetSelectedRows();
            if (selectedindexarr.Length == 0)
            {
                OMsgBoxUtility.ShowTips(FindForm(), Resources.NotChoiceEntrust, true);
                return;
            }

            List<EntrustChangeEntity> ecel = new List<EntrustChangeEntity>();
            // Each selected row goes through the same filters as in the plain amend; the only
            // difference is that rows are always looked up through the selection array.
            for (int i = 0; i < selectedindexarr.Length; i++)
            {
                EntrustEntity pendingentity = gv.GetRow(selectedindexarr[i]) as EntrustEntity;

                if (!(pendingentity is null))
                {
                    // Blank SchemeNo and status '3', '4' or '6', as in the plain amend.
                    if (pendingentity.SchemeNo.Trim().Length <= 0 && (pendingentity.EntrustStatus == '3' ||
                                                                      pendingentity.EntrustStatus == '4' ||
                                                                      pendingentity.EntrustStatus == '6'))
                    {
                        int stockType = GContext.Get<AMF.Cache.IClientCacheReader>()
                            .Stock.GetPK(pendingentity.StockCode, pendingentity.MarketNo, false).StockType;
                        var stockTypeText = stockType.ToString();
                        // The block type reaches GetEntrustInfo unchanged and is narrowed to "G"
                        // or empty only for the rule key below.
                        var blockType = CommFunc.getBlockType(pendingentity.StockCode, pendingentity.MarketNo);
                        var market = pendingentity.MarketNo;
                        SpotEntrustEntity sce = CommFunc.GetEntrustInfo(market.ToString(), stockTypeText,
                            pendingentity.EntrustDirect.ToString(), blockType);
                        if (!(sce is null))
                        {
                            if (blockType != "G")
                                blockType = "";
                            var pk = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotCommBusiness.GetPK(sce.MarketNo, sce.TradePlatform,
                                sce.StockType, sce.EntrustDirection, blockType, false);
                            if (!pk.IsNull())
                            {
                                // Orders whose cached rule disallows amendment are dropped here,
                                // so they never reach the quote dialog.
                                if (pk.SupportModifyEntrust)
                                {
                                    // Prevents the same order number from being listed twice.
                                    if (!ecel.Exists(s => s.EntrustId == pendingentity.EntrustNo))
                                    {
                                        EntrustChangeEntity ece = new EntrustChangeEntity
                                        {
                                            Selected = true,
                                            BatchSerialNo = pendingentity.EntrustBatchNo,
                                            EntrustId = pendingentity.EntrustNo,
                                            InsId = pendingentity.InsId,
                                            InsStockId = pendingentity.InsStockId,
                                            FundId = pendingentity.FundId,
                                            AssetId = pendingentity.AssetId,
                                            ComboId = pendingentity.ComboId,
                                            ReportCode = pendingentity.StockCode,
                                            StockName = pendingentity.StockName,
                                            EntrustDirect = pendingentity.EntrustDirect,
                                            MarketNo = pendingentity.MarketNo,
                                            PriceMode = pendingentity.PriceType == '0' ? "市价" : "限价",
                                            EntrustPrice = pendingentity.EntrustPrice,
                                            OldEntrustAmount = pendingentity.EntrustNum,
                                            OldEntrustPrice = pendingentity.EntrustPrice,
                                            ProtectEntrustPrice = pendingentity.EntrustPrice,
                                            OldProtectEntrustPrice = pendingentity.EntrustPrice,
                                            DealAmount = pendingentity.DealNum,
                                            EntrustStatus = pendingentity.EntrustStatusName,
                                            StatusImage = pendingentity.EntrustStatus,
                                            EntrustTime = pendingentity.EntrustTime.ToString("HH:mm:ss"),
                                            OldPriceTypeID = pendingentity.PriceType,
                                            PriceTypeID = pendingentity.PriceType,
                                            PriceType = pendingentity.PriceType.ToString(),
                                            OldPriceType = GContext.Get<AMF.Cache.IClientCacheReader>().Dictionary
                                                .GetPK(610088, pendingentity.PriceType.ToString(), false).SubDicName,
                                            Note = string.Empty
                                        };
                                        ecel.Add(ece);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A selected row that is not a spot order is retried as a margin order.
                    var rzrqEntrustEntity = gv.GetRow(selectedindexarr[i]) as RzrqEntrustEntity;
                    if (!(rzrqEntrustEntity is null))
                    {
                        // Margin orders pass the same checks, split into nested conditions.
                        if (rzrqEntrustEntity.SchemeNo.Trim().Length <= 0)
                        {
                            if (rzrqEntrustEntity.EntrustStatus == '3' ||
                                rzrqEntrustEntity.EntrustStatus == '4' ||
                                rzrqEntrustEntity.EntrustStatus == '6')
                            {
                                int stockType = GContext.Get<AMF.Cache.IClientCacheReader>()
                                    .Stock.GetPK(rzrqEntrustEntity.StockCode, rzrqEntrustEntity.MarketNo, false).StockType;
                                var stockTypeText = stockType.ToString();
                                var blockType = CommFunc.getBlockType(rzrqEntrustEntity.StockCode, rzrqEntrustEntity.MarketNo);
                                var market = rzrqEntrustEntity.MarketNo;
                                // Margin entrust info and rules come from RzrqCommFunc and
                                // RzrqCommonBusiness.
                                O.BizControl.Rzrq.RzrqEntrustEntity sce = RzrqCommFunc.GetEntrustInfo(market.ToString(), stockTypeText, rzrqEntrustEntity.EntrustDirect.ToString(), blockType);
                                if (!(sce is null))
                                {
                                    if (blockType != "G")
                                        blockType = "";
                                    var pk = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().RzrqCommonBusiness.GetPK(
                                        sce.MarketNo, sce.TradePlatform, sce.StockType,
                                        sce.EntrustDirection, blockType, false);
                                    if (!pk.IsNull())
                                    {
                                        if (pk.SupportModifyEntrust)
                                        {
                                            // One entry per order number, across spot and margin
                                            // rows alike.
                                            if (!ecel.Exists(s => s.EntrustId == rzrqEntrustEntity.EntrustNo))
                                            {
                                                EntrustChangeEntity ece = new EntrustChangeEntity
                                                {
                                                    Selected = true,
                                                    BatchSerialNo = rzrqEntrustEntity.EntrustBatchNo,
                                                    EntrustId = rzrqEntrustEntity.EntrustNo,
                                                    InsId = rzrqEntrustEntity.InsId,
                                                    InsStockId = rzrqEntrustEntity.InsStockId,
                                                    FundId = rzrqEntrustEntity.FundId,
                                                    AssetId = rzrqEntrustEntity.AssetId,
                                                    ComboId = rzrqEntrustEntity.ComboId,
                                                    ReportCode = rzrqEntrustEntity.StockCode,
                                                    StockName = rzrqEntrustEntity.StockName,
                                                    EntrustDirect = rzrqEntrustEntity.EntrustDirect,
                                                    MarketNo = rzrqEntrustEntity.MarketNo,
                                                    PriceMode = rzrqEntrustEntity.PriceType == '0' ? "市价" : "限价",
                                                    EntrustPrice = rzrqEntrustEntity.EntrustPrice,
                                                    OldEntrustAmount = rzrqEntrustEntity.EntrustNum,
                                                    OldEntrustPrice = rzrqEntrustEntity.EntrustPrice,
                                                    ProtectEntrustPrice = rzrqEntrustEntity.EntrustPrice,
                                                    OldProtectEntrustPrice = rzrqEntrustEntity.EntrustPrice,
                                                    DealAmount = rzrqEntrustEntity.DealNum,
                                                    EntrustStatus = rzrqEntrustEntity.EntrustStatusName,
                                                    StatusImage = rzrqEntrustEntity.EntrustStatus,
                                                    EntrustTime = rzrqEntrustEntity.EntrustTime.ToString("HH:mm:ss"),
                                                    OldPriceTypeID = rzrqEntrustEntity.PriceType,
                                                    PriceTypeID = rzrqEntrustEntity.PriceType,
                                                    PriceType = rzrqEntrustEntity.PriceType.ToString(),
                                                    OldPriceType =
                                                        GContext.Get<AMF.Cache.IClientCacheReader>().Dictionary
                                                            .GetPK(610088, rzrqEntrustEntity.PriceType.ToString(), false)
                                                            .SubDicName,
                                                    Note = string.Empty
                                                };
                                                ecel.Add(ece);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }

            // Reached with an empty list when no selected row qualified; the same combined tip as
            // the plain amend is shown.
            if (ecel.Count <= 0)
            {
                OMsgBoxUtility.ShowTips(FindForm(),
                    Resources.NotChoiceEntrust + "申报中或已报的委托才能修改 " + Resources.NotSupportChangeOrder, true);
                return;
            }

            //获取盘口价参数
            var listno = new List<int>();
            // Only the order numbers of the qualifying orders reach the quote dialog. The built
            // entries themselves are used just to decide whether to open it.
            ecel.ForEach(s => listno.Add(s.EntrustId));

            // The quote dialog receives the current success-tip setting as a constructor argument
            // and reports the possibly changed value back through NeedShowResult.
            using (QuoteChange ecd = new QuoteChange(0, isAdvice, IsShowInsNo, true, _successChangeOrderNeedTips, listno))
            {
                ecd.ShowDialog(FindForm());
                // The setting is written back and announced only when it changed and
                // _noMoreTipChanged is set.
                if (ecd.NeedShowResult != _successChangeOrderNeedTips && _noMoreTipChanged != null)
                {
                    _successChangeOrderNeedTips = ecd.NeedShowResult;
                    _noMoreTipChanged("改单窗口", _successChangeOrderNeedTips);
                }
            }
        }

        /// <summary>
        /// 条件撤单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCondition_Click(object sender, EventArgs e)
        {
            // Margin mode uses the margin dialog and the margin cancel call, then returns so the
            // spot path below does not run.
            if (_isRzrq)
            {
                // The margin dialog's constructor flags are fixed; it receives the panel's market,
                // stock-type and menu-id lists.
                var _conditionCancelOrder = new O.BizControl.Rzrq.ConditionCancelOrder(true, false);
                _conditionCancelOrder.MarketNoList = _marketNoList;
                _conditionCancelOrder.SockTypeList = _sockTypeList;
                _conditionCancelOrder.MenuIdList = _menuIdList;
                // Cancellation runs only when the dialog closes with OK; the dialog is disposed on
                // both outcomes.
                if (DialogResult.OK == _conditionCancelOrder.ShowDialog(FindForm()))
                {
                    string stockCode = _conditionCancelOrder.StockCode;
                    int direct = _conditionCancelOrder.EntrustDirect;
                    List<int> menuIdList = new List<int>();
                    // _menuIdList is a comma-separated string, and each piece goes through
                    // Convert.ToInt32; e.g. "12,15" becomes [12, 15]. Every piece must parse as an
                    // integer.
                    string[] vMenuIdList =_menuIdList.Split(',');
                    for (int i=0;i< vMenuIdList.Length;++i)
                    {
                        menuIdList.Add(Convert.ToInt32(vMenuIdList[i]));
                    }
                    // _cancelEntrust is created once and shared by both branches; the null check
                    // also keeps its event handler from being attached more than once.
                    if (_cancelEntrust == null)
                    {
                        _cancelEntrust = new CancelEntrustCom(FindForm());
                        _cancelEntrust.NoMoreTipChangedEvent += _cancelEntrust_NoMoreTipChangedEvent;
                    }
                    // The confirm and tip flags are copied on every use, so a reused instance
                    // follows the current panel settings.
                    _cancelEntrust.isShowConfirm = BeforeCancelOrder;
                    _cancelEntrust.isShowTip = SuccessCanceOrderNeedTips;
                    // The operator number comes from the current app session and is passed with
                    // the parsed menu ids, the dialog's stock code and direction, the scheme code
                    // and isAdvice.
                    _cancelEntrust.ConditionRzrqCancelEntrust(menuIdList, GContext.Get<IAppSession>().OperatorInfo.OperatorNo, stockCode, direct,
                      _schemeCode, isAdvice);
                }
                _conditionCancelOrder.Dispose();
                return;
            }
            // The spot dialog shows its market choice only when the strategy filter is My.
            bool isShowMarket = false;
            if (_strategyFilter == StrategyFilter.My)
            {
                isShowMarket = true;
            }
            // The spot dialog gets the same market, stock-type and menu-id lists as the margin
            // one.
            var conditionCancelOrder = new O.BizControl.Spot.ConditionCancelOrder(false, isShowMarket);
            conditionCancelOrder.MarketNoList = _marketNoList;
            conditionCancelOrder.SockTypeList = _sockTypeList;
            conditionCancelOrder.MenuIdList = _menuIdList;
            if (DialogResult.OK == conditionCancelOrder.ShowDialog(FindForm()))
            {
                string stockCode = conditionCancelOrder.StockCode;
                int direct = conditionCancelOrder.EntrustDirect;
                List<int> menuIdList = new List<int>();
                // Parsed the same way as in the margin branch.
                string[] vMenuIdList = _menuIdList.Split(',');
                for (int i = 0; i < vMenuIdList.Length; ++i)
                {
                    menuIdList.Add(Convert.ToInt32(vMenuIdList[i]));
                }
                // Same lazy creation as above, so the instance is shared between modes.
                if (_cancelEntrust == null)
                {
                    _cancelEntrust = new CancelEntrustCom(FindForm());
                    _cancelEntrust.NoMoreTipChangedEvent += _cancelEntrust_NoMoreTipChangedEvent;
                }
                _cancelEntrust.isShowConfirm = BeforeCancelOrder;
                _cancelEntrust.isShowTip = SuccessCanceOrderNeedTips;
                // The spot call takes one more flag than the margin call, passed here as true.
                _cancelEntrust.ConditionCancelEntrust(menuIdList, GContext.Get<IAppSession>().OperatorInfo.OperatorNo, stockCode, direct,
                    _schemeCode, isAdvice, true);
            }
            // The spot dialog is disposed whether or not OK was chosen.
            conditionCancelOrder.Dispose();
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Forwards to the right-side query handler with a null sender.
            btnRightQuery_Click(null, EventArgs.Empty);
        }

        /// <summary>
        /// 重置查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 重置查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ResetSelectCondition();
        }

        /// <summary>
        /// 双击撤单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gcEntrust_DoubleClick(object sender, EventArgs e)
        {
            // Double-click cancels only when this option is on, the click lands on a data row and
            // rbtNoSum is checked; clicks on headers or empty space do nothing.
            if (_isDoubleCancelOrder)
            {
                // The mouse position is in screen coordinates and is converted to grid-client
                // coordinates, which CalcHitInfo expects.
                System.Drawing.Point p = gvEntrust.GridControl.PointToClient(System.Windows.Forms.Control.MousePosition);
                GridHitInfo info = gvEntrust.CalcHitInfo(p);
                if (info.InRow && rbtNoSum.Checked)
                {
                    // The original sender and event args are passed to the cancel handler.
                    btnCancel_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// 改单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 改单ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Menu items reuse the button handlers, passing the matching button as sender, so the
            // menu and button paths run the same code.
            btnChange_Click(btnChange, EventArgs.Empty);
        }
        /// <summary>
        /// 盘口价改单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 盘口价改单ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same path as the quote-price amend button, so a selection is required.
            btnQuoteChange_Click(btnQuoteChange, EventArgs.Empty);
        }
        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 撤单ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same path as the cancel button.
            btnCancel_Click(btnCancel, EventArgs.Empty);
        }

        /// <summary>
        /// 全部撤单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 全部撤单ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same path as the cancel-all button.
            btnCancelAll_Click(btnCancelAll, EventArgs.Empty);
        }

        /// <summary>
        /// 条件撤单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 条件撤单ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same path as the conditional-cancel button, including the margin/spot
            // switch.
            btnCondition_Click(btnCondition, EventArgs.Empty);
        }

        /// <summary>
        /// Errors reported while the control is disposing or already disposed are dropped, so no
        /// message box is shown for a closing panel.
        /// </summary>
        void IEntrustPanelView.OnError(Exception exception)
        {
            if (Disposing || IsDisposed)
            {
                return;
            }
            // DealCursor(false) runs before the modal exception box is shown.
            this.DealCursor(false);
            OMsgBoxUtility.ShowException(this.FindForm(), exception, true);
        }
    }
}
