/*
 * Builds and sends order-cancel requests for three kinds of cached entrust rows
 * (ISpotEntrustCache, IBulkEntrustCache and IRzrqEntrustCache) from a WinForms screen. Each public
 * entry method first stores routing flags and a mark in instance fields. It then gathers candidate
 * rows from the client cache, by instruction number, serial number or filter, and passes them to
 * the CancelEntrust overload for that row type. CancelEntrust checks each row with Status, keeps a
 * pipe-joined snapshot per serial number in entrustRecords, and hands the approved rows to
 * ShowConfirm, which asks the user and then calls CancelEntrustInfo or CancelRzrqEntrustInfo.
 * Those start a worker through AsyncManager; the worker calls one LSControllerEQ service, turns
 * the reply into RetCancel rows, and uses CallView to show ResultDialogShow or raise
 * CancelEntrustOrder. Because the flags persist between calls, the entry method called last
 * decides how the next confirmed cancel is routed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AMF.Cache.EquityCache;
using AMF.Common;
using AMF.GlobalContext;
using AMF.Service.EQ;
using AMF.TaskWF;
using AMF.BaseControlWF;
using AMF.ThemeWF.Skin;
using O.EquityCommon;



namespace O.Menu.Trade.StrategyMonitor
{
    /// <summary>
    /// 撤单公共类
    /// </summary>
    public class CancelEntrustCom
    {
        /// <summary>
        /// Shared Category text for the events and properties below, so designer property grids
        /// list them together under one heading.
        /// </summary>
        private const string COMMON_CATEGORY = "业务控件扩展事件";

        #region 委托撤销事件

        /// <summary>
        /// Raised only through CancelEntrustAfter, which passes this instance and the current
        /// _mark. That happens after ResultDialogShow closes its form, after an error box from a
        /// worker, or when a worker decides no result dialog is needed. A worker run that collects
        /// no RetCancel rows raises nothing.
        /// </summary>
        [Browsable(true)]
        [Category(COMMON_CATEGORY)]
        [Description("委托撤销事件")]
        public event CancelEntrustDate CancelEntrustOrder
        {
            add
            {
                // Delegate combination: each add appends another handler, and a handler added
                // twice runs twice per raise.
                _cancelEntrustDate += value;
            }
            remove
            {
                _cancelEntrustDate -= value;
            }
        }

        #endregion


        #region 委托撤销前事件
        /// <summary>
        /// Raised only from CancelEntrustInfo on the basket route, synchronously and before the
        /// basket worker starts, with this instance as sender. The plain Shsz, advice Shsz and Rzrq
        /// routes do not raise it.
        /// </summary>
        [Browsable(true)]
        [Description("委托撤销前事件")]
        [Category(COMMON_CATEGORY)]
        public event CancelEntrustBefore CancelOrderBefore
        {
            add
            {
                _cancelEntrustBefore += value;
            }
            remove
            {
                _cancelEntrustBefore -= value;
            }
        }
        #endregion

        /// <summary>
        /// 是否显示二次框
        /// </summary> 
        [Browsable(false)]
        [Category(COMMON_CATEGORY)]
        [Description("是否显示二次框")]
        public bool isShowConfirm
        {
            // Read by every ShowConfirm overload at confirm time. False skips both the single-row
            // Yes/No box and the multi-row ConfirmDialog, so the cancel request goes out as soon
            // as the rows pass Status.
            get { return _isShowConfirm; }
            set { _isShowConfirm = value; }
        }

        /// <summary>
        /// 是否显示二次框
        /// </summary> 
        [Browsable(false)]
        [Category(COMMON_CATEGORY)]
        [Description("是否显示二次框")]
        public bool isShowTip
        {
            // Read by the workers after the service reply. In HandShszCancelOrder and
            // HandShszAdvCancelOrder, false suppresses the result dialog only when every RetCancel
            // has ErrorNo 0. In the basket workers, false suppresses it unless the first row
            // carries the failure text. HkBasketHandAdvCancelOrder does not read it.
            get { return _isShowTip; }
            set { _isShowTip = value; }
        }
        /// <summary>
        /// 是否显示撤单复选框
        /// </summary>
        [Category(COMMON_CATEGORY)]
        [Description("是否显示撤单复选框")]
        [Browsable(false)]
        public bool IsShowIsNoTipsAgain
        {
            // Passed as the last argument of ResultForm.ShowCustomInfo in ResultDialogShow;
            // nothing else in this class reads it.
            get { return _isShowIsNoTipsAgain; }
            set { _isShowIsNoTipsAgain = value; }
        }

        #region 私有变量

        /// <summary>
        /// 撤单状态
        /// </summary>
        private Dictionary<int, string> entrustRecords = new Dictionary<int, string>();
        /// <summary>
        /// Rebuilt by CancelEntrustStatus before each use, so it holds the same sixteen characters
        /// after any call. The instruction-number entries drop rows whose EntrustStatus is in it,
        /// and every Status overload returns false for such rows.
        /// </summary>
        private List<char> cancelStatus = new List<char>();   //存储委托状态
        /// <summary>
        /// Consulted only when CancelEntrust finds no row passing Status and isConditionCancel is
        /// false. True gives the NotExistCancelEntrust tip and false gives NotSupportCancelEntrust.
        /// MenuNoCancelEntrust and the three EntrustNo... methods set it; the instruction-number
        /// entries use whatever was stored last.
        /// </summary>
        private bool isAllCancelOrder = true;   //需要撤掉全部委托的界面
        /// <summary>
        /// Owner window for every tip, confirm box, ConfirmDialog, result form and exception box
        /// this class shows.
        /// </summary>
        private Form localForm;                   //本地的form
        /// <summary>
        /// 投资建议标识
        /// </summary>
        private bool _isAdvice = false;
        /// <summary>
        /// 篮子标识
        /// </summary>
        private bool _isBasket = false;
        /// <summary>
        /// 标识是否深沪
        /// </summary>
        private bool _isShsz = false;
        /// <summary>
        /// 备注
        /// </summary>
        string _mark = string.Empty;    
        /// <summary>
        /// 异步
        /// </summary>
        private AsyncManager _asynManager;
        /// <summary>
        /// 委托撤单事件
        /// </summary>
        private CancelEntrustDate _cancelEntrustDate;
        /// <summary>
        /// 委托撤单事件
        /// </summary>
        private CancelEntrustBefore _cancelEntrustBefore;

        /// <summary>
        /// 是否显示二次确认
        /// </summary>
        private Boolean _isShowConfirm = true;
        /// <summary>
        /// 是否显示二次确认
        /// </summary>
        private Boolean _isShowTip = true;

        /// <summary>
        /// 是否显示撤单复选框
        /// </summary>
        private Boolean _isShowIsNoTipsAgain = true;


        /// <summary>
        /// 不再弹出提示
        /// </summary>
        private NoMoreTipChangedHandler _noMoreTipChanged = null;

        /// <summary>
        /// 不再弹出提示
        /// </summary>
        public event NoMoreTipChangedHandler NoMoreTipChangedEvent
        {
            add
            {
                this._noMoreTipChanged += value;
            }
            remove
            {
                this._noMoreTipChanged -= value;
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public CancelEntrustCom(Form form)
        {
            // Creates the AsyncManager at once and routes its error callback to Exception, so a
            // failure reported by the manager is shown over localForm.
            _asynManager = new AsyncManager(p => this.Exception(p));
        localForm = form;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public CancelEntrustCom(Form form, bool Advice)
        {
            // This constructor leaves _asynManager null; each Cancel... starter method creates one
            // on first use. The Advice value stored here lasts only until an entry method that
            // takes Advice overwrites it. The two InsNoCancelEntrust overloads do not take it, so
            // they route with this value.
            _isAdvice = Advice;
            localForm = form;    
        }
        #endregion
        
        #region 主界面调用 撤消委托接口
        /// <summary>
        /// 异常信息反馈MsgBox
        /// </summary>
        /// <param name="exception"></param>
        public void Exception(Exception exception)
        {
            // Target of the AsyncManager error callback and of every worker's CallView error path,
            // and also callable from outside. It only displays the exception and does not raise
            // CancelEntrustOrder.
            OMsgBoxUtility.ShowException(localForm, exception);
        }


        #region 依据选中委托 撤销
        /// <summary>
        /// 依据选中委托 撤销
        /// </summary>
        /// <param name="listInsNo"></param>
        /// <param name="isBasket"></param>
        /// <param name="mark"></param>
        /// <param name="isShsz"></param>
        public void InsNoCancelEntrust(List<int> listInsNo, bool isBasket = false, string mark = "", bool isShsz = false)
        {
            // Stores the flags and mark before any check, so they change even when the list turns
            // out empty. Each instruction id is expanded through SpotEntrust.Get4, rows whose
            // status is in cancelStatus are removed, and the rest are appended in id order. An id
            // listed twice contributes its rows twice, and their serials then appear twice in the
            // request.
            _isBasket = isBasket;
            _isShsz = isShsz;
            _mark = mark;
            // An empty list shows the NotExistCancelEntrust tip without touching the cache; a null
            // list throws on Count.
            if (listInsNo.Count == 0)
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                return;
            }
            // Must run before the loop, because the FindAll predicate below reads cancelStatus and
            // an empty list would let every status through.
            CancelEntrustStatus();
            List<ISpotEntrustCache> cancelList = new List<ISpotEntrustCache>();
            for (int i = 0; i < listInsNo.Count; i++)
            {
                List<ISpotEntrustCache> insOrders = GContext.Get<IClientCacheReader>().SpotEntrust.Get4(listInsNo[i]);
                List<ISpotEntrustCache> unblockedOrders = insOrders.FindAll(delegate(ISpotEntrustCache temp)
                {
                    return !cancelStatus.Contains(temp.EntrustStatus);
                });
                cancelList.AddRange(unblockedOrders);

            }
            // cancelList was created above, so in practice the test comes down to Count.
            if (cancelList != null && cancelList.Count > 0)
            {
                // Rows that passed the status filter still go through Status inside CancelEntrust,
                // which also requires SupportCancel on the business rule, so some may be rejected
                // there.
                CancelEntrust(cancelList);
            }
            else
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
            }
        }

        /// <summary>
        /// 依据选中委托 撤销
        /// </summary>
        /// <param name="listInsNo">委托编号</param>
        public void InsNoCancelEntrust(List<int> listInsNo, bool isBasket = false, bool isShsz = false)
        {
            // Bulk-row twin of the overload above. It stores _isBasket and _isShsz but not _mark
            // or _isAdvice, which keep earlier values and later reach CancelEntrustAfter and the
            // route choice. Rows are found by scanning the BulkEntrust table for a matching InsId,
            // once per listed id.
            _isBasket = isBasket;
            _isShsz = isShsz;
            if (listInsNo.Count == 0)
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                return;
            }
            CancelEntrustStatus();
            List<IBulkEntrustCache> cancelList = new List<IBulkEntrustCache>();
            Predicate<IBulkEntrustCache> isFind = null;
            for (int i = 0; i < listInsNo.Count; i++)
            {
                IBulkEntrustCacheTable iBulk = GContext.Get<IClientCacheReader>().BulkEntrust;
                // The anonymous method captures the loop variable i. FindAll on the next line
                // calls it immediately, so it compares against the current id; a predicate kept
                // and used after the loop moved on would read a changed i.
                isFind = delegate (IBulkEntrustCache p) { return p.InsId == listInsNo[i]; };
                List<IBulkEntrustCache> insOrders = iBulk.FindAll(isFind);
                List<IBulkEntrustCache> unblockedOrders = insOrders.FindAll(delegate(IBulkEntrustCache temp)
                {
                    return !cancelStatus.Contains(temp.EntrustStatus);
                });
                cancelList.AddRange(unblockedOrders);
            }
            if (cancelList != null && cancelList.Count > 0)
            {
                CancelEntrust(cancelList);
            }
            else
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
            }
        }

        /// <summary>
        /// 依据选中委托 撤销
        /// </summary>
        /// <param name="listInsNo">委托编号</param>
        public void InsRzrqNoCancelEntrust(List<int> listInsNo, bool isBasket = false, string mark = "")
        {
            // Rzrq rows by instruction, via RzrqEntrust.Get1. _isBasket and _mark are stored, but
            // CancelRzrqEntrustInfo sends to BasketCancelRzrqOrder whatever the flags, so here
            // they matter only to CancelEntrustAfter and to a later spot or bulk cancel.
            _isBasket = isBasket;
            _mark = mark;
            if (listInsNo.Count == 0)
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                return;
            }
            CancelEntrustStatus();
            List<IRzrqEntrustCache> cancelList = new List<IRzrqEntrustCache>();
            for (int i = 0; i < listInsNo.Count; i++)
            {
                List<IRzrqEntrustCache> insOrders = GContext.Get<IClientCacheReader>().RzrqEntrust.Get1(listInsNo[i]);
                List<IRzrqEntrustCache> unblockedOrders = insOrders.FindAll(delegate(IRzrqEntrustCache temp)
                {
                    return !cancelStatus.Contains(temp.EntrustStatus);
                });
                cancelList.AddRange(unblockedOrders);
            }
            if (cancelList != null && cancelList.Count > 0)
            {
                CancelEntrust(cancelList);
            }
            else
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
            }
        }

        /// <summary>
        /// 依据菜单 条件 撤销委托   委托-成功 可撤单   委托-部分成交可撤单   正报未确认可采用部分撤单
        /// </summary>
        /// <param name="menuList"></param>
        /// <param name="Advice"></param>
        /// <param name="isBasket"></param>
        /// <param name="mark"></param>
        /// <param name="isShsz"></param>
        public void MenuNoCancelEntrust(int operatorNo, List<int> menuList, List<int> insIdList, bool Advice = false, bool isBasket = false, string mark = "", bool isShsz = false)
        {
            // Cancels spot rows by menu type rather than by selection. A row qualifies when its
            // TradeInterfaceType is in menuList and, if insIdList has entries, its InsId is among
            // them; a null or empty insIdList means every instruction. No status filter runs here,
            // so blocked rows reach CancelEntrust and are rejected by Status.
            _isBasket = isBasket;
            _isAdvice = Advice;
            _isShsz = isShsz;
            _mark = mark;
            // Fixes the tip to NotExistCancelEntrust when every gathered row fails Status.
            isAllCancelOrder = true;
            if (menuList.Count == 0)
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                return;
            }
            CancelEntrustStatus();
            List<ISpotEntrustCache> cancelList;
            // With common trade rights the operator test is skipped. Without them a row must also
            // belong to operatorNo unless Advice is true. Example: menuList {3}, empty insIdList,
            // rights off, Advice false, operatorNo 7; a type-3 row from operator 8 is left out and
            // one from operator 7 is kept.
            if (CommFunc.OpenTradeCommonRights())
            {
                cancelList = GContext.Get<IClientCacheReader>().SpotEntrust.GetAll().FindAll
                (
                temp => menuList.Contains(temp.TradeInterfaceType) &&
                                       (insIdList == null || insIdList.Count == 0 || insIdList.Contains(temp.InsId))
                );
            }
            else
            {
                cancelList = GContext.Get<IClientCacheReader>().SpotEntrust.GetAll().FindAll
                (
                delegate(ISpotEntrustCache temp)
                {
                    if (menuList.Contains(temp.TradeInterfaceType))
                    {
                        if (Advice || temp.OperatorNo == operatorNo)
                        {
                            if (insIdList == null || insIdList.Count == 0 || insIdList.Contains(temp.InsId))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
                );
            }
            if (cancelList != null && cancelList.Count > 0)
            {
                CancelEntrust(cancelList);
            }
            else
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
            }
        }

        /// <summary>
        /// 依据菜单 条件 撤销 委托   委托-成功 可撤单   委托-部分成交可撤单   正报未确认可采用部分撤单     投资建议
        /// </summary>
        /// <param name="menuList">菜单类型</param>
        /// <param name="operatorNo"></param>
        /// <param name="reportcode"></param>
        /// <param name="entrustDirect"></param>
        /// <param name="shcemeCode"></param>
        public void ConditionCancelEntrust(List<int> menuList, int operatorNo, string reportcode, int entrustDirect, string shcemeCode, bool Advice = false, bool isShsz = true)
        {
            // Filter-based spot cancel. An empty reportcode, an entrustDirect of 0 and an empty
            // shcemeCode each switch that filter off. A null string does not, since it is compared
            // with == and then matches only rows whose field is null. With _isBasket set false
            // here, CancelEntrustInfo takes the Shsz route, advice or plain, whatever isShsz is.
            _isBasket = false;
            _isAdvice = Advice;
            _isShsz = isShsz;
            if (menuList.Count == 0)
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                return;
            }
            CancelEntrustStatus();
            List<ISpotEntrustCache> cancelList;
            // Both branches nest the same tests; only the operator test differs. Example:
            // reportcode "", entrustDirect 2 and shcemeCode "" select every listed-type row with
            // EntrustDirection 2, narrowed to operatorNo when rights are off and Advice is false.
            if (CommFunc.OpenTradeCommonRights())
            {
                cancelList = GContext.Get<IClientCacheReader>().SpotEntrust.GetAll().FindAll
                (
                delegate(ISpotEntrustCache temp)
                {
                    if (menuList.Contains(temp.TradeInterfaceType))
                    {
                        if (reportcode == "" || temp.ReportCode == reportcode)
                        {
                            if (entrustDirect == 0 || temp.EntrustDirection == entrustDirect)
                            {
                                if (shcemeCode == "" || temp.SchemeCode == shcemeCode)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                }
                );
            }
            else
            {
                cancelList = GContext.Get<IClientCacheReader>().SpotEntrust.GetAll().FindAll
                (
                delegate(ISpotEntrustCache temp)
                {
                    if (menuList.Contains(temp.TradeInterfaceType))
                    {
                        if (Advice || temp.OperatorNo == operatorNo)
                        {
                            if (reportcode == "" || temp.ReportCode == reportcode)
                            {
                                if (entrustDirect == 0 || temp.EntrustDirection == entrustDirect)
                                {
                                    if (shcemeCode == "" || temp.SchemeCode == shcemeCode)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    return false;

                }
                );
            }
            if (cancelList != null && cancelList.Count > 0)
            {
                // isConditionCancel true makes CancelEntrust show NotExistConditionCancelEntrust,
                // instead of reading isAllCancelOrder, when nothing passes Status.
                CancelEntrust(cancelList, true);
            }
            else
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistConditionCancelEntrust);
            }
        }

        /// <summary>
        /// 依据菜单 条件 撤销 委托   委托-成功 可撤单   委托-部分成交可撤单   正报未确认可采用部分撤单
        /// </summary>
        /// <param name="menuList">菜单类型</param>
        /// <param name="reportcode"></param>
        /// <param name="entrustDirect"></param>
        public void ConditionCancelEntrust(List<int> menuList, int operatorNo, string reportcode, int entrustDirect, int insId = -1, bool Advice = false)
        {
            // Bulk-row condition cancel. _isShsz is fixed to true, so CancelEntrustInfo takes the
            // Shsz route. There is no scheme filter, and insId -1 means any instruction.
            _isBasket = false;
            _isAdvice = Advice;
            _isShsz = true;
            if (menuList.Count == 0)
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                return;
            }
            CancelEntrustStatus();
            List<IBulkEntrustCache> cancelList;
            if (CommFunc.OpenTradeCommonRights())
            {
                cancelList = GContext.Get<IClientCacheReader>().BulkEntrust.GetAll().FindAll
                (
                delegate(IBulkEntrustCache temp)
                {
                    if (menuList.Contains(temp.TradeInterfaceType))
                    {
                        if (reportcode == "" || temp.ReportCode == reportcode)
                        {
                            if (entrustDirect == 0 || temp.EntrustDirection == entrustDirect)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
                );
            }
            else
            {
                cancelList = GContext.Get<IClientCacheReader>().BulkEntrust.GetAll().FindAll
                (
                delegate(IBulkEntrustCache temp)
                {
                    if (menuList.Contains(temp.TradeInterfaceType))
                    {
                        if (Advice || temp.OperatorNo == operatorNo)
                        {
                            if (reportcode == "" || temp.ReportCode == reportcode)
                            {
                                if (entrustDirect == 0 || temp.EntrustDirection == entrustDirect)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;

                }
                );
            }
            // The instruction filter runs after the main filter. Example: insId 15 keeps only the
            // rows with InsId 15 among those already matched; -1 skips this step.
            if (insId != -1)
            {
                cancelList = cancelList.FindAll(p => p.InsId == insId);
            }
            if (cancelList != null && cancelList.Count > 0)
            {
                CancelEntrust(cancelList, true);
            }
            else
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistConditionCancelEntrust);
            }
        }
        /// <summary>
        /// 依据菜单 条件 撤销 委托   委托-成功 可撤单   委托-部分成交可撤单   正报未确认可采用部分撤单     投资建议
        /// </summary>
        /// <param name="menuList">菜单类型</param>
        /// <param name="operatorNo"></param>
        /// <param name="reportcode"></param>
        /// <param name="entrustDirect"></param>
        /// <param name="shcemeCode"></param>
        public void ConditionRzrqCancelEntrust(List<int> menuList, int operatorNo, string reportcode, int entrustDirect, string shcemeCode, bool Advice = false)
        {
            // Rzrq condition cancel with the same filters as the spot version. The flags set here
            // do not steer the Rzrq path, which goes straight to BasketCancelRzrqOrder, but they
            // stay set for later calls.
            _isBasket = false;
            _isAdvice = Advice;
            _isShsz = false;
            if (menuList.Count == 0)
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                return;
            }
            CancelEntrustStatus();
            List<IRzrqEntrustCache> cancelList;
            if (CommFunc.OpenTradeCommonRights())
            {
                cancelList = GContext.Get<IClientCacheReader>().RzrqEntrust.GetAll().FindAll
                (
                delegate(IRzrqEntrustCache temp)
                {
                    if (menuList.Contains(temp.TradeInterfaceType))
                    {
                        if (reportcode == "" || temp.ReportCode == reportcode)
                        {
                            if (entrustDirect == 0 || temp.EntrustDirection == entrustDirect)
                            {
                                if (shcemeCode == "" || temp.SchemeCode == shcemeCode)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                }
                );
            }
            else
            {
                cancelList = GContext.Get<IClientCacheReader>().RzrqEntrust.GetAll().FindAll
                (
                delegate(IRzrqEntrustCache temp)
                {
                    if (menuList.Contains(temp.TradeInterfaceType))
                    {
                        if (Advice || temp.OperatorNo == operatorNo)
                        {
                            if (reportcode == "" || temp.ReportCode == reportcode)
                            {
                                if (entrustDirect == 0 || temp.EntrustDirection == entrustDirect)
                                {
                                    if (shcemeCode == "" || temp.SchemeCode == shcemeCode)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    return false;

                }
                );
            }
            if (cancelList != null && cancelList.Count > 0)
            {
                CancelEntrust(cancelList, true);
            }
            else
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistConditionCancelEntrust);
            }
        }

        /// <summary>
        /// 依据详细委托 撤销
        /// </summary>
        /// <param name="listNo">委托编号</param>
        public void EntrustNoCancelEntrust
        (
            bool isAllCancelOrders,
            List<int> listNo,
            bool Advice = false,
            bool isBasket = false,
            string mark = "",
            bool isShsz = false
        )
        {
            // Cancels exact spot orders by serial number. Each number is fetched with
            // SpotEntrust.GetPK and added as returned, with no cancelStatus filter, so Status
            // inside CancelEntrust does all the checking. Duplicate numbers give duplicate rows
            // and repeated serials in the request.
            _isBasket = isBasket;
            _isAdvice = Advice;
            _isShsz = isShsz;
            _mark = mark;
            // The caller picks the empty-result tip: true gives NotExistCancelEntrust and false
            // gives NotSupportCancelEntrust.
            isAllCancelOrder = isAllCancelOrders;
            if (listNo.Count == 0)
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                return;
            }
            List<ISpotEntrustCache> cancelList = new List<ISpotEntrustCache>();
            for (int i = 0; i < listNo.Count; i++)
            {
                ISpotEntrustCache cancelEntity = GContext.Get<IClientCacheReader>().SpotEntrust.GetPK(listNo[i], false);
                cancelList.Add(cancelEntity);
            }

            if (cancelList != null && cancelList.Count > 0)
            {
                CancelEntrust(cancelList);
            }
            else
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
            }
        }

        /// <summary>
        /// 依据详细委托 撤销
        /// </summary>
        /// <param name="listNo">委托编号</param>
        public void EntrustNoCancelEntrust
        (
            bool isAllCancelOrders,
            List<int> listNo,
            bool Advice = false,
            bool isShsz = false
        )
        {
            // This overload leaves _isBasket as a previous call left it. With _isShsz false, that
            // value picks the basket path or the plain Shanghai/Shenzhen cancel.
            _isAdvice = Advice;
            _isShsz =  isShsz;
            isAllCancelOrder = isAllCancelOrders;
            if (listNo.Count == 0)
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                return;
            }
            List<IBulkEntrustCache> cancelList = new List<IBulkEntrustCache>();
            for (int i = 0; i < listNo.Count; i++)
            {
                // Bulk rows are fetched by serial number through BulkEntrust.GetPK and added as
                // returned, one per listed number.
                IBulkEntrustCache cancelEntity = GContext.Get<IClientCacheReader>().BulkEntrust.GetPK(listNo[i], false);
                cancelList.Add(cancelEntity);
            }

            if (cancelList != null && cancelList.Count > 0)
            {
                CancelEntrust(cancelList);
            }
            else
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
            }
        }

        /// <summary>
        /// 依据详细委托 撤销
        /// </summary>
        /// <param name="listNo">委托编号</param>
        public void EntrustNoRzrqCancelEntrust
        (
            bool isAllCancelOrders,
            List<int> listNo,
            bool Advice = false,
            bool isBasket = false,
            string mark = ""            
        )
        {
            // Rzrq rows by serial number. _isShsz is forced false, and _isBasket, _isAdvice and
            // _mark are stored, though the Rzrq confirm path reads none of them. _mark still
            // reaches CancelEntrustOrder handlers through CancelEntrustAfter.
            _isBasket = isBasket;
            _isAdvice = Advice;
            _isShsz = false;
            _mark = mark;
            isAllCancelOrder = isAllCancelOrders;
            if (listNo.Count == 0)
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                return;
            }
            List<IRzrqEntrustCache> cancelList = new List<IRzrqEntrustCache>();
            for (int i = 0; i < listNo.Count; i++)
            {
                IRzrqEntrustCache cancelEntity = GContext.Get<IClientCacheReader>().RzrqEntrust.GetPK(listNo[i], false);
                cancelList.Add(cancelEntity);
            }

            if (cancelList != null && cancelList.Count > 0)
            {
                CancelEntrust(cancelList);
            }
            else
            {
                OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
            }
        }

        /// <summary>
        /// 撤单状态
        /// </summary>
        private void CancelEntrustStatus()
        {
            // Clears first, so repeated calls keep the list at the same sixteen characters instead
            // of growing it. Each Status call also calls this for the row it checks, in addition
            // to any call made by the entry method.
            cancelStatus.Clear();
            cancelStatus.Add('0');
            cancelStatus.Add('1');
            cancelStatus.Add('2');
            cancelStatus.Add('5');
            cancelStatus.Add('7');
            cancelStatus.Add('8');
            cancelStatus.Add('9');
            cancelStatus.Add('a');
            cancelStatus.Add('c');
            cancelStatus.Add('A');
            cancelStatus.Add('B');
            cancelStatus.Add('b');
            cancelStatus.Add('C');
            cancelStatus.Add('d');
            cancelStatus.Add('E');
            cancelStatus.Add('F');
        }


        /// <summary>
        /// 撤单业务处理
        /// </summary>
        /// <param name="listNo"></param>
        public void CancelEntrust(List<IBulkEntrustCache> cancelList, bool isConditionCancel = false)
        {
            // Turns cached bulk rows into confirm rows. cancellableList, showConfirm and listno
            // are appended together, only for rows that pass Status, so they stay index-aligned:
            // entry k in each describes the same order. Rejected rows appear in none of the three.
            List<IBulkEntrustCache> cancellableList = new List<IBulkEntrustCache>();
            List<CancelEntrustEntity> showConfirm = new List<CancelEntrustEntity>();
            List<int> listno = new List<int>();
            // 撤单确认信息
            foreach (IBulkEntrustCache temp in cancelList)
            {
                // The stock row is fetched here for its name and again inside Status. If GetPK
                // returns null for a code and market pair, the StockName read throws before any
                // dialog appears.
                AMF.Cache.IStockCache stockEntity = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(temp.ReportCode, temp.MarketNo, false);
                // EntrustNum is the unfilled part and DealAvgPrice is balance over dealt quantity.
                // Example: EntrustAmount 1000, BusinAmount 300 and BusinBalance 3150 give
                // EntrustNum 700, DealNum 300 and DealAvgPrice 10.5. The zero tests stop a zero
                // amount from being used as a divisor.
                CancelEntrustEntity ce = new CancelEntrustEntity()
                {
                    EntrustBatchNo = temp.BatchSerialNo,
                    EntrustNo = temp.EntrustSerialNo,
                    StockName = stockEntity.StockName,
                    EntrustDirect = temp.EntrustDirection,
                    EntrustPrice = temp.EntrustPrice,
                    EntrustNum = temp.EntrustAmount - temp.BusinAmount,
                    DealNum = temp.BusinAmount,
                    DealProcess = (temp.EntrustAmount == 0) ?    0   :( temp.BusinAmount/temp.EntrustAmount),
                    EntrustStatus = temp.EntrustStatus,
                    PriceType = temp.EntrustPriceType,
                    DealAmount = temp.BusinBalance,
                    DealAvgPrice = (temp.BusinAmount == 0) ? 0  : (temp.BusinBalance/ temp.BusinAmount),
                    EntrustTime = temp.EntrustTime,
                    FundId = temp.FundId,
                    AssetId = temp.AssetId,
                    ComboId = temp.CombiId,
                    RevokeCause = temp.RevokeCause,
                    InsNo =temp.InsId,
                };
                ce.StockCode = temp.ReportCode;

                // Status decides per row using both the blocked-status list and the business
                // rule's SupportCancel flag.
                if (Status(temp) == false)
                {
                    ce.ConfirmResult = ConfirmType.ConfirmNo;
                    ce.TipStr = Properties.Resources.NotSupportCancelEntrust;
                }
                else
                {
                    cancellableList.Add(temp);
                    listno.Add(temp.EntrustSerialNo);
                    int key = temp.EntrustSerialNo;
                    // Snapshot for the result dialog: ten fields joined with '|' in this order:
                    // batch, code, name, direction, amount, price, asset, fund, combi and dealt.
                    // ResultDialogShow reads them back by position 0 to 9, so the order here and
                    // the indexes there must change together. Example: amount 1000 and dealt 300
                    // later show as 700.
                    string value = temp.BatchSerialNo + "|" + temp.ReportCode + "|" + stockEntity.StockName
                                  + "|" + temp.EntrustDirection + "|" + temp.EntrustAmount + "|" + temp.EntrustPrice+ "|" + temp.AssetId                        
                                  + "|" + temp.FundId+ "|" + temp.CombiId + "|" + temp.BusinAmount;
                    // entrustRecords is never cleared. Entries from earlier calls stay, and a repeated
                    // serial number is overwritten with the newest data, so the result dialog
                    // always reads the latest snapshot.
                    entrustRecords[key] = value;
                    showConfirm.Add(ce);
                }


            }
            // No order passed Status. A condition cancel gets NotExistConditionCancelEntrust;
            // otherwise isAllCancelOrder picks NotExistCancelEntrust or NotSupportCancelEntrust.
            // Nothing is sent and no event is raised.
            if (showConfirm.Count == 0)
            {
                if (isConditionCancel)
                {
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistConditionCancelEntrust);
                    return;
                }
                if (isAllCancelOrder)
                {
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                    return;
                }
                else
                {
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotSupportCancelEntrust);
                    return;
                }
            }
            else
            {
                    // Only the orders that passed Status are passed. ShowConfirm reads market,
                    // stock and direction from the first of them.
                    ShowConfirm(cancellableList,showConfirm, listno);
            }
        }

        /// <summary>
        /// 撤单业务处理
        /// </summary>
        /// <param name="listNo"></param>
        public void CancelEntrust(List<ISpotEntrustCache> cancelList, bool isConditionCancel = false)
        {
            // Spot twin of the bulk overload. It reads TotalDealAmount and TotalDealBalance where
            // bulk rows have BusinAmount and BusinBalance, and fills entrustRecords in the same
            // ten-field format.
            List<ISpotEntrustCache> cancellableList = new List<ISpotEntrustCache>();
            List<CancelEntrustEntity> showConfirm = new List<CancelEntrustEntity>();
            List<int> listno = new List<int>();
            // 撤单确认信息
            foreach (ISpotEntrustCache temp in cancelList)
            {
                AMF.Cache.IStockCache stockEntity = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(temp.ReportCode, temp.MarketNo, false);
                // Same arithmetic as the bulk version. Example: EntrustAmount 500 and
                // TotalDealAmount 0 give EntrustNum 500 and DealNum 0, and DealAvgPrice 0 comes
                // from the zero test, not from a division.
                CancelEntrustEntity ce = new CancelEntrustEntity()
                {
                    EntrustBatchNo = temp.BatchSerialNo,
                    EntrustNo = temp.EntrustSerialNo,
                    StockName = stockEntity.StockName,
                    EntrustDirect = temp.EntrustDirection,
                    EntrustPrice = temp.EntrustPrice,
                    EntrustNum = temp.EntrustAmount - temp.TotalDealAmount,
                    DealNum = temp.TotalDealAmount,
                    DealProcess = (temp.EntrustAmount == 0) ? 0 : (temp.TotalDealAmount / temp.EntrustAmount),
                    EntrustStatus = temp.EntrustStatus,
                    PriceType = temp.EntrustPriceType,
                    DealAmount = temp.TotalDealBalance,
                    DealAvgPrice = (temp.TotalDealAmount == 0) ? 0 : (temp.TotalDealBalance / temp.TotalDealAmount),
                    EntrustTime = temp.EntrustTime,
                    FundId = temp.FundId,
                    AssetId = temp.AssetId,
                    ComboId = temp.CombiId,
                    RevokeCause = temp.RevokeCause,
                    InsNo = temp.InsId
                };
                ce.StockCode = temp.ReportCode;

                if (Status(temp) == false)
                {
                    ce.ConfirmResult = ConfirmType.ConfirmNo;
                    ce.TipStr = Properties.Resources.NotSupportCancelEntrust;
                }
                else
                {
                    cancellableList.Add(temp);
                    listno.Add(temp.EntrustSerialNo);
                    int key = temp.EntrustSerialNo;
                    // Field ten is TotalDealAmount, so ResultDialogShow again shows amount minus
                    // dealt as the quantity.
                    string value = temp.BatchSerialNo + "|" + temp.ReportCode + "|" + stockEntity.StockName
                                  + "|" + temp.EntrustDirection + "|" + temp.EntrustAmount + "|" + temp.EntrustPrice + "|" + temp.AssetId
                                  + "|" + temp.FundId + "|" + temp.CombiId + "|" + temp.TotalDealAmount;
                    entrustRecords[key] = value;
                    showConfirm.Add(ce);
                }


            }
            if (showConfirm.Count == 0)
            {
                if (isConditionCancel)
                {
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistConditionCancelEntrust);
                    return;
                }
                if (isAllCancelOrder)
                {
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                    return;
                }
                else
                {
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotSupportCancelEntrust);
                    return;
                }
            }
            else
            {
                ShowConfirm(cancellableList, showConfirm, listno);
            }
        }
        /// <summary>
        /// 撤单业务处理
        /// </summary>
        /// <param name="listNo"></param>
        public void CancelEntrust(List<IRzrqEntrustCache> cancelList, bool isConditionCancel = false)
        {
            // Rzrq twin. The Status overload it calls consults RzrqComm.GetBusiness instead of
            // BusinessComm.GetTradeBusiness, and the accepted rows go to the Rzrq ShowConfirm.
            List<IRzrqEntrustCache> cancellableList = new List<IRzrqEntrustCache>();
            List<CancelEntrustEntity> showConfirm = new List<CancelEntrustEntity>();
            List<int> listno = new List<int>();
            // 撤单确认信息
            foreach (IRzrqEntrustCache temp in cancelList)
            {
                AMF.Cache.IStockCache stockEntity = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(temp.ReportCode, temp.MarketNo, false);
                CancelEntrustEntity ce = new CancelEntrustEntity()
                {
                    EntrustBatchNo = temp.BatchSerialNo,
                    EntrustNo = temp.EntrustSerialNo,
                    StockName = stockEntity.StockName,
                    EntrustDirect = temp.EntrustDirection,
                    EntrustPrice = temp.EntrustPrice,
                    EntrustNum = temp.EntrustAmount - temp.TotalDealAmount,
                    DealNum = temp.TotalDealAmount,
                    DealProcess = (temp.EntrustAmount == 0) ? 0 : (temp.TotalDealAmount / temp.EntrustAmount),
                    EntrustStatus = temp.EntrustStatus,
                    PriceType = temp.EntrustPriceType,
                    DealAmount = temp.TotalDealBalance,
                    DealAvgPrice = (temp.TotalDealAmount == 0) ? 0 : (temp.TotalDealBalance / temp.TotalDealAmount),
                    EntrustTime = temp.EntrustTime,
                    FundId = temp.FundId,
                    AssetId = temp.AssetId,
                    ComboId = temp.CombiId,
                    RevokeCause = temp.RevokeCause,
                    InsNo = temp.InsId
                };
                ce.StockCode = temp.ReportCode;

                if (Status(temp) == false)
                {
                    ce.ConfirmResult = ConfirmType.ConfirmNo;
                    ce.TipStr = Properties.Resources.NotSupportCancelEntrust;
                }
                else
                {
                    cancellableList.Add(temp);
                    listno.Add(temp.EntrustSerialNo);
                    int key = temp.EntrustSerialNo;
                    // Same positional record. The margin path fills the result dialog from the
                    // same entrustRecords.
                    string value = temp.BatchSerialNo + "|" + temp.ReportCode + "|" + stockEntity.StockName
                                  + "|" + temp.EntrustDirection + "|" + temp.EntrustAmount + "|" + temp.EntrustPrice + "|" + temp.AssetId
                                  + "|" + temp.FundId + "|" + temp.CombiId + "|" + temp.TotalDealAmount;
                    entrustRecords[key] = value;
                    showConfirm.Add(ce);
                }

            }
            if (showConfirm.Count == 0)
            {
                if (isConditionCancel)
                {
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistConditionCancelEntrust);
                    return;
                }
                if (isAllCancelOrder)
                {
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotExistCancelEntrust);
                    return;
                }
                else
                {
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotSupportCancelEntrust);
                    return;
                }
            }
            else
            {
                ShowConfirm(cancellableList, showConfirm, listno);
            }

        }

        /// <summary>
        /// 显示撤单业务确认界面
        /// </summary>
        /// <param name="cancelList"></param>
        /// <param name="showConfirm"></param>
        private void ShowConfirm(List<IBulkEntrustCache> cancelList, List<CancelEntrustEntity> showConfirm
            , List<int> listno)
        {
            // isHk comes from the first row alone: market number 35 or 36 sets it. When the basket
            // route is chosen, the whole batch then goes to HkBasketHandAdvCancelOrder, so a batch
            // that mixes markets follows its first row.
            bool isHk = false;
            if(cancelList.Count>0)
            {   
                var ca = cancelList[0];
                if(ca.MarketNo==35||ca.MarketNo==36)
                    isHk=true;
            }
            // 所有确认类型均为确认
            if (showConfirm.Count == 1)
            {
                // Single-row path. A non-empty ConfirmStr gets the NotSupportCancelEntrust tip and
                // nothing is sent.
                CancelEntrustEntity ent = showConfirm[0];
                if (String.IsNullOrEmpty(ent.ConfirmStr))
                {
                    string entrustNum = "";
                    string priceUnit = "";
                    // InitSpotParam runs before the rule lookups on every single-row confirm. The
                    // unit strings found below are used only in the message text.
                    CommFunc.InitSpotParam();
                    // The first row's market, stock type string, direction and block type key the
                    // two unit lookups. A missing rule leaves its unit empty, so a price of 10.5
                    // then shows with no unit after it.
                    string entrustType = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(cancelList[0].ReportCode, cancelList[0].MarketNo, false).StockType.ToString();
                    SpotStockTypeEntity stockTypeV = CommFunc.GetSpotTradeStockTypeRule(cancelList[0].MarketNo.ToString(), entrustType);
                    string blockType = CommFunc.getBlockType(cancelList[0].ReportCode, cancelList[0].MarketNo);
                    SpotEntrustEntity entrustDirectV = CommFunc.GetEntrustInfo(cancelList[0].MarketNo.ToString(), entrustType
                       , cancelList[0].EntrustDirection.ToString(), blockType);//一定找到
                    if (stockTypeV != null)
                    {
                        priceUnit = stockTypeV.PriceUnit;
                    }
                    if (entrustDirectV != null)
                    {
                        entrustNum = entrustDirectV.NumUnit;
                    }
                    if (_isShowConfirm)
                    {
                        //弹框非交易界面时使用
                        string caption = "确定";
                        // The price is shown with its unit and the quantity with {0:f0}, so an
                        // EntrustNum of 700 prints as 700 followed by the quantity unit. The
                        // direction name is looked up in EntrustDirectionDefine by the direction
                        // code.
                        string text = "委托编号：" + ent.EntrustNo + Environment.NewLine
                                     + "证券代码：" + ent.StockCode + Environment.NewLine
                                     + "证券名称：" + ent.StockName + Environment.NewLine
                                     + "委托方向：" + GContext.Get<AMF.Cache.IClientCacheReader>().EntrustDirectionDefine.GetPK(ent.EntrustDirect, false).EntrustDirectionName + Environment.NewLine
                                     + "委托价格：" + ent.EntrustPrice + priceUnit + Environment.NewLine   //  priceUnit
                                     + "委托数量：" + String.Format("{0:f0}", ent.EntrustNum) + entrustNum;        //  numberUnit
                        // Only Yes sends the cancel; No returns without raising any event.
                        if (OMsgBoxUtility.ShowConfirmYesNo(localForm, caption, FocusedMessageBoxButton.YesNo, true, text))
                        {
                            CancelEntrustInfo(listno, isHk);
                        }
                    }
                    else
                    {
                        // With confirmation off, the single row is cancelled at once.
                        CancelEntrustInfo(listno, isHk);
                    }
                }
                else
                {
                    // 类型为 ConfirmNo 的提示信息
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotSupportCancelEntrust);
                    return;
                }
            }
                // 撤单项多与1个的信息
            else if (_isShowConfirm)
            {
                // Multi-row path. The grid shows every approved row. The bulk overload hooks
                // blockDialog_CustomColumnDisplayText, which also rewrites the PriceType column;
                // the spot and Rzrq overloads hook confirmDialog_CustomColumnDisplayText, which
                // rewrites only EntrustStatus.
                ConfirmDialog<CancelEntrustEntity> confirmDialog =
                    new ConfirmDialog<CancelEntrustEntity>(showConfirm, "委托撤单");
                confirmDialog.Active = "true";//原为private反射处理  
                confirmDialog.Noun = "名词";
                confirmDialog.Unit = "数量";
                confirmDialog.DialogRowCellStyle += new EventHandler<DialogRowCellStyleArgs>(confirmDialog_RowCellStyle);
                confirmDialog.DialogCustomColumnDisplayText += new EventHandler<DialogCustomColumnDisplayTextArgs>(blockDialog_CustomColumnDisplayText);
                // OK cancels every serial in listno; any other result sends nothing.
                if (confirmDialog.ShowDialog(localForm) == DialogResult.OK)
                {
                    CancelEntrustInfo(listno, isHk);
                }
                // NeedConfrim is read before Dispose. If the user turned confirmation off,
                // handlers get ("BeforCancelOrder", false) whether or not OK was pressed. This
                // class does not change _isShowConfirm in response.
                bool needConfirm = confirmDialog.NeedConfrim;
                confirmDialog.Dispose();
                if (!needConfirm && _noMoreTipChanged != null)
                {
                    _noMoreTipChanged("BeforCancelOrder", needConfirm);
                }
            }
            else
            {
                // More than one row with confirmation off: all of them are cancelled without a
                // prompt.
                CancelEntrustInfo(listno, isHk);
            }

        }

        /// <summary>
        /// 显示撤单业务确认界面
        /// </summary>
        /// <param name="cancelList"></param>
        /// <param name="showConfirm"></param>
        private void ShowConfirm(List<ISpotEntrustCache> cancelList, List<CancelEntrustEntity> showConfirm
            ,List<int> listno)
        {
            // Same isHk rule as the bulk overload, applied to the first spot row.
            bool isHk = false;
            if (cancelList.Count > 0)
            {
                var ca = cancelList[0];
                if (ca.MarketNo == 35 || ca.MarketNo == 36)
                    isHk = true;
            }
            // 所有确认类型均为确认
            if (showConfirm.Count == 1)
            {
                CancelEntrustEntity ent = showConfirm[0];
                if (String.IsNullOrEmpty(ent.ConfirmStr))
                {
                    string entrustNum = "";
                    string priceUnit = "";
                    CommFunc.InitSpotParam();
                    string entrustType = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(cancelList[0].ReportCode, cancelList[0].MarketNo, false).StockType.ToString();
                    SpotStockTypeEntity stockTypeV = CommFunc.GetSpotTradeStockTypeRule(cancelList[0].MarketNo.ToString(), entrustType);
                    string blockType = CommFunc.getBlockType(cancelList[0].ReportCode, cancelList[0].MarketNo);
                    SpotEntrustEntity entrustDirectV = CommFunc.GetEntrustInfo(cancelList[0].MarketNo.ToString(), entrustType
                       , cancelList[0].EntrustDirection.ToString(), blockType);//一定找到
                    if (stockTypeV != null)
                    {
                        priceUnit = stockTypeV.PriceUnit;
                    }
                    if (entrustDirectV != null)
                    {
                        entrustNum = entrustDirectV.NumUnit;
                    }
                    if (_isShowConfirm)
                    {
                        //弹框非交易界面时使用
                        string caption = "确定";
                        string text = "委托编号：" + ent.EntrustNo + Environment.NewLine
                                     + "证券代码：" + ent.StockCode + Environment.NewLine
                                     + "证券名称：" + ent.StockName + Environment.NewLine
                                     + "委托方向：" + GContext.Get<AMF.Cache.IClientCacheReader>().EntrustDirectionDefine.GetPK(ent.EntrustDirect, false).EntrustDirectionName + Environment.NewLine
                                     + "委托价格：" + ent.EntrustPrice + priceUnit + Environment.NewLine   //  priceUnit
                                     + "委托数量：" + String.Format("{0:f0}", ent.EntrustNum) + entrustNum;        //  numberUnit
                        if (OMsgBoxUtility.ShowConfirmYesNo(localForm, caption, FocusedMessageBoxButton.YesNo, true, text))
                        {
                            CancelEntrustInfo(listno, isHk);
                        }
                    }
                    else
                    {
                        CancelEntrustInfo(listno, isHk);
                    }
                }
                else
                {
                    // 类型为 ConfirmNo 的提示信息
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotSupportCancelEntrust);
                    return;
                }
            }
                // 撤单项多与1个的信息
            else if (_isShowConfirm)
            {
                ConfirmDialog<CancelEntrustEntity> confirmDialog =
                    new ConfirmDialog<CancelEntrustEntity>(showConfirm, "委托撤单");
                confirmDialog.Active = "true";//原为private反射处理  
                confirmDialog.Noun = "名词";
                confirmDialog.Unit = "数量";
                confirmDialog.DialogRowCellStyle += new EventHandler<DialogRowCellStyleArgs>(confirmDialog_RowCellStyle);
                // Status text only; PriceType cells keep the grid's default text in this dialog.
                confirmDialog.DialogCustomColumnDisplayText += new EventHandler<DialogCustomColumnDisplayTextArgs>(confirmDialog_CustomColumnDisplayText);
                if (confirmDialog.ShowDialog(localForm) == DialogResult.OK)
                {
                    CancelEntrustInfo(listno, isHk);
                }
                bool needConfirm = confirmDialog.NeedConfrim;
                confirmDialog.Dispose();
                if (!needConfirm && _noMoreTipChanged != null)
                {
                    _noMoreTipChanged("BeforCancelOrder", needConfirm);
                }
            }
            else
            {
                CancelEntrustInfo(listno, isHk);
            }

        }
        /// <summary>
        /// 显示撤单业务确认界面
        /// </summary>
        /// <param name="cancelList"></param>
        /// <param name="showConfirm"></param>
        private void ShowConfirm(List<IRzrqEntrustCache> cancelList, List<CancelEntrustEntity> showConfirm
            , List<int> listno)
        {
            // 所有确认类型均为确认
            if (showConfirm.Count == 1)
            {
                // The Rzrq confirm has no isHk step, because its only sender,
                // BasketCancelRzrqOrder, takes no market flag.
                CancelEntrustEntity ent = showConfirm[0];
                if (String.IsNullOrEmpty(ent.ConfirmStr))
                {
                    string priceUnitStr = "";
                    string entrustNumStr = "";
                    // Both InitSpotParam calls run before the lookups. The units come from
                    // RzrqCommFunc, but blockType still comes from CommFunc.
                    CommFunc.InitSpotParam();
                    RzrqCommFunc.InitSpotParam();
                    string entrustType = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(cancelList[0].ReportCode, cancelList[0].MarketNo, false).StockType.ToString();
                    RzrqStockTypeEntity stockTypeV = RzrqCommFunc.GetSpotTradeStockTypeRule(cancelList[0].MarketNo.ToString(), entrustType);
                    string blockType = CommFunc.getBlockType(cancelList[0].ReportCode, cancelList[0].MarketNo);
                    O.BizControl.Rzrq.RzrqEntrustEntity entrustDirectV = RzrqCommFunc.GetEntrustInfo(cancelList[0].MarketNo.ToString(), entrustType
                       , cancelList[0].EntrustDirection.ToString(), blockType);//一定找到
                    if (stockTypeV != null)
                    {
                        priceUnitStr = stockTypeV.PriceUnit;
                    }
                    if (entrustDirectV != null)
                    {
                        entrustNumStr = entrustDirectV.NumUnit;
                    }
                    if (_isShowConfirm)
                    {
                        // 弹框非交易界面时使用
                        string caption = "确定";
                        string text = "委托编号：" + ent.EntrustNo + Environment.NewLine
                                     + "证券代码：" + ent.StockCode + Environment.NewLine
                                     + "证券名称：" + ent.StockName + Environment.NewLine
                                     + "委托方向：" + GContext.Get<AMF.Cache.IClientCacheReader>().EntrustDirectionDefine.GetPK(ent.EntrustDirect, false).EntrustDirectionName + Environment.NewLine
                                     + "委托价格：" + ent.EntrustPrice + priceUnitStr + Environment.NewLine   //  priceUnit
                                     + "委托数量：" + String.Format("{0:f0}", ent.EntrustNum) + entrustNumStr;        //  numberUnit
                        if (OMsgBoxUtility.ShowConfirmYesNo(localForm, caption, FocusedMessageBoxButton.YesNo, true, text))
                        {
                            // Confirmed Rzrq rows go to CancelRzrqEntrustInfo, which ignores the
                            // basket, Shsz and advice flags.
                            CancelRzrqEntrustInfo(listno);
                        }
                    }
                    else
                    {
                        CancelRzrqEntrustInfo(listno);
                    }
                    
                }
                else
                {
                    // 类型为 ConfirmNo 的提示信息
                    OMsgBoxUtility.ShowTips(localForm, Properties.Resources.NotSupportCancelEntrust);
                    return;
                }
            }
                // 撤单项多与1个的信息
            else if (_isShowConfirm)
            {
                ConfirmDialog<CancelEntrustEntity> confirmDialog =
                    new ConfirmDialog<CancelEntrustEntity>(showConfirm, "委托撤单");
                confirmDialog.Active = "true";      //原为private反射处理  
                confirmDialog.Noun = "名词";
                confirmDialog.Unit = "数量";
                confirmDialog.DialogRowCellStyle += new EventHandler<DialogRowCellStyleArgs>(confirmDialog_RowCellStyle);
                confirmDialog.DialogCustomColumnDisplayText += new EventHandler<DialogCustomColumnDisplayTextArgs>(confirmDialog_CustomColumnDisplayText);
                if (confirmDialog.ShowDialog(localForm) == DialogResult.OK)
                {
                    CancelRzrqEntrustInfo(listno);
                }
                // Read before Dispose, as in the other overloads; raised with ("BeforCancelOrder",
                // false) only when the user turned confirmation off.
                bool needConfirm = confirmDialog.NeedConfrim;
                confirmDialog.Dispose();
                if (!needConfirm && _noMoreTipChanged != null)
                {
                    _noMoreTipChanged("BeforCancelOrder", needConfirm);
                }
            }
            else
            {
                CancelRzrqEntrustInfo(listno);
            }

        }

        /// <summary>
        /// 行数据被染色后,将特定单元格单独重新染色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void confirmDialog_RowCellStyle(object sender, DialogRowCellStyleArgs e)
        {
            // Restyles only the EntrustStatus column. The font is set on every such cell. The
            // colour changes only for the listed states, in three groups, and any other state
            // keeps the row's colour.
            if (e == null)
                return;

            if (e.EventArgs.Column.FieldName != "EntrustStatus")
                return;

            CancelEntrustEntity ent = e.RowData as CancelEntrustEntity;
            if (ent == null)
                return;

            e.EventArgs.Appearance.Font = OSkinManager.FontPools.MicrosoftYaHei10;
            switch (ent.EntrustStatus)
            {
                case (char)EntrustState.fcFBTJ:
                case (char)EntrustState.fcDFSPF:
                case (char)EntrustState.fcDWYS:
                case (char)EntrustState.fcFBTG:
                case (char)EntrustState.fcDFTG:            //委托-正报成功
                    e.EventArgs.Appearance.ForeColor = OSkinManager.ColorAdapter.交易状态文字_正在进行中;
                    break;
                case (char)EntrustState.fcFBCG:
                case (char)EntrustState.fcQBCJ:
                    e.EventArgs.Appearance.ForeColor = OSkinManager.ColorAdapter.交易状态文字_完成;
                    break;
                case (char)EntrustState.fcFBSB:
                case (char)EntrustState.fcFBJX:
                    e.EventArgs.Appearance.ForeColor = OSkinManager.ColorAdapter.交易状态文字_停用拒绝;
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// 如果是租中 申报填申报状态 待确认 显示待一级申报
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void confirmDialog_CustomColumnDisplayText(object sender, DialogCustomColumnDisplayTextArgs e)
        {
            // Replaces the status code with a label for nine known states; any other code keeps
            // the grid's default text.
            if (e == null)
                return;

            if (e.EventArgs.Column.FieldName != "EntrustStatus")
                return;

            CancelEntrustEntity ent = e.RowData as CancelEntrustEntity;
            if (ent == null)
                return;

            switch (ent.EntrustStatus)
            {
                case ((char)EntrustState.fcFBTJ):
                    e.EventArgs.DisplayText = "待发送";
                    break;
                case ((char)EntrustState.fcFBTG):
                    e.EventArgs.DisplayText = "待申报";
                    break;
                case ((char)EntrustState.fcDFSPF):
                    e.EventArgs.DisplayText = "已申报";
                    break;
                case ((char)EntrustState.fcDFTG):
                    e.EventArgs.DisplayText = "申报通过";
                    break;
                case ((char)EntrustState.fcDWYS):
                    e.EventArgs.DisplayText = "待审批";
                    break;
                case ((char)EntrustState.fcFBCG):
                    e.EventArgs.DisplayText = "申报成功";
                    break;
                case ((char)EntrustState.fcFBSB):
                    e.EventArgs.DisplayText = "申报失败";
                    break;
                case ((char)EntrustState.fcFBJX):
                    e.EventArgs.DisplayText = "已经挂起";
                    break;
                case ((char)EntrustState.fcQBCJ):
                    e.EventArgs.DisplayText = "已成";
                    break;
            }
        }

        /// <summary>
        /// 批量撤单
        /// </summary>
        /// <param name="e"></param>
        void blockDialog_CustomColumnDisplayText(object sender, DialogCustomColumnDisplayTextArgs e)
        {
            // Used by the bulk multi-row dialog only. The EntrustStatus branch gives the same nine
            // labels as confirmDialog_CustomColumnDisplayText, and the PriceType branch adds
            // price-type labels.
            if (e == null)
                return;
            if (e.EventArgs.Column.FieldName == "EntrustStatus")
            {
                CancelEntrustEntity ent = e.RowData as CancelEntrustEntity;
                if (ent == null)
                    return;
                switch (ent.EntrustStatus)
                {

                    case ((char)EntrustState.fcFBTG):
                        e.EventArgs.DisplayText = "待申报";
                        break;
                    case ((char)EntrustState.fcDFSPF):
                        e.EventArgs.DisplayText = "已申报";
                        break;
                    case ((char)EntrustState.fcDFTG):   //正报成功
                        e.EventArgs.DisplayText = "申报通过";
                        break;
                    case ((char)EntrustState.fcDWYS):
                        e.EventArgs.DisplayText = "待审批";
                        break;
                    case ((char)EntrustState.fcFBCG):
                        e.EventArgs.DisplayText = "申报成功";
                        break;
                    case ((char)EntrustState.fcFBSB):
                        e.EventArgs.DisplayText = "申报失败";
                        break;
                    case ((char)EntrustState.fcFBJX):
                        e.EventArgs.DisplayText = "已经挂起";
                        break;
                    case ((char)EntrustState.fcQBCJ):
                        e.EventArgs.DisplayText = "已成";
                        break;
                    case ((char)EntrustState.fcFBTJ):
                        e.EventArgs.DisplayText = "待发送";
                        break;
                }
            }
            else if (e.EventArgs.Column.FieldName == "PriceType")
            {
                CancelEntrustEntity ent = e.RowData as CancelEntrustEntity;
                if (ent == null)
                    return;
                // The market is looked up from BulkEntrust by the row's EntrustNo before the
                // switch, so the lookup runs for every PriceType cell, even types whose label
                // ignores it. Only ptLiveMarket uses it: market 1 gets one label and any other
                // market gets another.
                int market = GContext.Get<IClientCacheReader>().BulkEntrust.GetPK(ent.EntrustNo, false).MarketNo;
                switch (ent.PriceType)
                {
                    case (char)PriceType.ptFiveDirect:
                        e.EventArgs.DisplayText = "限价";
                        break;
                    case (char)PriceType.ptLiveMarket:
                        if (market == 1)
                        {
                            e.EventArgs.DisplayText = "对方最优价格";
                        }
                        else
                        {
                            e.EventArgs.DisplayText = "市价";
                        }
                        break;
                    case (char)PriceType.ptLiveMarket1:
                        e.EventArgs.DisplayText = "本方最优价格";
                        break;
                    case (char)PriceType.ptMarket5:
                        e.EventArgs.DisplayText = "最优五档即时成交剩余撤销";
                        break;
                    case (char)PriceType.ptSameSidePrice:
                        e.EventArgs.DisplayText = "最优五档即时成交剩余转限价";
                        break;
                    case (char)PriceType.ptLiveMarket2:
                        e.EventArgs.DisplayText = "即市价撤单";
                        break;
                }
            }
        }

        /// <summary>
        /// 撤单业务处理
        /// </summary>
        /// <param name="listno">1</param>
        private void CancelEntrustInfo(List<int> listno,bool isHk)
        {
            // Routing depends on flags the entry methods set earlier. With _isShsz set, or with
            // neither flag set (a fresh instance, or the entry methods' defaults), orders go to
            // the Shanghai/Shenzhen cancel, either the advice variant or the plain one. Only
            // _isBasket alone sends them by the basket path.
            if (listno.Count != 0)
            {
                if (_isShsz || !_isBasket)
                {
                    if (_isAdvice)
                    {
                        CancelShszAdvOrder(listno);
                    }
                    else
                    {
                        CancelShszOrder(listno);
                    }
                }
                else
                {
                    // 判断是否是篮子标识
                    if (_isBasket)
                    {
                        // The before-cancel event fires synchronously here, after confirmation and
                        // before the worker is started, for both the advice and plain basket
                        // variants.
                        if(_cancelEntrustBefore !=null)
                        {
                            _cancelEntrustBefore(this);
                        }
                        if (_isAdvice)
                        {
                            BasketAdviceCancelOrder(listno);
                        }
                        else
                        {
                            // The isHk value from ShowConfirm is used only here, to choose between
                            // HkBasketHandAdvCancelOrder and BasketHandAdvCancelOrder.
                            BasketCancelOrder(listno, isHk);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 撤单业务处理
        /// </summary>
        /// <param name="listno">1</param>
        private void CancelRzrqEntrustInfo(List<int> listno)
        {
            // Rzrq cancels have one route: any non-empty list goes to BasketCancelRzrqOrder.
            if (listno.Count != 0)
            {
                BasketCancelRzrqOrder(listno);
            }
        }

        /// <summary>
        /// 沪深撤单确认
        /// </summary>
        /// <param name="model">数据集合</param>
        public void CancelShszOrder(List<int> entrustserialno)
        {
            // Creates the AsyncManager if the constructor that takes Advice was used. If IsRunning
            // reports an earlier HandShszCancelOrder, StopInvoke is called on it before
            // BeginInvoke starts the new run with the serial list.
            if (_asynManager == null)
            {
                _asynManager = new AsyncManager(p => this.Exception(p)); 
            }
            if (_asynManager.IsRunning<List<int>>(HandShszCancelOrder))
                _asynManager.StopInvoke<List<int>>(HandShszCancelOrder);
            
            _asynManager.BeginInvoke<List<int>>(HandShszCancelOrder, entrustserialno);
        }

        /// <summary>
        /// 操作查询数据
        /// </summary>
        public void HandShszCancelOrder(AsyncContext context, List<int> entrustserialno)
        {
            // Runs as the AsyncManager worker. It builds one request that holds every serial
            // number, calls the Shsz cancel service, turns the reply into RetCancel rows, and
            // reaches the screen only through CallView.
            try
            {
                List<RetCancel> retRetCancels = new List<RetCancel>();
                RetCancel retCancel = new RetCancel();
                // A null serial list sends nothing and leaves retRetCancels empty, so neither a
                // dialog nor CancelEntrustOrder follows.
                if (entrustserialno != null)
                {
                    LSINPUT_沪深公共_按委托序号撤单 lsinputStr = new LSINPUT_沪深公共_按委托序号撤单();
                    qypub_osecupubserialno qypub_osecupubserialno;
                    foreach (var serialno in entrustserialno)
                    {
                        qypub_osecupubserialno = new qypub_osecupubserialno();
                        qypub_osecupubserialno.EntrustSerialNo = serialno;
                        lsinputStr.QypubOsecupubserialno.Add(qypub_osecupubserialno);
                    }
                    LSOUTPUT_沪深公共_按委托序号撤单 lsreturn = GContext.Get<LSControllerEQ>().LS_沪深公共_按委托序号撤单.Call(lsinputStr);
                    if (lsreturn != null)
                    {
                        LSOUTPUT_沪深公共_按委托序号撤单 lsoutput = lsreturn;
                        // A non-zero top-level ErrorNo marks the whole call as failed, and every
                        // returned row gets the same ErrorInfo under the fixed prefix. If the
                        // reply lists no rows, nothing is collected and nothing is shown.
                        if (lsoutput.ErrorNo != 0)
                        {
                            //for循环插入
                            for (int i = 0; i < lsoutput.QypubOsecupubcanentreturn.Count; i++)
                            {
                                retCancel = new RetCancel();
                                retCancel.ErrorMsg = "底层返回消息：" + lsoutput.ErrorInfo;
                                retCancel.ErrorNo = lsoutput.ErrorNo;
                                retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;
                                retRetCancels.Add(retCancel);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < lsoutput.QypubOsecupubcanentreturn.Count; i++)
                            {
                                // Per-row outcome: only an ErrorNo above zero counts as a failure;
                                // zero or a negative code gets the success text.
                                if (lsoutput.QypubOsecupubcanentreturn[i].ErrorNo > 0)
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "委托撤单未成功，原因如下：" + lsoutput.QypubOsecupubcanentreturn[i].ErrorInfo;
                                    retCancel.ErrorNo = lsoutput.QypubOsecupubcanentreturn[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;
                                    retRetCancels.Add(retCancel);
                                }
                                else
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "委托已成功发出市场";
                                    retCancel.ErrorNo = lsoutput.QypubOsecupubcanentreturn[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;

                                    retRetCancels.Add(retCancel);
                                }
                            }
                        }
                    }
                }
                
                //依据错误提示信息结果标志量来统计、提示是否显示列表
                if (retRetCancels.Count > 0)
                {
                    // The prefix test on the first row separates a whole-call failure from per-row
                    // results. For a whole-call failure only that row's message is shown through
                    // Exception, and CancelEntrustOrder is raised afterwards.
                    if (retRetCancels[0].ErrorMsg.Contains("底层返回消息："))
                    {
                        _asynManager.CallView<Exception>(this.Exception, new OException("底层返回消息：", retRetCancels[0].ErrorMsg,true));
                        _asynManager.CallView(CancelEntrustAfter);
                    }
                    else
                    {
                        // With tips turned off and every per-order code at zero, no result is
                        // shown, and the after-cancel event is raised without it.
                        if (isShowTip == false && retRetCancels.Exists(p => p.ErrorNo != 0) == false) //逻辑错误都为0时不弹提示框
                        { _asynManager.CallView(CancelEntrustAfter); }
                        else
                            _asynManager.CallView<List<RetCancel>>(ResultDialogShow, retRetCancels);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a missing entrustRecords key raised later on the UI thread by
                // ResultDialogShow, does not land here. Only failures in building, calling or
                // parsing the request do.
                _asynManager.CallView<Exception>(this.Exception, new OException("业务异常:", ex, true));
                _asynManager.CallView(CancelEntrustAfter);

            }
        }

        /// <summary>
        /// 投资建议撤单确认
        /// </summary>
        /// <param name="model">数据集合</param>
        public void CancelShszAdvOrder(List<int> entrustserialno)
        {
            if (_asynManager == null)
            {
                _asynManager = new AsyncManager(p => this.Exception(p)); 
            }
            if (_asynManager.IsRunning<List<int>>(HandShszAdvCancelOrder))
                _asynManager.StopInvoke<List<int>>(HandShszAdvCancelOrder);
            _asynManager.BeginInvoke<List<int>>(HandShszAdvCancelOrder, entrustserialno);
        }

        /// <summary>
        /// 操作查询数据
        /// </summary>
        public void HandShszAdvCancelOrder(AsyncContext context, List<int> entrustserialno)
        {
            // Same flow as HandShszCancelOrder, against the advice cancel service.
            try
            {
                List<RetCancel> retRetCancels = new List<RetCancel>();
                RetCancel retCancel = new RetCancel();
                if (entrustserialno != null)
                {
                    LSINPUT_沪深公共_投资建议按委托序号撤单 lsinputStr = new LSINPUT_沪深公共_投资建议按委托序号撤单();
                    qypub_osecupubserialno qypub_osecupubserialno;
                    foreach (var serialno in entrustserialno)
                    {
                        qypub_osecupubserialno = new qypub_osecupubserialno();
                        qypub_osecupubserialno.EntrustSerialNo = serialno;
                        lsinputStr.QypubOsecupubserialno.Add(qypub_osecupubserialno);
                    }
                    LSOUTPUT_沪深公共_投资建议按委托序号撤单 lsreturn = GContext.Get<LSControllerEQ>().LS_沪深公共_投资建议按委托序号撤单.Call(lsinputStr);
                    if (lsreturn != null)
                    {
                        LSOUTPUT_沪深公共_投资建议按委托序号撤单 lsoutput = lsreturn;
                        if (lsoutput.ErrorNo != 0)
                        {
                            //for循环插入
                            for (int i = 0; i < lsoutput.QypubOsecupubcanentreturn.Count; i++)
                            {
                                retCancel = new RetCancel();
                                retCancel.ErrorMsg = "底层返回消息：" + lsoutput.ErrorInfo;
                                retCancel.ErrorNo = lsoutput.ErrorNo;
                                retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;
                                retRetCancels.Add(retCancel);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < lsoutput.QypubOsecupubcanentreturn.Count; i++)
                            {
                                if (lsoutput.QypubOsecupubcanentreturn[i].ErrorNo > 0)
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "委托撤单未成功，原因如下：" + lsoutput.QypubOsecupubcanentreturn[i].ErrorInfo;
                                    retCancel.ErrorNo = lsoutput.QypubOsecupubcanentreturn[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;
                                    retRetCancels.Add(retCancel);
                                }
                                else
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "委托已成功发出市场";
                                    retCancel.ErrorNo = lsoutput.QypubOsecupubcanentreturn[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;

                                    retRetCancels.Add(retCancel);
                                }
                            }
                        }
                    }
                }

                //依据错误提示信息结果标志量来统计、提示是否显示列表
                if (retRetCancels.Count > 0)
                {
                    if (retRetCancels[0].ErrorMsg.Contains("底层返回消息："))
                    {
                        _asynManager.CallView<Exception>(this.Exception, new OException("底层返回消息：", retRetCancels[0].ErrorMsg, true));
                        _asynManager.CallView(CancelEntrustAfter);
                    }
                    else
                    {
                        if (isShowTip == false && retRetCancels.Exists(p => p.ErrorNo != 0) == false) //逻辑错误都为0时不弹提示框
                        { _asynManager.CallView(CancelEntrustAfter); }
                        else
                            _asynManager.CallView<List<RetCancel>>(ResultDialogShow, retRetCancels);
                        // Runs on the worker after the view call is queued. It refreshes
                        // AdviseStock from the server only on this per-row branch, not after a
                        // whole-call failure or an exception.
                        GContext.Get<IClientCacheReader>().AdviseStock.RefreshFromServer();
                    }
                }
            }
            catch (Exception ex)
            {
                _asynManager.CallView<Exception>(this.Exception, new OException("业务异常:", ex, true));
                _asynManager.CallView(CancelEntrustAfter);

            }
        }

        /// <summary>
        /// 判断是否支持撤单
        /// </summary>
        /// <param name="entity"></param>
        public bool Status(ISpotEntrustCache entity)
        {
            // True only when the status is outside cancelStatus and the business rule found for
            // market, stock type, direction and block type has SupportCancel set; no rule means
            // false. Example: a status outside the list with SupportCancel true gives true, while
            // status '0' gives false whatever the rule says.
            bool status = false;
            // Refilled here so Status gives the same answer when called on its own, outside an
            // entry method.
            CancelEntrustStatus();
            bool notBlocked = !cancelStatus.Contains(entity.EntrustStatus);
            // This is the stock type. It is used with market, direction
            // and block type as the key for the business lookup. A stock missing from the cache
            // throws here.
            int stockType = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(entity.ReportCode, entity.MarketNo, false).StockType;
            string blockType = CommFunc.getBlockType(entity.ReportCode, entity.MarketNo);
            SpotEntrustEntity entrustBusiness = BusinessComm.GetTradeBusiness(entity.MarketNo, stockType, entity.EntrustDirection, blockType);
            if (entrustBusiness != null)
            {
                status = entrustBusiness.SupportCancel;
            }

            if (notBlocked == true)
            {
                return status;
            }
            return false;
        }

        /// <summary>
        /// 判断是否支持撤单
        /// </summary>
        /// <param name="entity"></param>
        public bool Status(IRzrqEntrustCache entity)
        {
            // Rzrq version: the business rule comes from RzrqComm.GetBusiness, while the status
            // test and the result rule are the same as for spot rows.
            bool status = false;
            CancelEntrustStatus();
            bool notBlocked = !cancelStatus.Contains(entity.EntrustStatus);
            int stockType = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(entity.ReportCode, entity.MarketNo, false).StockType;
            string blockType = CommFunc.getBlockType(entity.ReportCode, entity.MarketNo);
            O.BizControl.Rzrq.RzrqEntrustEntity entrustBusiness = RzrqComm.GetBusiness(entity.MarketNo, stockType, entity.EntrustDirection, blockType);
            if (entrustBusiness != null)
            {
                status = entrustBusiness.SupportCancel;
            }

            if (notBlocked == true)
            {
                return status;
            }
            return false;
        }

        /// <summary>
        /// 判断是否支持撤单
        /// </summary>
        /// <param name="entity"></param>
        public bool Status(IBulkEntrustCache entity)
        {
            // Bulk version: same rule source as the spot overload, BusinessComm.GetTradeBusiness,
            // applied to bulk rows.
            bool status = false;
            CancelEntrustStatus();
            bool notBlocked = !cancelStatus.Contains(entity.EntrustStatus);
            int stockType = GContext.Get<AMF.Cache.IClientCacheReader>().Stock.GetPK(entity.ReportCode, entity.MarketNo, false).StockType;
            string blockType = CommFunc.getBlockType(entity.ReportCode, entity.MarketNo);
            SpotEntrustEntity entrustBusiness = BusinessComm.GetTradeBusiness(entity.MarketNo, stockType, entity.EntrustDirection, blockType);
            if (entrustBusiness != null)
            {
                status = entrustBusiness.SupportCancel;
            }

            if (notBlocked == true)
            {
                return status;
            }
            return false;
        }

        /// <summary>
        /// 展示错误结果信息
        /// </summary>
        /// <param name="rc"></param>
        public void ResultDialogShow(List<RetCancel> rc)
        {
            // Builds one EntrustDialog per RetCancel by reading back the snapshot CancelEntrust
            // stored under its serial number, then shows them in ResultForm and raises
            // CancelEntrustOrder.
            List<EntrustDialog> entrustDialog = new List<EntrustDialog>();
            for (int i = 0; i < rc.Count; i++)
            {
                EntrustDialog ed = new EntrustDialog();
                ed.ErrorInfo = rc[i].ErrorMsg;
                ed.ErrorNo = rc[i].ErrorNo;
                ed.Id = rc[i].EntrustSerialNo;
                // Each field is parsed with Convert under the current culture, the same culture
                // the concatenation in CancelEntrust used to write the numbers, so they read back
                // in that format.
                string value = entrustRecords[rc[i].EntrustSerialNo];

                ed.EntrustBatchNo = Convert.ToInt32(value.Split('|')[0]);
                ed.ReportCode = value.Split('|')[1];
                ed.StockName = value.Split('|')[2];
                ed.EntrustDirection = Convert.ToInt32(value.Split('|')[3]);
                // The shown quantity is entrusted minus dealt, fields 4 and 9. Example: a snapshot
                // with 1000 at index 4 and 300 at index 9 gives Value 700.
                ed.Value = Convert.ToDouble(value.Split('|')[4]) - Convert.ToDouble(value.Split('|')[9]);
                ed.Price = Convert.ToDouble(value.Split('|')[5]);
                ed.AssetId = Convert.ToInt32(value.Split('|')[6]);
                ed.FundId = Convert.ToInt32(value.Split('|')[7]);
                ed.ComboId = Convert.ToInt32(value.Split('|')[8]);
                entrustDialog.Add(ed);
            }
            // The last argument passes _isShowIsNoTipsAgain; ResultForm.IsNoTipsAgain is read once
            // this call returns.
            ResultForm.ShowCustomInfo<EntrustDialog>(
                localForm,
                entrustDialog,
                "撤单结果信息",
                 false,
                "Orange",
                "撤单结果信息",
                "数量",
                _isShowIsNoTipsAgain
                );
            // When IsNoTipsAgain is set, handlers get ("SuccessCanceOrderNeedTips", false); when
            // it is clear, nothing is raised.
            bool needTips = !ResultForm.IsNoTipsAgain;
            if (!needTips && _noMoreTipChanged != null)
            {
                _noMoreTipChanged("SuccessCanceOrderNeedTips", needTips);
            }
            // CancelEntrustOrder is raised after the result form whatever the per-row outcomes
            // were.
            CancelEntrustAfter();
        }

        /// <summary>
        /// 撤单回调函数,来设置保遇界面撤单不显示
        /// </summary>
        private void CancelEntrustAfter()
        {
            // _mark is set only by entry methods that take a mark, so handlers receive the last
            // value stored, which may come from an earlier cancel.
            if (_cancelEntrustDate != null)
            {
                _cancelEntrustDate(this, _mark);
            }
        }
        #endregion
        #endregion

        #region 弹出接口
        /// <summary>
        /// O32 篮子撤单（沪深A股）
        /// </summary>
        /// <param name="entity">实体</param>
        public void BasketCancelOrder(List<int> entrustserialno,bool ishk)
        {
            // Starts the plain or HK-flagged basket worker. The ishk branch returns after its
            // BeginInvoke, so each call starts only one worker, and each worker type is stopped
            // and restarted apart from the other.
            if (_asynManager == null)
            {
                _asynManager = new AsyncManager(p => this.Exception(p)); 
            }
            if (ishk)
            {
                if (_asynManager.IsRunning<List<int>>(HkBasketHandAdvCancelOrder))
                    _asynManager.StopInvoke<List<int>>(HkBasketHandAdvCancelOrder);
                _asynManager.BeginInvoke<List<int>>(HkBasketHandAdvCancelOrder, entrustserialno);
                return;
            }
            if (_asynManager.IsRunning<List<int>>(BasketHandAdvCancelOrder))
                _asynManager.StopInvoke<List<int>>(BasketHandAdvCancelOrder);
            _asynManager.BeginInvoke<List<int>>(BasketHandAdvCancelOrder, entrustserialno);
        }
        /// <summary>
        /// Starter for the Rzrq worker, with the same lazy creation and stop-then-begin steps.
        /// </summary>
        public void BasketCancelRzrqOrder(List<int> entrustserialno)
        {
            if (_asynManager == null)
            {
                _asynManager = new AsyncManager(p => this.Exception(p)); 
            }
            if (_asynManager.IsRunning<List<int>>(BasketHandAdvCancelRzrqOrder))
                _asynManager.StopInvoke<List<int>>(BasketHandAdvCancelRzrqOrder);
            _asynManager.BeginInvoke<List<int>>(BasketHandAdvCancelRzrqOrder, entrustserialno);
        }
        /// <summary>
        /// 0040深沪撤单
        /// </summary>
        /// <param name="entrustserialno"></param>
        public void BasketAdviceCancelOrder(List<int> entrustserialno)
        {
            // Starter for the advice basket worker, with the same lazy creation and
            // stop-then-begin steps.
            if (_asynManager == null)
            {
                _asynManager = new AsyncManager(p => this.Exception(p)); 
            }
            if (_asynManager.IsRunning<List<int>>(BasketAdviceHandAdvCancelOrder))
                _asynManager.StopInvoke<List<int>>(BasketAdviceHandAdvCancelOrder);
            _asynManager.BeginInvoke<List<int>>(BasketAdviceHandAdvCancelOrder, entrustserialno);
        }

        /// <summary>
        /// O32 篮子撤单（港股通）
        /// </summary>
        /// <param name="entity">实体</param>
        public void HkBasketHandAdvCancelOrder(AsyncContext context, List<int> entrustserialno)
        {
            // Calls the service behind LS_港股通交易_港股通按委托序号撤单 with the serials in
            // HktrdEntrustserialno and reads HktrdSparamcancelout. It does not read isShowTip, so
            // any per-row reply opens ResultDialogShow, even when every row succeeded.
            try
            {
                List<RetCancel> retRetCancels = new List<RetCancel>();
                RetCancel retCancel = new RetCancel();
                if (entrustserialno != null)
                {
                    LSINPUT_港股通交易_港股通按委托序号撤单 lsinputStr = new LSINPUT_港股通交易_港股通按委托序号撤单();
                    hktrd_entrustserialno hktrd_osecupubserialno;
                    foreach (var serialno in entrustserialno)
                    {
                        hktrd_osecupubserialno = new hktrd_entrustserialno();
                        hktrd_osecupubserialno.EntrustSerialNo = serialno;
                        lsinputStr.HktrdEntrustserialno.Add(hktrd_osecupubserialno);
                    }
                    LSOUTPUT_港股通交易_港股通按委托序号撤单 lsreturn = GContext.Get<LSControllerEQ>().LS_港股通交易_港股通按委托序号撤单.Call(lsinputStr);
                    if (lsreturn != null)
                    {
                        LSOUTPUT_港股通交易_港股通按委托序号撤单 lsoutput = lsreturn;
                        if (lsoutput.ErrorNo != 0)
                        {
                            //for循环插入
                            for (int i = 0; i < lsoutput.HktrdSparamcancelout.Count; i++)
                            {
                                retCancel = new RetCancel();
                                retCancel.ErrorMsg = "底层返回消息：" + lsoutput.ErrorInfo;
                                retCancel.ErrorNo = lsoutput.ErrorNo;
                                retCancel.EntrustSerialNo = lsoutput.HktrdSparamcancelout[i].EntrustSerialNo;
                                retRetCancels.Add(retCancel);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < lsoutput.HktrdSparamcancelout.Count; i++)
                            {
                                if (lsoutput.HktrdSparamcancelout[i].ErrorNo > 0)
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "委托撤单未成功，原因如下：" + lsoutput.HktrdSparamcancelout[i].ErrorInfo;
                                    retCancel.ErrorNo = lsoutput.HktrdSparamcancelout[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.HktrdSparamcancelout[i].EntrustSerialNo;
                                    retRetCancels.Add(retCancel);
                                }
                                else
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "委托已成功发出市场";
                                    retCancel.ErrorNo = lsoutput.HktrdSparamcancelout[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.HktrdSparamcancelout[i].EntrustSerialNo;

                                    retRetCancels.Add(retCancel);
                                }
                            }
                        }
                    }
                }

                if (retRetCancels.Count > 0)
                {
                    if (retRetCancels[0].ErrorMsg.Contains("底层返回消息："))
                    {
                        _asynManager.CallView<Exception>(this.Exception, new OException("底层返回消息：", retRetCancels[0].ErrorMsg, true));
                        _asynManager.CallView(CancelEntrustAfter);
                    }
                    else
                    {
                        _asynManager.CallView<List<RetCancel>>(ResultDialogShow, retRetCancels);
                    }

                }
            }
            catch (Exception ex)
            {
                _asynManager.CallView<Exception>(this.Exception, new OException("业务异常:", ex, true));
                _asynManager.CallView(CancelEntrustAfter);

            }
        }

        /// <summary>
        /// O32 篮子撤单（沪深A股）
        /// </summary>
        /// <param name="entity">实体</param>
        public void BasketHandAdvCancelOrder(AsyncContext context, List<int> entrustserialno)
        {
            // Plain basket worker. It uses the same service as HandShszCancelOrder but has its own
            // success text and display rule.
            try
            {
                List<RetCancel> retRetCancels = new List<RetCancel>();
                RetCancel retCancel = new RetCancel();
                if (entrustserialno != null)
                {
                    LSINPUT_沪深公共_按委托序号撤单 lsinputStr = new LSINPUT_沪深公共_按委托序号撤单();
                    qypub_osecupubserialno qypub_osecupubserialno;
                    foreach (var serialno in entrustserialno)
                    {
                        qypub_osecupubserialno = new qypub_osecupubserialno();
                        qypub_osecupubserialno.EntrustSerialNo = serialno;
                        lsinputStr.QypubOsecupubserialno.Add(qypub_osecupubserialno);
                    }
                    LSOUTPUT_沪深公共_按委托序号撤单 lsreturn = GContext.Get<LSControllerEQ>().LS_沪深公共_按委托序号撤单.Call(lsinputStr);
                    if (lsreturn != null)
                    {
                        LSOUTPUT_沪深公共_按委托序号撤单 lsoutput = lsreturn;
                        if (lsoutput.ErrorNo != 0)
                        {
                            //for循环插入
                            for (int i = 0; i < lsoutput.QypubOsecupubcanentreturn.Count; i++)
                            {
                                retCancel = new RetCancel();
                                retCancel.ErrorMsg = "底层返回消息：" + lsoutput.ErrorInfo;
                                retCancel.ErrorNo = lsoutput.ErrorNo;
                                retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;
                                retRetCancels.Add(retCancel);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < lsoutput.QypubOsecupubcanentreturn.Count; i++)
                            {
                                if (lsoutput.QypubOsecupubcanentreturn[i].ErrorNo > 0)
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "委托撤单未成功，原因如下：" + lsoutput.QypubOsecupubcanentreturn[i].ErrorInfo;
                                    retCancel.ErrorNo = lsoutput.QypubOsecupubcanentreturn[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;
                                    retRetCancels.Add(retCancel);
                                }
                                else
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "此次撤单委托已成功送达市场申请撤单";
                                    retCancel.ErrorNo = lsoutput.QypubOsecupubcanentreturn[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;

                                    retRetCancels.Add(retCancel);
                                }
                            }
                        }
                    }
                }

                if (retRetCancels.Count > 0)
                {
                    if (retRetCancels[0].ErrorMsg.Contains("底层返回消息："))
                    {
                        _asynManager.CallView<Exception>(this.Exception, new OException("底层返回消息：", retRetCancels[0].ErrorMsg, true));
                        _asynManager.CallView(CancelEntrustAfter);
                    }
                    else if (retRetCancels[0].ErrorMsg.Contains("委托撤单未成功，原因如下：")|| _isShowTip)
                    {
                        // The dialog opens when the first row holds the failure text or _isShowTip
                        // is true; only the first row is checked. Example: rows [success, failure]
                        // with _isShowTip false give no dialog, only CancelEntrustOrder.
                        _asynManager.CallView<List<RetCancel>>(ResultDialogShow, retRetCancels);
                    }
                    else
                    {
                        // Raised through CallView, so handlers of CancelEntrustDate run on the UI
                        // thread.
                        _asynManager.CallView(CancelEntrustAfter);
                    }

                }
            }
            catch (Exception ex)
            {
                _asynManager.CallView<Exception>(this.Exception, new OException("业务异常:", ex, true));
                _asynManager.CallView(CancelEntrustAfter);

            }
        }
        /// <summary>
        /// 0027 篮子撤单（沪深A股）
        /// </summary>
        /// <param name="entity">实体</param>
        public void BasketHandAdvCancelRzrqOrder(AsyncContext context, List<int> entrustserialno)
        {
            // Rzrq worker with the same reply handling and display rule as
            // BasketHandAdvCancelOrder, against the Rzrq cancel service.
            try
            {
                List<RetCancel> retRetCancels = new List<RetCancel>();
                RetCancel retCancel = new RetCancel();
                if (entrustserialno != null)
                {
                    LSINPUT_融资融券公共_融资融券按委托序号撤单 lsinputStr = new LSINPUT_融资融券公共_融资融券按委托序号撤单();
                    qypub_osecupubserialno qypub_osecupubserialno;
                    foreach (var serialno in entrustserialno)
                    {
                        qypub_osecupubserialno = new qypub_osecupubserialno();
                        qypub_osecupubserialno.EntrustSerialNo = serialno;
                        lsinputStr.QypubOsecupubserialno.Add(qypub_osecupubserialno);
                    }
                    LSOUTPUT_融资融券公共_融资融券按委托序号撤单 lsreturn = GContext.Get<LSControllerEQ>().LS_融资融券公共_融资融券按委托序号撤单.Call(lsinputStr);
                    if (lsreturn != null)
                    {
                        LSOUTPUT_融资融券公共_融资融券按委托序号撤单 lsoutput = lsreturn;
                        if (lsoutput.ErrorNo != 0)
                        {
                            //for循环插入
                            for (int i = 0; i < lsoutput.QypubOsecupubcanentreturn.Count; i++)
                            {
                                retCancel = new RetCancel();
                                retCancel.ErrorMsg = "底层返回消息：" + lsoutput.ErrorInfo;
                                retCancel.ErrorNo = lsoutput.ErrorNo;
                                retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;
                                retRetCancels.Add(retCancel);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < lsoutput.QypubOsecupubcanentreturn.Count; i++)
                            {
                                if (lsoutput.QypubOsecupubcanentreturn[i].ErrorNo > 0)
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "委托撤单未成功，原因如下：" + lsoutput.QypubOsecupubcanentreturn[i].ErrorInfo;
                                    retCancel.ErrorNo = lsoutput.QypubOsecupubcanentreturn[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;
                                    retRetCancels.Add(retCancel);
                                }
                                else
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "此次撤单委托已成功送达市场申请撤单";
                                    retCancel.ErrorNo = lsoutput.QypubOsecupubcanentreturn[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;

                                    retRetCancels.Add(retCancel);
                                }
                            }
                        }
                    }
                }

                if (retRetCancels.Count > 0)
                {
                    if (retRetCancels[0].ErrorMsg.Contains("底层返回消息："))
                    {
                        _asynManager.CallView<Exception>(this.Exception, new OException("底层返回消息：", retRetCancels[0].ErrorMsg, true));
                        _asynManager.CallView(CancelEntrustAfter);
                    }
                    else if (retRetCancels[0].ErrorMsg.Contains("委托撤单未成功，原因如下：") || _isShowTip)
                    {
                        _asynManager.CallView<List<RetCancel>>(ResultDialogShow, retRetCancels);
                    }
                    else
                    {
                        // Same as the basket path: raised on the UI thread through CallView.
                        _asynManager.CallView(CancelEntrustAfter);
                    }

                }
            }
            catch (Exception ex)
            {
                _asynManager.CallView<Exception>(this.Exception, new OException("业务异常:", ex, true));
                _asynManager.CallView(CancelEntrustAfter);

            }
        }
        /// <summary>
        /// 0040深沪撤单
        /// </summary>
        /// <param name="entrustserialno"></param>
        public void BasketAdviceHandAdvCancelOrder(AsyncContext context, List<int> entrustserialno)
        {
            // Advice basket worker with the same display rule as the other basket workers. Unlike
            // HandShszAdvCancelOrder, it does not refresh AdviseStock.
            try
            {
                List<RetCancel> retRetCancels = new List<RetCancel>();
                RetCancel retCancel = new RetCancel();
                if (entrustserialno != null)
                {
                    LSINPUT_沪深公共_投资建议按委托序号撤单 lsinputStr = new LSINPUT_沪深公共_投资建议按委托序号撤单();
                    qypub_osecupubserialno qypub_osecupubserialno;
                    foreach (var serialno in entrustserialno)
                    {
                        qypub_osecupubserialno = new qypub_osecupubserialno();
                        qypub_osecupubserialno.EntrustSerialNo = serialno;
                        lsinputStr.QypubOsecupubserialno.Add(qypub_osecupubserialno);
                    }
                    LSOUTPUT_沪深公共_投资建议按委托序号撤单 lsreturn = GContext.Get<LSControllerEQ>().LS_沪深公共_投资建议按委托序号撤单.Call(lsinputStr);
                    if (lsreturn != null)
                    {
                        LSOUTPUT_沪深公共_投资建议按委托序号撤单 lsoutput = lsreturn;
                        if (lsoutput.ErrorNo != 0)
                        {
                            //for循环插入
                            for (int i = 0; i < lsoutput.QypubOsecupubcanentreturn.Count; i++)
                            {
                                retCancel = new RetCancel();
                                retCancel.ErrorMsg = "底层返回消息：" + lsoutput.ErrorInfo;
                                retCancel.ErrorNo = lsoutput.ErrorNo;
                                retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;
                                retRetCancels.Add(retCancel);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < lsoutput.QypubOsecupubcanentreturn.Count; i++)
                            {
                                if (lsoutput.QypubOsecupubcanentreturn[i].ErrorNo > 0)
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "委托撤单未成功，原因如下：" + lsoutput.QypubOsecupubcanentreturn[i].ErrorInfo;
                                    retCancel.ErrorNo = lsoutput.QypubOsecupubcanentreturn[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;
                                    retRetCancels.Add(retCancel);
                                }
                                else
                                {
                                    retCancel = new RetCancel();
                                    retCancel.ErrorMsg = "此次撤单委托已成功送达市场申请撤单";
                                    retCancel.ErrorNo = lsoutput.QypubOsecupubcanentreturn[i].ErrorNo;
                                    retCancel.EntrustSerialNo = lsoutput.QypubOsecupubcanentreturn[i].EntrustSerialNo;

                                    retRetCancels.Add(retCancel);
                                }
                            }
                        }
                    }
                }

                if (retRetCancels.Count > 0)
                {
                    if (retRetCancels[0].ErrorMsg.Contains("底层返回消息："))
                    {
                        _asynManager.CallView<Exception>(this.Exception, new OException("底层返回消息：", retRetCancels[0].ErrorMsg, true));
                        _asynManager.CallView(CancelEntrustAfter);
                    }
                    else if (retRetCancels[0].ErrorMsg.Contains("委托撤单未成功，原因如下：")|| _isShowTip)
                    {
                        _asynManager.CallView<List<RetCancel>>(ResultDialogShow, retRetCancels);
                    }
                    else
                    {
                        // Raised on the UI thread, as in the other basket handlers.
                        _asynManager.CallView(CancelEntrustAfter);
                    }

                }
            }
            catch (Exception ex)
            {
                _asynManager.CallView<Exception>(this.Exception, new OException("业务异常:", ex, true));
                _asynManager.CallView(CancelEntrustAfter);

            }
        }
        #endregion


        /// <summary>
        /// Signature of CancelOrderBefore handlers; the sender is this instance.
        /// </summary>
        public delegate void CancelEntrustBefore(Object sender);
        /// <summary>
        /// Signature of CancelEntrustOrder handlers: this instance and the current _mark.
        /// </summary>
        public delegate void CancelEntrustDate(Object sender, String mark);  //撤单事件
        /// <summary>
        /// Signature of NoMoreTipChangedEvent handlers. type is "BeforCancelOrder" from ShowConfirm
        /// or "SuccessCanceOrderNeedTips" from ResultDialogShow, and args is false at each raise in
        /// this class.
        /// </summary>
        public delegate void NoMoreTipChangedHandler(string type, bool args);

    }
}
