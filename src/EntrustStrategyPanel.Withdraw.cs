/*
 * Drives the order grid of the strategy monitor panel: it refreshes and toggles the busy cursor
 * for the presenter, filters and colours rows, and runs the amend and cancel flows. The row filter
 * reads the radio buttons and the shared filter fields (_reportCode, _entrustDirect, _status,
 * _pricetype, _statusCancel) each time the grid re-filters. Amending collects qualifying selected
 * rows and hands them to ChangedOrderDialog. Cancelling collects rows, builds confirmation
 * entities from the margin order cache in PrepareData, optionally asks for confirmation, then
 * calls _entrustPresenter.AsyncCancel. CancelResult and CancelAdvResult turn the returned records
 * into CancelResultEntity lists for ResultForm and report "no more tips" choices through
 * _noMoreTipChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AMF.GlobalContext;
using System.Linq;
using O.Menu.Trade.StrategyMonitor.Properties;
using O.BizControl.Spot;
using O.BizControl.Rzrq;
using AMF.Service.EQ;
using O.EquityCommon;
using AMF.Cache.EquityCache;
using AMF.BaseControlWF;
using AMF.ThemeWF.Skin;
using DevExpress.XtraGrid.Views.Grid;
using AMF.BizControlWF.GridControls.Processor;
using DevExpress.XtraTreeList.Columns;

namespace O.Menu.Trade.StrategyMonitor
{
    /// <summary>
    /// 委托查询
    /// </summary>
    public partial class EntrustStrategyPanel : OUserControl, IEntrustPanelView
    {
        /// <summary>
        /// Once the control is disposing or disposed this returns without running anything;
        /// otherwise RefreshView runs through RunHandlerNow.
        /// </summary>
        void IEntrustPanelView.RefreshViewNow()
        {
            if (Disposing || IsDisposed)
            {
                return;
            }
            this.RunHandlerNow(RefreshView);
        }

        /// <summary>
        /// 开始
        /// </summary>
        void IEntrustPanelView.BeginUpdate()
        {
            if (Disposing || IsDisposed)
            {
                return;
            }
            // Unlike EndUpdate, there is no marshalling here, so DealCursor(true) runs on whatever
            // thread calls BeginUpdate.
            DealCursor(true);
        }

        /// <summary>
        /// 结束
        /// </summary>
        void IEntrustPanelView.EndUpdate()
        {
            if (Disposing || IsDisposed)
            {
                return;
            }
            // BeginInvoke posts the same interface method to the UI thread and returns at once. On
            // that second pass InvokeRequired is false, the disposal check runs again, and
            // DealCursor(false) resets the cursor.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(((IEntrustPanelView)this).EndUpdate));
            }
            else
            {
                DealCursor(false);
            }
        }

        /// <summary>
        /// 挂单界面布局
        /// </summary>
        private void ApplyPendingLayout()
        {
            // This if has no braces, so it governs only the padding line. Padding is zeroed when
            // pending fields are hidden and left as it is when they show.
            if(!isPendingFieldShow)
            this.opnlTile.Padding = new System.Windows.Forms.Padding(0);
            // The status radio buttons, the sum toggles and the sum separator are hidden in
            // pending layout and shown otherwise. oSeparateLabel is hidden in both cases.
            this.rbtAll.Visible = !isPendingFieldShow;
            this.rbtUnfinish.Visible = !isPendingFieldShow;
            this.rbtFinish.Visible = !isPendingFieldShow;
            this.rbtCancel.Visible = !isPendingFieldShow;
            this.rbtAbolish.Visible = !isPendingFieldShow;
            this.rbtSum.Visible = !isPendingFieldShow;
            this.rbtNoSum.Visible = !isPendingFieldShow;
            this.oSeparateLabel.Visible = false;
            this.oSeparateLabelSum.Visible = !isPendingFieldShow;
        }

        /// <summary>
        /// Every path sets Handled = true, so the grid's own filter criteria never decide a row.
        /// The sum view shows every row with no checks. Otherwise the checks run in order, and the
        /// first failing check hides the row.
        /// </summary>
        private void gvEntrust_CustomRowFilter(object sender, DevExpress.XtraGrid.Views.Base.RowFilterEventArgs e)
        {
            if (rbtSum.Checked)
            {
                e.Visible = true;
                e.Handled = true;
                return;
            }
            // The filter receives a data-source index, and a row the last filter hid has no row
            // handle, so the row object is read from the data source itself.
            object row = ((System.Collections.IList)this.gcEntrust.DataSource)[e.ListSourceRow];
            // Spot and margin rows go through the same chain of checks. Any other object, null
            // included, falls to the final else and is hidden.
            if (row is EntrustEntity)
            {
                var entity = (EntrustEntity)row;
                // Statuses in _statusCancel are hidden before any radio or field filter is
                // checked, so no option can bring them back except the sum view.
                if (_statusCancel.Contains(entity.EntrustStatus))
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }

                //成功
                if (rbtFinish.Checked && entity.EntrustStatus != '7')
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //未完成
                if (rbtUnfinish.Checked && !_unfinishedStatus.Contains(entity.EntrustStatus))
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //撤单
                if (rbtCancel.Checked && entity.EntrustStatus != '9')
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //废单
                if (rbtAbolish.Checked && entity.EntrustStatus != '5')
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //按股票代码
                if (_reportCode != "" && _reportCode != entity.StockCode.ToString())
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //按交易方向
                if (_entrustDirect != "")
                {
                    // Wrapping both sides in commas makes this a whole-token match. With
                    // _entrustDirect "1,2" the text is ",1,2,", so direction 1 (",1,") matches,
                    // while direction 12 (",12,") does not.
                    if (!("," + _entrustDirect + ",").Contains("," + entity.EntrustDirect.ToString() + ","))
                    {
                        e.Visible = false;
                        e.Handled = true;
                        return;
                    }
                }
                //按状态
                if (_status != "")
                {
                    // The same whole-token test applies to the status list. With _status "6,7",
                    // status '7' matches through ",7,".
                    if (!("," + _status + ",").Contains("," + entity.EntrustStatus.ToString() + ","))
                    {
                        e.Visible = false;
                        e.Handled = true;
                        return;
                    }
                }
                //按报价类型过滤
                if (_pricetype != ' ')
                {
                    if (_pricetype != entity.PriceType)
                    {
                        e.Visible = false;
                        e.Handled = true;
                        return;
                    }
                }
                e.Visible = true;
                e.Handled = true;
                return;
            }
            else if (row is RzrqEntrustEntity)
            {
                // This branch repeats the spot checks one for one, so a change to any filter rule
                // has to be made in both branches.
                var entity = (RzrqEntrustEntity)row;
                if (_statusCancel.Contains(entity.EntrustStatus))
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //成功
                if (rbtFinish.Checked && entity.EntrustStatus != '7')
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //未完成
                if (rbtUnfinish.Checked && !_unfinishedStatus.Contains(entity.EntrustStatus))
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //撤单
                if (rbtCancel.Checked && entity.EntrustStatus != '9')
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //废单
                if (rbtAbolish.Checked && entity.EntrustStatus != '5')
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //按股票代码
                if (_reportCode != "" && _reportCode != entity.StockCode.ToString())
                {
                    e.Visible = false;
                    e.Handled = true;
                    return;
                }
                //按交易方向
                if (_entrustDirect != "")
                {
                    if (!("," + _entrustDirect + ",").Contains("," + entity.EntrustDirect.ToString() + ","))
                    {
                        e.Visible = false;
                        e.Handled = true;
                        return;
                    }
                }
                //按状态
                if (_status != "")
                {
                    if (!("," + _status + ",").Contains("," + entity.EntrustStatus.ToString() + ","))
                    {
                        e.Visible = false;
                        e.Handled = true;
                        return;
                    }
                }
                //按报价类型过滤
                if (_pricetype != ' ')
                {
                    if (_pricetype != entity.PriceType)
                    {
                        e.Visible = false;
                        e.Handled = true;
                        return;
                    }
                }
                e.Visible = true;
                e.Handled = true;
                return;
            }
            else
            {
                // Rows of any other type are hidden rather than left to the grid.
                e.Visible = false;
                e.Handled = true;
                return;
            }
        }

        #region 改单
        /// <summary>
        /// An empty selection shows a tip and stops here. Otherwise the selected row handles go to
        /// ChangeOrder. The context-menu item also routes through this handler.
        /// </summary>
        private void btnChangeOne_Click(object sender, EventArgs e)
        {
            //改单
            List<int> changeList = this.gvEntrust.GetSelectedRows().ToList();
            if (changeList.Count == 0)
            {
                OMsgBoxUtility.ShowTips(FindForm(), Resources.NotChoiceEntrust);
                return ;
            }
            ChangeOrder(changeList);
        }

        /// <summary>
        /// _oneChangeClick fires once before any row is checked, whenever at least one handle is
        /// passed, even if no row turns out to be amendable.
        /// </summary>
        private void ChangeOrder(List<int> changeList)
        {
            if (changeList.Count > 0)
            {
                if (_oneChangeClick != null)
                {
                    _oneChangeClick();
                }

                List<EntrustEntity> list = new List<EntrustEntity>();
                foreach (var item in changeList)
                {
                    // The row is cast straight to EntrustEntity. A handle that yields no row is
                    // skipped.
                    var curEntity = (EntrustEntity)this.gvEntrust.GetRow(item);
                    if (curEntity != null)
                    {
                        // A row with a non-blank SchemeNo is skipped, like the other amend paths
                        // skip it; the rows collected go on to the dialog.
                        if (curEntity.SchemeNo.Trim().Length > 0)
                        {
                            continue;
                        }
                        // 只有委托状态为3，4,6的才能改单
                        if (curEntity.EntrustStatus == '3' || curEntity.EntrustStatus == '4' || curEntity.EntrustStatus == '6')
                        {
                            // A row is amendable only when all of these hold: its status passes
                            // the check above, CommFunc.GetEntrustInfo finds a business entity for
                            // its market, stock type, direction and block type, and the matching
                            // spot business cache record has SupportModifyEntrust set.
                            var stockType = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(curEntity.StockCode, curEntity.MarketNo, false).StockType;
                            String stockTypesp = stockType.ToString();
                            String blockType = CommFunc.getBlockType(curEntity.StockCode, curEntity.MarketNo);
                            int marketno = curEntity.MarketNo;
                            SpotEntrustEntity bizentity = CommFunc.GetEntrustInfo(marketno.ToString(), stockTypesp, curEntity.EntrustDirect.ToString(), blockType);
                            if (bizentity != null)
                            {
                                // A block type other than "1" is blanked before the business cache
                                // lookup, so every other block type shares the empty key.
                                if (blockType != "1")
                                {
                                    blockType = "";
                                }
                                var spotCommBusinessCache = GContext.Get<IClientCacheReader>().SpotCommBusiness.GetPK(bizentity.MarketNo,
                                     bizentity.TradePlatform, bizentity.StockType, bizentity.EntrustDirection, blockType, false);
                                if (!spotCommBusinessCache.IsNull() && spotCommBusinessCache.SupportModifyEntrust)
                                    list.Add(curEntity);
                            }
                        }

                    }
                }
                // One tip covers the case where nothing qualifies. Otherwise a single dialog
                // receives all qualifying rows together with IsPercentChangePrice.
                if (list.Count == 0)
                {
                    OMsgBoxUtility.ShowTips(FindForm(), Resources.NotSupportChangeOrder);
                }
                else
                {
                    ChangedOrderDialog chgOd = new ChangedOrderDialog(list, IsPercentChangePrice);
                    if (DialogResult.OK == chgOd.ShowDialog(FindForm()))
                    {
                        // The grid data is refreshed only when the dialog closes with OK; the
                        // dialog is disposed either way.
                        this.gvEntrust.RefreshData();
                    }
                    chgOd.Dispose();
                }

            }
        }
        #endregion

        /// <summary>
        /// Reuses the amend button handler, passing btnChange as the sender.
        /// </summary>
        private void 一键改单ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            btnChangeOne_Click(this.btnChange, EventArgs.Empty);
        }
        /// <summary>
        /// 设置委托状态，字体颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gvEntrust_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {

            // Only cells of the EntrustStatus column are styled, and only on rows that are
            // EntrustEntity; any other row returns at the null check with default styling.
            if (e == null)
                return;
            if (e.Column.FieldName != EntrustEntity.构造字段名(x => x.EntrustStatus))
                return;
            var entity = this.gvEntrust.GetRow(e.RowHandle) as EntrustEntity;
            if (entity == null)
                return;

            // The font is set before the switch, so status '2' and statuses not listed also get it
            // but keep their default colour.
            e.Appearance.Font = OSkinManager.FontPools.MicrosoftYaHei10;

            // Statuses fall into three colour groups: in progress, completed, and stopped or
            // rejected.
            switch (entity.EntrustStatus)
            {
                #region 状态分类
                case '1':
                //未报
                case '3':
                //已报
                case '6':
                //部分成交
                case '8':
                case 'a':
                    e.Appearance.ForeColor = OSkinManager.ColorAdapter.交易状态文字_正在进行中;
                    break;
                //完成
                case '4':
                //成功
                case '7':
                    e.Appearance.ForeColor = OSkinManager.ColorAdapter.交易状态文字_完成;
                    break;
                //场内撤单
                case '5':
                //场内废单
                case '9':
                    e.Appearance.ForeColor = OSkinManager.ColorAdapter.交易状态文字_停用拒绝;
                    break;

                case '2':
                    //待报
                    break;
                    #endregion
            }


        }

        #region 判断是否融资融券

        /// <summary>
        /// Takes the first strategy whose SchemeCode equals ShcemeCode. It returns true only when
        /// that strategy exists and its TradeInterfaceType is 13 or 127; if no strategy is found it
        /// returns false.
        /// </summary>
        private bool IsRzrq()
        {
            //从配置参数中获取委托所属单元
            var item = GContext.Get<IClientCacheReader>().SpotStrategy.GetAll().Find(x => x.SchemeCode == ShcemeCode);

            if (item != null && !item.IsNull())
            {
                if (item.TradeInterfaceType == 13 || item.TradeInterfaceType == 127)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region 异步撤单逻辑
        /// <summary>
        /// 异步撤单方法
        /// </summary>
        private void AsyncCancelByEntrustSerialNo()
        {
            // An empty grid stops with a tip before any selection is read.
            if (this.gvEntrust.DataRowCount == 0)
            {
                OMsgBoxUtility.ShowTips(this.FindForm(), Resources.NotChoiceEntrust);
                return ;
            }
            List<int> selectRowIndex = new List<int>();
            // In cancel-all mode, handles 0 to DataRowCount-1 cover every data row the view
            // currently shows, so rows hidden by the filter are not included.
            if (_isAllCancelOrder)
            {
                //选中视图中的所有行
                for (int i = 0; i < this.gvEntrust.DataRowCount; i++)
                {
                    selectRowIndex.Add(i);
                }
            }
            else
            {
                //只选择选择中的行
                selectRowIndex = this.gvEntrust.GetSelectedRows().ToList();
            }

            if (selectRowIndex.Count == 0)
            {
                OMsgBoxUtility.ShowTips(this.FindForm(), Resources.NotChoiceEntrust);
                return ;
            }
            List<CancelConfirmEntity> confirmList;
            List<int> listNo;
            // Rows that fail IsCanWithdraw or are missing from the cache end up in neither list.
            // If no entrust numbers remain, a tip is shown instead of a request.
            PrepareData(selectRowIndex, out listNo, out confirmList);
            if (listNo.Count <= 0)
            {
                OMsgBoxUtility.ShowTips(this.FindForm(), Resources.NotExistCancelEntrust);
                return ;
            }
            // Confirmation is asked only when _isBeforeCancelOrder is set. Declining returns
            // before the presenter is called, so no request goes out.
            if (_isBeforeCancelOrder && !ShowWithdrawConfirm(confirmList))
                return ;
            _entrustPresenter.AsyncCancel(listNo, _tradeMode);
        }

        /// <summary>
        /// Each handle is read as a RzrqEntrustEntity and looked up by EntrustNo in the margin
        /// order cache; the confirmation entity is built from the cache record rather than the grid
        /// row. Rows absent from the cache are dropped. Only withdrawable rows are added, and both
        /// lists grow together, one entry per withdrawable row.
        /// </summary>
        private void PrepareData(List<int> list, out List<int> listNo, out List<CancelConfirmEntity> confirmList)
        {
            confirmList = new List<CancelConfirmEntity>();
            listNo = new List<int>();
            
            foreach (var index in list)
            {
                //取出指数所在行的实体
                
                var rzrqEntity = (RzrqEntrustEntity)this.gvEntrust.GetRow(index);
                if (rzrqEntity != null)
                {  
                  
                    var cache = GContext.Get<IClientCacheReader>().RzrqEntrust.GetPK(rzrqEntity.EntrustNo, false);
                    if (!cache.IsNull())
                    {
                        CancelConfirmEntity confirmEntity = new CancelConfirmEntity(cache);
                        if (!IsCanWithdraw(rzrqEntity))
                        {
                            confirmEntity.ConfirmResult = ConfirmType.TIP;
                            confirmEntity.TipStr = Resources.NotSupportCancelEntrust;
                        }
                        else
                        {
                            confirmList.Add(confirmEntity);
                            listNo.Add(confirmEntity.EntrustNo);
                        }
                    }

                }
               
            }
        }
        #endregion

        #region 撤单处理

        /// <summary>
        /// A single entry gets a text Yes/No box; two or more get the grid ConfirmDialog with its
        /// XML layout. The caller only gets here after listNo proved non-empty, and confirmList
        /// grows with it, so list[0] exists.
        /// </summary>
        private bool ShowWithdrawConfirm(List<CancelConfirmEntity> list)
        {
            
            if (list.Count == 1)
            {
                var item = list[0];
                string title = "委托序号:" + item.EntrustNo + Environment.NewLine
                              + "证券代码:" + item.StockCode + Environment.NewLine
                              + "证券名称:" + item.StockName + Environment.NewLine
                              + "买卖方向:" + GContext.Get<AMF.Cache.IClientCacheReader>().EntrustDirectionDefine.GetPK(item.EntrustDirection, false).EntrustDirectionName;
                //将提示标签元素替换为实体的对应属性
                var entrustRow = GContext.Get<IClientCacheReader>().RzrqEntrust.GetPK(item.EntrustNo, false);

                // Price and quantity units come from the margin trade stock type matching the
                // order's market and stock type. With no match, both units stay empty and the
                // numbers print without a unit.
                var stockRow = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(entrustRow.ReportCode, entrustRow.MarketNo, false);
                var tradeStockType = GContext.Get<IClientCacheReader>().RzrqTradeStockType.GetAll().Find(x => x.MarketNo == entrustRow.MarketNo&&x.StockType==stockRow.StockType);
                string priceUnit = string.Empty;
                string entrustNumUnit = string.Empty;
                if (tradeStockType != null)
                {
                    priceUnit = tradeStockType.PriceUnit;
                    entrustNumUnit = tradeStockType.QuantityUnit;
                }

                // The price line is added only for directions in SingleAllDirectionsLst; the
                // quantity line is always added.
                if (ConstParam.SingleAllDirectionsLst.Contains(item.EntrustDirection))
                {
                    title = title + Environment.NewLine + "委托价格:" + item.EntrustPrice + priceUnit;
                }
                title = title + Environment.NewLine + "委托数量:" + item.EntrustNum + entrustNumUnit;
                return OMsgBoxUtility.ShowConfirmYesNo(FindForm(), Resources.ConfirmCancelTitle, FocusedMessageBoxButton.Default, true, title);
            }
            else
            {
                ConfirmDialog<CancelConfirmEntity> dialog = new ConfirmDialog<CancelConfirmEntity>(list, EquityCommon.CommonHelper.GetEquityPath("成交确认界面布局样式").ToString() + CommFunc.GetSystemPath() + @"\Template\RzrqSGUILayOut\trade_state_power_weal_cancel_confirm2.xml");
                // Only the first entry's InsNo is checked. If it is 0 or less, the InsName column
                // is dropped for the whole dialog.
                if (list[0].InsNo <= 0)
                {
                    dialog.ExcludeFieldName = new string[] { CancelConfirmEntity.构造字段名(x => x.InsName) };
                }
                
                if (dialog.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    // If the user unticks the confirmation option, the callback gets
                    // USER_NO_MORE_TIP_CONFIRM_CAN_ENTRUST with false. The cancel path reports
                    // nothing. The dialog is disposed on both paths.
                    if (!dialog.NeedConfrim && _noMoreTipChanged != null)
                    {
                        _noMoreTipChanged(EquityTradeChecker.USER_NO_MORE_TIP_CONFIRM_CAN_ENTRUST, dialog.NeedConfrim);
                    }
                    dialog.Dispose();
                    return true;
                }
                dialog.Dispose();
                return false;
            }
        }

        /// <summary>
        /// A row can be withdrawn only when its status is not in _statusRefuseWithdraw and its
        /// direction is not in RepayAllDirectionsLst; either test failing blocks it.
        /// </summary>
        private bool IsCanWithdraw(RzrqEntrustEntity entity)
        {
            //拒绝撤单
            bool statusAllowsCancel = !_statusRefuseWithdraw.Contains(entity.EntrustStatus);

            bool directionAllowsCancel = !ConstParam.RepayAllDirectionsLst.Contains(entity.EntrustDirect);
            return statusAllowsCancel && directionAllowsCancel;
        }


        /// <summary>
        /// 撤单执行回调
        /// </summary>
        /// <param name="outParam">服务返回实体</param>
        public void CancelAdvResult(LSOUTPUT_融资融券公共_投资建议按委托序号撤单 outParam)
        {
            // Overload resolution picks the investment-advice ShowWithdrawResult here, which
            // always shows the result form.
            ShowWithdrawResult(outParam);
        }

        /// <summary>
        /// 显示撤单结果
        /// </summary>
        /// <param name="resultParam"></param>
        private void ShowWithdrawResult(LSOUTPUT_融资融券公共_融资融券按委托序号撤单 resultParam)
        {
            // A null result is ignored. Each returned serial number is looked up in the margin
            // order cache to fill the code, name, direction, quantity, asset and fund of its
            // result line.
            if (resultParam == null)
                return;
            List<CancelResultEntity > resultList = new List<CancelResultEntity>();
            foreach (var Orecorder in resultParam.QypubOsecupubcanentreturn)
            {
                CancelResultEntity resultEntity = new CancelResultEntity();
                var serialNo = Orecorder.EntrustSerialNo;
                var row = GContext.Get<IClientCacheReader>().RzrqEntrust.GetPK(serialNo, false);
                // ErrorNo -1 gets the exception prefix, any other non-zero value gets the failure
                // prefix, and 0 gets the success prefix; the server's ErrorInfo is appended in
                // every case.
                if (Orecorder.ErrorNo == -1)
                {
                    resultEntity.ErrorNo = Orecorder.ErrorNo;
                    resultEntity.ErrorInfo = Resources.WithdrawException + Orecorder.ErrorInfo;
                }
                else if (Orecorder.ErrorNo != 0)
                {
                    resultEntity.ErrorNo = Orecorder.ErrorNo;
                    resultEntity.ErrorInfo = Resources.WithdrawFail + Orecorder.ErrorInfo;
                }
                else
                {
                    resultEntity.ErrorNo = Orecorder.ErrorNo;
                    resultEntity.ErrorInfo = Resources.WithdrawApplySuccess + Orecorder.ErrorInfo;
                }
                resultEntity.EntrustNo = serialNo;
                resultEntity.StockCode = row.ReportCode;
                resultEntity.StockName = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(row.ReportCode, row.MarketNo, false).StockName;
                resultEntity.EntrustDirection = row.EntrustDirection;
                resultEntity.EntrustNum = row.EntrustAmount;
                resultEntity.ParamMsg = "";
                resultEntity.AssetId = row.AssetId;
                resultEntity.FundId = row.FundId;
                resultList.Add(resultEntity);
            }
            //资金客户端撤单不需要进行弹框提示
            if(resultList.Exists(x=>x.ErrorNo != 0)||_successCancelOrderNeedTips)
            {
                ResultForm.ShowCustomInfo(this.FindForm(), resultList,
                    Resources.ChdTitle, false,
                    Resources.ChdContents,
                    Resources.ChdTitle,
                    Resources.LabelOK, true
                );

                // After the form closes, a ticked "no tips again" box is passed to the callback as
                // USER_NO_MORE_TIP_CLIENT_CANCEL_TIPS with the value false.
                if (ResultForm.IsNoTipsAgain && this._noMoreTipChanged != null)
                {
                    this._noMoreTipChanged(EquityTradeChecker.USER_NO_MORE_TIP_CLIENT_CANCEL_TIPS, !ResultForm.IsNoTipsAgain);
                }
            }
        }

        /// <summary>
        /// 显示撤单结果
        /// </summary>
        /// <param name="resultParam"></param>
        private void ShowWithdrawResult(LSOUTPUT_融资融券公共_投资建议按委托序号撤单 resultParam)
        {
            // Builds the result lines the same way as the margin overload, but shows the form
            // without checking for failures or the success-tips flag.
            if (resultParam == null)
                return;
            List<CancelResultEntity> resultList = new List<CancelResultEntity>();
            foreach (var Orecorder in resultParam.QypubOsecupubcanentreturn)
            {
                CancelResultEntity resultEntity = new CancelResultEntity();
                var serialNo = Orecorder.EntrustSerialNo;
                var row = GContext.Get<IClientCacheReader>().RzrqEntrust.GetPK(serialNo, false);
                if (Orecorder.ErrorNo == -1)
                {
                    resultEntity.ErrorNo = Orecorder.ErrorNo;
                    resultEntity.ErrorInfo = Resources.WithdrawException + Orecorder.ErrorInfo;
                }
                else if (Orecorder.ErrorNo != 0)
                {
                    resultEntity.ErrorNo = Orecorder.ErrorNo;
                    resultEntity.ErrorInfo = Resources.WithdrawFail + Orecorder.ErrorInfo;
                }
                else
                {
                    resultEntity.ErrorNo = Orecorder.ErrorNo;
                    resultEntity.ErrorInfo = Resources.WithdrawApplySuccess + Orecorder.ErrorInfo;
                }
                resultEntity.EntrustNo = serialNo;
                resultEntity.StockCode = row.ReportCode;
                resultEntity.StockName = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(row.ReportCode, row.MarketNo, false).StockName;
                resultEntity.EntrustDirection = row.EntrustDirection;
                resultEntity.EntrustNum = row.EntrustAmount;
                resultEntity.ParamMsg = "";
                resultEntity.AssetId = row.AssetId;
                resultEntity.FundId = row.FundId;
                resultList.Add(resultEntity);
            }
            
            ResultForm.ShowCustomInfo(this.FindForm(), resultList,
                    Resources.ChdTitle, false,
                    Resources.ChdContents,
                    Resources.ChdTitle,
                    Resources.LabelOK, true
                );
            if (ResultForm.IsNoTipsAgain && this._noMoreTipChanged != null)
            {
                this._noMoreTipChanged(EquityTradeChecker.USER_NO_MORE_TIP_CLIENT_CANCEL_TIPS, !ResultForm.IsNoTipsAgain);
            }
         }

        /// <summary>
        /// 撤单执行回调
        /// </summary>
        /// <param name="outParam">服务返回实体</param>
        public void CancelResult(LSOUTPUT_融资融券公共_融资融券按委托序号撤单 outParam)
        {
            // Overload resolution sends the margin cancel result to the ShowWithdrawResult that
            // can skip the form when every record succeeded.
            ShowWithdrawResult(outParam);
        }

        #endregion
      
        #region 其他代码
        /// <summary>
        /// 组件销毁
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container when there is one, then lets the base
            // control finish disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
