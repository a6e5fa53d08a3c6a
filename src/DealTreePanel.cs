/*
 * Shows real-time deal records in a grouped tree list, drawn from either the spot realdeal cache
 * or the Rzrq realdeal cache and cut down by a long row filter. The constructor builds the
 * presenter, registers the skin and hooks an auto-run handler that keeps the pager in step. Load
 * restores the saved sum mode and algo checkbox and then wires the radios and pager. Callers pick
 * the rows with AsynInitAllDeal, AsynInitInsDeal or AsynInitStrategyDeal; each reaches
 * EntrustDataSource, which keeps only one of the two controllers alive. A controller calls
 * DealFilter on each cache row and GroupEvent for that row's group label.
 */
namespace O.Menu.Trade.StrategyMonitor
{
    using AMF.BaseControlWF;
    using AMF.BizControlWF.GridControls;
    using AMF.Cache;
    using AMF.Cache.EquityCache;
    using AMF.Common;
    using AMF.GlobalContext;
    using AMF.QuotationService;
    using AMF.TaskWF;
    using AMF.ThemeWF.Skin;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Columns;
    using O.BizControl.Spot;
    using O.EquityCommon;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Implements IDealPanelView so DealPresenter can report busy state, errors and refresh
    /// requests back to the panel. Most private fields below are filter inputs that DealFilter
    /// reads each time a controller re-evaluates the cache.
    /// </summary>
    [DesignTimeVisible(true), ToolboxItem(true)]
    public class DealTreePanel : OUserControl, IDealPanelView
    {
        private const string CNS_COMMON_CATEGORY_PROPERTY = "业务控件扩展属性";
        /// <summary>
        /// Created only outside design mode, so in the designer it stays null; RefreshData and the
        /// IDealPanelView callbacks depend on it at run time.
        /// </summary>
        private IDealPresenter _dealPresenter;
        /// <summary>
        /// Spot and Rzrq controllers: EntrustDataSource disposes one before it builds the other,
        /// and only the spot controller drives the pager.
        /// </summary>
        private EquityCacheTreeController<IDealViewEntity, DealViewEntity, DealGroupViewEntity, ISpotRealdealCache> _spotDealCacheView;
        private EquityCacheTreeController<IDealViewEntity, RzrqDealViewEntity, RzrqDealGroupViewEntity, IRzrqRealdealCache> _rzrqDealCacheView;
        /// <summary>
        /// Settings read in DealTreePanel_Load and written by Close; AllAlgo and SumMode are the
        /// values kept in step with the checkbox and the radios.
        /// </summary>
        private DealTreeParamConfig _param = new DealTreeParamConfig();
        /// <summary>
        /// Skin that was current when the panel was last styled; OnVisibleChanged compares it with
        /// OSkinManager.SkinName to decide whether to restyle.
        /// </summary>
        private SkinNameEnum SkinName;
        private bool showAlgorDealCheckbox;
        private IAutoRunHandlerService localAutoRun;
        /// <summary>
        /// Chooses which controller EntrustDataSource builds; AsynInitStrategyDeal is the only
        /// place that sets it, using IsRzrq.
        /// </summary>
        private bool _isRzrq;
        /// <summary>
        /// Comma-separated market numbers; empty or whitespace means no market restriction in
        /// DealFilter.
        /// </summary>
        private string _marketNoList = string.Empty;
        /// <summary>
        /// Comma-separated trade interface type codes. DealFilter splits it on each call, and the
        /// MenuIdList setter may append one more token.
        /// </summary>
        private string _menuIdList = string.Empty;
        /// <summary>
        /// Passed only to the query dialog; DealFilter does not read it.
        /// </summary>
        private string _sockTypeList = string.Empty;
        private bool showrbtEntrustBatchNo = true;
        private bool commonShowPanelSum = true;
        private ShowIns showIns = ShowIns.All;
        private ShowScheme showScheme = ShowScheme.All;
        [Description("是否是投资建议")]
        private bool isAdvice;
        [Description("是否是订单交易")]
        private bool isFixOrder;
        [Description("是否是投资决策")]
        private bool isAdviceDecide;
        [Description("是否显示指令序号字段")]
        private bool isShowInsNo = true;
        [Description("是否显示委托批号字段")]
        private bool isShowEntrustBatchNo = true;
        /// <summary>
        /// Filter_NotIns keeps rows whose InsId is 0, and Filter_HasIns keeps rows whose InsId is
        /// non-zero.
        /// </summary>
        private InsFilter _insFilter = InsFilter.Filter_None;
        private StrategyFilter _strategyFilter = StrategyFilter.Filter_None;
        /// <summary>
        /// Only positive values filter, so the default -1 and also 0 both mean every asset; the
        /// combi filter below follows the same rule.
        /// </summary>
        private int filterByAsset = -1;
        private int filterByCombi = -1;
        /// <summary>
        /// An empty list or null means no fund/asset restriction; otherwise a row must match at
        /// least one entry.
        /// </summary>
        private List<FundAssetEntity> _filterFundAssetIdList = new List<FundAssetEntity>();
        /// <summary>
        /// 0 means no single-instruction condition.
        /// </summary>
        private int _insId;
        /// <summary>
        /// Null or empty means no instruction-list condition. When the menu list carries the 0xa7
        /// or 0xab token, though, an empty list rejects every row.
        /// </summary>
        private List<int> _insIdList;
        /// <summary>
        /// Compared with cache.SchemeCode as exact text; the empty string means any scheme.
        /// </summary>
        private string _schemeCode = string.Empty;
        private string _reportCode = string.Empty;
        private int _marketNo;
        /// <summary>
        /// Pipe-separated direction codes such as "1|2"; empty means any direction.
        /// </summary>
        private string _entrustDirect = string.Empty;
        private string _status = string.Empty;
        /// <summary>
        /// Its ToString() is the key of the controller's filter and grouping dictionaries and the
        /// DataMatchType compared in rbt_CheckedChanged.
        /// </summary>
        private EntrustSumMode _sumMode = EntrustSumMode.None;
        private EntustStatusFilter _statusFilter;
        /// <summary>
        /// When true, Load shows the algo checkbox, and DealFilter then uses the checkbox in place
        /// of the strategy filter.
        /// </summary>
        private bool isShowChkAlgo;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components = null;
        private OTreeList tlsEntrust;
        private OPanel oPanel1;
        private OContextMenuStrip context;
        private ToolStripMenuItem btnRightQuery;
        private ToolStripMenuItem btnReset;
        private OTreeListColumn colDealNo;
        private OTreeListColumn colDealTime;
        private OTreeListColumn colStockCode;
        private OTreeListColumn colStockName;
        private OTreeListColumn colEntrustDirection;
        private OTreeListColumn colDealPrice;
        private OTreeListColumn colDealNum;
        private OTreeListColumn colDealBalance;
        private OTreeListColumn colEntrustNo;
        private OTreeListColumn colEntrustBatchNo;
        private OTreeListColumn colInsID;
        private OTreeListColumn colFundName;
        private OTreeListColumn colAssetName;
        private OTreeListColumn colCombiName;
        private OTreeListColumn colMarketName;
        private ORadioButton rbtEntrustSerialNo;
        private ORadioButton rbtNone;
        private ORadioButton rbtFundIdAndReportCodeAndEntrustDirect;
        private ORadioButton rbtReportCodeAndEntrustDirect;
        private ORadioButton rbtEntrustBatchNo;
        private OSeparateLabel oSeparateLabel1;
        private OTreeListColumn colTotalFee;
        private OTreeListColumn colBoardBlockType;
        private PageControl pageControl1;
        private OPanel oPanel2;
        private OCheckBox chkAlgo;
        private bool isDrawHeaderLine;
        private bool isDrawHeaderLine2;

        /// <summary>
        /// The presenter and skin name are set before InitializeComponent, and in design mode
        /// nothing after it runs. At run time the panel registers for skinning, hides the
        /// board-block column, defers settings to Load and registers RefreshPageView with the
        /// auto-run service so the pager tracks the spot controller.
        /// </summary>
        public DealTreePanel()
        {
            if (!AMF.Common.FormHelper.IsDesignMode())
            {
                this.SkinName = OSkinManager.SkinName;
                this._dealPresenter = new DealPresenter(this);
            }
            this.InitializeComponent();
            if (AMF.Common.FormHelper.IsDesignMode())
            {
                return;
            }
            SkinRegisterControl.Instance.Register(this);
            // The designer marks this column visible; it is hidden at run time whenever it exists.
            if (this.tlsEntrust.Columns["BoardBlockType"] != null)
            {
                this.tlsEntrust.Columns["BoardBlockType"].Visible = false;
            }
            base.Load += new EventHandler(this.DealTreePanel_Load);
            this.localAutoRun = GContext.Get<IAutoRunHandlerService>();
            this.localAutoRun.RegisterHandler(new AutoRunHandler(new Action(this.RefreshPageView), true, 500));
        }

        /// <summary>
        /// Restyling waits until the panel becomes visible, and runs only if the global skin
        /// changed since the last restyle. Storing the new name afterwards stops repeat work on
        /// later show events.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (base.Visible && (this.SkinName != OSkinManager.SkinName))
            {
                this.ChangeSkin();
                this.SkinName = OSkinManager.SkinName;
            }
        }

        /// <summary>
        /// When there is no spot controller, an empty DetailEntity list is bound so the tree still
        /// has a data source. The InsID column then follows isShowInsNo.
        /// </summary>
        public void GetColumsName()
        {
            if (this._spotDealCacheView == null)
            {
                this.tlsEntrust.DataSource = new List<DetailEntity>();
            }
            if (this.tlsEntrust.Columns["InsID"] != null)
            {
                this.tlsEntrust.Columns["InsID"].Visible = this.isShowInsNo;
            }
        }

        /// <summary>
        /// The dialog starts with the panel's menu, market and sock-type lists. Only an OK result
        /// copies the report code, market and direction into the filter fields; the dialog is
        /// disposed either way.
        /// </summary>
        private void btnRightQuery_Click(object sender, EventArgs e)
        {
            QueryDeal dialog = new QueryDeal();
            dialog.MenuIdList = this.MenuIdList;
            dialog.MarketNoList = this.MarketNoList;
            dialog.SockTypeList = this.SockTypeList;
            if (dialog.ShowDialog(base.FindForm()) == DialogResult.OK)
            {
                this._reportCode = dialog.ReportCode;
                this._marketNo = dialog.MarketNo;
                this._entrustDirect = dialog.EntrustDirection;
                // The tree is redrawn first and the controller then refreshed or rebuilt, so the
                // new report code, market and direction take effect in DealFilter.
                this.tlsEntrust.RefreshDataSource();
                this.EntrustDataSource();
            }
            dialog.Dispose();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // An empty string and 0 are the "no condition" values checked in DealFilter, so
            // this clears all three query conditions.
            this._reportCode = string.Empty;
            this._entrustDirect = string.Empty;
            this._marketNo = 0;
            this.tlsEntrust.RefreshDataSource();
            this.EntrustDataSource();
        }

        private void chkAlgo_CheckedChanged(object sender, EventArgs e)
        {
            // The rows are re-filtered first, because DealFilter reads chkAlgo.Checked, and
            // only then is the new state stored for Close to save.
            if (this._spotDealCacheView != null)
            {
                this._spotDealCacheView.RefreshFromCache();
            }
            else
            {
                // With the Rzrq controller in place this refreshes it, and with no controller it
                // builds one for the current mode.
                this.EntrustDataSource();
            }
            this._param.AllAlgo = this.chkAlgo.Checked;
        }

        public void ChangeSkin()
        {
            SkinRegisterControl.ChangeSkin(this);
        }

        /// <summary>
        /// The key is TreeListName followed by a fixed suffix, the same key DealTreePanel_Load
        /// reads. TreeListName must therefore be the same when the panel opens and when it closes,
        /// or the settings land under another key.
        /// </summary>
        public void Close()
        {
            this._param.Save(this._param, this.TreeListName + ".Trade.StrategyMonitor.DealTreePanel");
        }

        /// <summary>
        /// Designer components are released first, then whichever controllers exist, and the base
        /// control last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The controllers follow the shared caches until they are disposed.
            if (disposing && (this._spotDealCacheView != null))
            {
                this._spotDealCacheView.Dispose();
            }
            if (disposing && (this._rzrqDealCacheView != null))
            {
                this._rzrqDealCacheView.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rebuilds or refreshes through GetCacheView without changing any filter input.
        /// </summary>
        public void ReLoadDealCache()
        {
            this.GetCacheView();
        }

        /// <summary>
        /// Decides whether one spot deal row is shown. The checks run in a fixed order and the
        /// first one that fails returns false: rights or operator, trade interface type against the
        /// menu list, instruction conditions, algo or strategy rules, exact
        /// scheme/report/market/direction matches, advice rules, asset/combi, and the fund-asset
        /// list. Only a row that passes every check returns true. Each call may read several client
        /// caches, so its cost grows with the cache size on every refresh.
        /// </summary>
        private bool DealFilter(ISpotRealdealCache cache)
        {
            // With common trade rights on, the operator's asset/combi rights decide. Otherwise
            // only the current operator's own deals pass, unless the panel is in advice mode,
            // where the advice-record check further down does that job.
            if (CommFunc.OpenTradeCommonRights())
            {
                if (!CommFunc.IsAssetCombiRightAvailable(cache.AssetId, cache.CombiId))
                {
                    return false;
                }
            }
            else if (!this.isAdvice && (cache.OperatorNo != GContext.Get<IAppSession>().OperatorInfo.OperatorNo))
            {
                return false;
            }
            List<string> menuIds = (from menuId in this._menuIdList.Split(new char[] { ',' })
                                 select menuId).ToList<string>();
            // Menu tokens are decimal text, so 0x49 is looked up as "73". A row of that type is
            // rejected unless the menu list holds that token; rows of other types pass this step.
            if (!(menuIds.Contains(0x49.ToString()) || (cache.TradeInterfaceType != 0x49)))
            {
                return false;
            }
            // Rows of type 0x49 skip the menu-token check below. In advice mode they also need a
            // fund whose FundManageType is '0', and entrust direction 12 is always dropped for
            // them.
            if (cache.TradeInterfaceType == 0x49)
            {
                if (this.isAdvice && (GContext.Get<AMF.Cache.IClientCacheReader>().Fund.GetPK(cache.FundId, false).FundManageType != '0'))
                {
                    return false;
                }
                if (cache.EntrustDirection == 12)
                {
                    return false;
                }
            }
            else
            {
                List<string> menuIdTokens = (from menuId in this._menuIdList.Split(new char[] { ',' })
                                      select menuId).ToList<string>();
                // Any other type must appear as an exact token; with menu list "1,5", a row of
                // type 5 passes and one of type 7 fails.
                if (!menuIdTokens.Contains(cache.TradeInterfaceType.ToString()))
                {
                    return false;
                }
            }
            // A menu list holding the 0xa7 or 0xab token requires an instruction list, so such a
            // panel shows nothing until AsynInitInsDeal supplies ids.
            if (((from menuId in this._menuIdList.Split(new char[] { ',' })
                  select menuId).ToList<string>().Contains(0xa7.ToString()) || (from menuId in this._menuIdList.Split(new char[] { ',' })
                                                                              select menuId).ToList<string>().Contains(0xab.ToString())) && ((this._insIdList == null) || (this._insIdList.Count == 0)))
            {
                return false;
            }
            if (((this._insFilter == InsFilter.Filter_NotIns) && (cache.InsId != 0)) || ((this._insFilter == InsFilter.Filter_HasIns) && (cache.InsId == 0)))
            {
                return false;
            }
            // When both a single InsId and an InsIdList are set, a row must satisfy both.
            if (((this._insId != 0) && (this._insId != cache.InsId)) || (((this._insIdList != null) && (this._insIdList.Count != 0)) && !this._insIdList.Contains(cache.InsId)))
            {
                return false;
            }
            // With the checkbox shown, unchecked hides every row that carries a scheme code and
            // checked shows all; the strategy filter is not applied in this branch.
            if (this.isShowChkAlgo && this.chkAlgo.Visible)
            {
                if (!this.chkAlgo.Checked && !string.IsNullOrEmpty(cache.SchemeCode))
                {
                    return false;
                }
            }
            else
            {
                // Under Filter_OwnerIns a row's scheme code must resolve to a SpotPre entry.
                // Convert.ToInt32 is used, so the scheme code has to be integer text or the call
                // throws.
                if ((this._strategyFilter == StrategyFilter.Filter_OwnerIns) && !string.IsNullOrWhiteSpace(cache.SchemeCode))
                {
                    ISpotPreCache pre = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotPre.GetPK(Convert.ToInt32(cache.SchemeCode), false);
                    if ((pre == null) || pre.IsNull())
                    {
                        return false;
                    }
                }
                // Under Filter_NoIns a row passes only when both the panel's scheme code and the
                // row's scheme code are non-blank.
                if (((this._strategyFilter == StrategyFilter.Filter_NoIns) && string.IsNullOrWhiteSpace(this._schemeCode)) || ((this._strategyFilter == StrategyFilter.Filter_NoIns) && string.IsNullOrWhiteSpace(cache.SchemeCode)))
                {
                    return false;
                }
            }
            // Each condition applies only when set: an empty scheme code, an empty or null report
            // code and market 0 mean "any"; otherwise the value must match exactly.
            if (((this._schemeCode != "") && (this._schemeCode != cache.SchemeCode)) || ((((this._reportCode != null) && (this._reportCode != "")) && (this._reportCode != cache.ReportCode)) || ((this._marketNo != 0) && (this._marketNo != cache.MarketNo))))
            {
                return false;
            }
            // MarketNoList is compared as exact comma-separated tokens, so "11,12" does not hold
            // market 1.
            if (!string.IsNullOrWhiteSpace(this._marketNoList) && !this._marketNoList.Split(new char[] { ',' }).Contains(cache.MarketNo.ToString()))
            {
                return false;
            }
            // Both sides are wrapped in pipes so whole codes are matched. With "1|2", direction 2
            // finds "|2|" in "|1|2|", while direction 12 looks for "|12|" and is rejected.
            if ((this._entrustDirect != "") && !("|" + this._entrustDirect + "|").Contains("|" + cache.EntrustDirection.ToString() + "|"))
            {
                return false;
            }
            // In advice mode, both the fund and the asset must exist in the client cache, the
            // decide/plain rules below must hold, and a matching advice record must belong to the
            // current operator.
            if (this.isAdvice)
            {
                if (this.isAdviceDecide && CommFunc.IsAdviceFund(cache.FundId))
                {
                    return false;
                }
                IFundCache fund = GContext.Get<AMF.Cache.IClientCacheReader>().Fund.GetPK(cache.FundId, false);
                if ((fund == null) || fund.IsNull())
                {
                    return false;
                }
                IAssetCache asset = GContext.Get<AMF.Cache.IClientCacheReader>().Asset.GetPK(cache.AssetId, false);
                if ((asset == null) || asset.IsNull())
                {
                    return false;
                }
                // For funds with IsMomFund '0', decide mode keeps FundManageType other than '0'
                // and plain mode keeps '0'. For funds with IsMomFund '1', the same split applies
                // to the asset's AssetManageType. Other IsMomFund values are not checked here.
                if (this.isAdviceDecide)
                {
                    if ((fund.FundManageType == '0') && (fund.IsMomFund == '0'))
                    {
                        return false;
                    }
                    if ((fund.IsMomFund == '1') && (asset.AssetManageType == '0'))
                    {
                        return false;
                    }
                }
                else
                {
                    if ((fund.FundManageType != '0') && (fund.IsMomFund == '0'))
                    {
                        return false;
                    }
                    if ((fund.IsMomFund == '1') && (asset.AssetManageType != '0'))
                    {
                        return false;
                    }
                }
                // The advice record is looked up in one of three ways: by InsId when the menu list
                // has the 0xab token; by scheme serial number when the row's scheme code is a
                // positive integer; otherwise by batch serial number.
                IAdviseCache advise = null;
                if ((from menuId in this._menuIdList.Split(new char[] { ',' })
                     select menuId).ToList<string>().Contains(0xab.ToString()))
                {
                    advise = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().Advise.Find(delegate (IAdviseCache p) {
                        return p.InsId == cache.InsId;
                    });
                }
                else if ((cache.SchemeCode.Trim() != "") && (Convert.ToInt32(cache.SchemeCode) > 0))
                {
                    advise = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().Advise.Find(delegate (IAdviseCache p) {
                        return p.SchemeSerialNo == Convert.ToInt32(cache.SchemeCode);
                    });
                }
                else
                {
                    advise = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().Advise.Find(delegate (IAdviseCache p) {
                        if (p.BatchSerialNo != cache.BatchSerialNo)
                        {
                            return false;
                        }
                        // In the batch lookup, a non-empty menu list also requires the advice
                        // record's own trade interface type to be one of its tokens; an empty menu
                        // list skips that check.
                        if (!string.IsNullOrEmpty(this._menuIdList))
                        {
                            string[] source = this._menuIdList.Split(new char[] { ',' });
                            return source.Contains<string>(p.TradeInterfaceType.ToString());
                        }
                        return true;
                    });
                }
                // A missing advice record, or one directed to another operator, hides the row.
                if (((advise == null) || advise.IsNull()) || (advise.DirectOperator != GContext.Get<IAppSession>().OperatorInfo.OperatorNo))
                {
                    return false;
                }
            }
            if (((this.filterByAsset > 0) && (this.filterByAsset != cache.AssetId)) || ((this.filterByCombi > 0) && (this.filterByCombi != cache.CombiId)))
            {
                return false;
            }
            // When the operator has CombiEnable, an entry must match the row's fund and combi;
            // otherwise it must match fund and asset. Any one matching entry is enough.
            if ((this._filterFundAssetIdList != null) && (this._filterFundAssetIdList.Count > 0))
            {
                if (GContext.Get<AMF.GlobalContext.IAppSession>().OperatorInfo.CombiEnable)
                {
                    if (this._filterFundAssetIdList.Find(delegate (FundAssetEntity p) {
                        return (p.FundId == cache.FundId) && (p.ComboId == cache.CombiId);
                    }) == null)
                    {
                        return false;
                    }
                }
                else if (this._filterFundAssetIdList.Find(delegate (FundAssetEntity p) {
                    return (p.FundId == cache.FundId) && (p.AssetId == cache.AssetId);
                }) == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the same checks in the same order as the spot overload, reading them from
        /// IRzrqRealdealCache. The Rzrq controller and its regroup in rbt_CheckedChanged call this
        /// overload, so the two must stay in step for both data sources to filter alike.
        /// </summary>
        private bool DealFilter(IRzrqRealdealCache cache)
        {
            if (CommFunc.OpenTradeCommonRights())
            {
                if (!CommFunc.IsAssetCombiRightAvailable(cache.AssetId, cache.CombiId))
                {
                    return false;
                }
            }
            else if (!this.isAdvice && (cache.OperatorNo != GContext.Get<IAppSession>().OperatorInfo.OperatorNo))
            {
                return false;
            }
            List<string> menuIds = (from menuId in this._menuIdList.Split(new char[] { ',' })
                                 select menuId).ToList<string>();
            // As in the spot overload, the 0x49 type passes only when its decimal token is in the
            // menu list.
            if (!(menuIds.Contains(0x49.ToString()) || (cache.TradeInterfaceType != 0x49)))
            {
                return false;
            }
            if (cache.TradeInterfaceType == 0x49)
            {
                if (this.isAdvice && (GContext.Get<AMF.Cache.IClientCacheReader>().Fund.GetPK(cache.FundId, false).FundManageType != '0'))
                {
                    return false;
                }
                if (cache.EntrustDirection == 12)
                {
                    return false;
                }
            }
            else
            {
                List<string> menuIdTokens = (from menuId in this._menuIdList.Split(new char[] { ',' })
                                      select menuId).ToList<string>();
                if (!menuIdTokens.Contains(cache.TradeInterfaceType.ToString()))
                {
                    return false;
                }
            }
            // As in the spot overload, the 0xa7 and 0xab tokens require an instruction list.
            if (((from menuId in this._menuIdList.Split(new char[] { ',' })
                  select menuId).ToList<string>().Contains(0xa7.ToString()) || (from menuId in this._menuIdList.Split(new char[] { ',' })
                                                                              select menuId).ToList<string>().Contains(0xab.ToString())) && ((this._insIdList == null) || (this._insIdList.Count == 0)))
            {
                return false;
            }
            if (((this._insFilter == InsFilter.Filter_NotIns) && (cache.InsId != 0)) || ((this._insFilter == InsFilter.Filter_HasIns) && (cache.InsId == 0)))
            {
                return false;
            }
            if (((this._insId != 0) && (this._insId != cache.InsId)) || (((this._insIdList != null) && (this._insIdList.Count != 0)) && !this._insIdList.Contains(cache.InsId)))
            {
                return false;
            }
            // The algo checkbox replaces the strategy filter here as well.
            if (this.isShowChkAlgo && this.chkAlgo.Visible)
            {
                if (!this.chkAlgo.Checked && !string.IsNullOrEmpty(cache.SchemeCode))
                {
                    return false;
                }
            }
            else
            {
                if ((this._strategyFilter == StrategyFilter.Filter_OwnerIns) && !string.IsNullOrWhiteSpace(cache.SchemeCode))
                {
                    ISpotPreCache pre = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotPre.GetPK(Convert.ToInt32(cache.SchemeCode), false);
                    if ((pre == null) || pre.IsNull())
                    {
                        return false;
                    }
                }
                if (((this._strategyFilter == StrategyFilter.Filter_NoIns) && string.IsNullOrWhiteSpace(this._schemeCode)) || ((this._strategyFilter == StrategyFilter.Filter_NoIns) && string.IsNullOrWhiteSpace(cache.SchemeCode)))
                {
                    return false;
                }
            }
            if (((this._schemeCode != "") && (this._schemeCode != cache.SchemeCode)) || ((((this._reportCode != null) && (this._reportCode != "")) && (this._reportCode != cache.ReportCode)) || ((this._marketNo != 0) && (this._marketNo != cache.MarketNo))))
            {
                return false;
            }
            if (!string.IsNullOrWhiteSpace(this._marketNoList) && !this._marketNoList.Split(new char[] { ',' }).Contains(cache.MarketNo.ToString()))
            {
                return false;
            }
            // Pipe-wrapped whole-code match, the same as the spot overload.
            if ((this._entrustDirect != "") && !("|" + this._entrustDirect + "|").Contains("|" + cache.EntrustDirection.ToString() + "|"))
            {
                return false;
            }
            // The advice rules are identical to the spot overload, including the three ways of
            // finding the advice record.
            if (this.isAdvice)
            {
                if (this.isAdviceDecide && CommFunc.IsAdviceFund(cache.FundId))
                {
                    return false;
                }
                IFundCache fund = GContext.Get<AMF.Cache.IClientCacheReader>().Fund.GetPK(cache.FundId, false);
                if ((fund == null) || fund.IsNull())
                {
                    return false;
                }
                IAssetCache asset = GContext.Get<AMF.Cache.IClientCacheReader>().Asset.GetPK(cache.AssetId, false);
                if ((asset == null) || asset.IsNull())
                {
                    return false;
                }
                if (this.isAdviceDecide)
                {
                    if ((fund.FundManageType == '0') && (fund.IsMomFund == '0'))
                    {
                        return false;
                    }
                    if ((fund.IsMomFund == '1') && (asset.AssetManageType == '0'))
                    {
                        return false;
                    }
                }
                else
                {
                    if ((fund.FundManageType != '0') && (fund.IsMomFund == '0'))
                    {
                        return false;
                    }
                    if ((fund.IsMomFund == '1') && (asset.AssetManageType != '0'))
                    {
                        return false;
                    }
                }
                // Lookup order: by InsId for the 0xab token, by scheme serial number for a
                // positive scheme code, otherwise by batch serial number.
                IAdviseCache advise = null;
                if ((from menuId in this._menuIdList.Split(new char[] { ',' })
                     select menuId).ToList<string>().Contains(0xab.ToString()))
                {
                    advise = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().Advise.Find(delegate (IAdviseCache p) {
                        return p.InsId == cache.InsId;
                    });
                }
                else if ((cache.SchemeCode.Trim() != "") && (Convert.ToInt32(cache.SchemeCode) > 0))
                {
                    advise = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().Advise.Find(delegate (IAdviseCache p) {
                        return p.SchemeSerialNo == Convert.ToInt32(cache.SchemeCode);
                    });
                }
                else
                {
                    advise = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().Advise.Find(delegate (IAdviseCache p) {
                        if (p.BatchSerialNo != cache.BatchSerialNo)
                        {
                            return false;
                        }
                        if (!string.IsNullOrEmpty(this._menuIdList))
                        {
                            string[] source = this._menuIdList.Split(new char[] { ',' });
                            return source.Contains<string>(p.TradeInterfaceType.ToString());
                        }
                        return true;
                    });
                }
                if (((advise == null) || advise.IsNull()) || (advise.DirectOperator != GContext.Get<IAppSession>().OperatorInfo.OperatorNo))
                {
                    return false;
                }
            }
            if (((this.filterByAsset > 0) && (this.filterByAsset != cache.AssetId)) || ((this.filterByCombi > 0) && (this.filterByCombi != cache.CombiId)))
            {
                return false;
            }
            // The fund-asset list matches on combi or asset, depending on CombiEnable.
            if ((this._filterFundAssetIdList != null) && (this._filterFundAssetIdList.Count > 0))
            {
                if (GContext.Get<AMF.GlobalContext.IAppSession>().OperatorInfo.CombiEnable)
                {
                    if (this._filterFundAssetIdList.Find(delegate (FundAssetEntity p) {
                        return (p.FundId == cache.FundId) && (p.ComboId == cache.CombiId);
                    }) == null)
                    {
                        return false;
                    }
                }
                else if (this._filterFundAssetIdList.Find(delegate (FundAssetEntity p) {
                    return (p.FundId == cache.FundId) && (p.AssetId == cache.AssetId);
                }) == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Redraws the tree from its current source without running DealFilter again; the
        /// presenter's RefreshViewNow callback lands here.
        /// </summary>
        [AutoRunGroup(AMF.TaskWF.AutoRunGroup.F)]
        public void RefreshView()
        {
            this.tlsEntrust.RefreshDataSource();
        }

        /// <summary>
        /// The saved settings are restored before the radio handlers are wired, so Setrbt does not
        /// trigger a regroup on its own. If the saved AllAlgo differs from the checkbox, setting
        /// Checked still raises chkAlgo_CheckedChanged, which refreshes or builds a controller.
        /// </summary>
        private void DealTreePanel_Load(object sender, EventArgs e)
        {
            if (!AMF.Common.FormHelper.IsDesignMode())
            {
                this._param = this._param.Read(this.TreeListName + ".Trade.StrategyMonitor.DealTreePanel");
                this.chkAlgo.Checked = this._param.AllAlgo;
                // A hidden checkbox is forced unchecked. That raises its handler again, which
                // stores false as AllAlgo.
                this.chkAlgo.Visible = this.isShowChkAlgo;
                if (!this.chkAlgo.Visible)
                {
                    this.chkAlgo.Checked = false;
                }
                // This only moves the radios and stores the mode; the explicit call below regroups
                // any controller built before Load.
                this.Setrbt(this._param.SumMode);
                this.rbtNone.CheckedChanged += new EventHandler(this.rbt_CheckedChanged);
                this.rbtFundIdAndReportCodeAndEntrustDirect.CheckedChanged += new EventHandler(this.rbt_CheckedChanged);
                this.rbtReportCodeAndEntrustDirect.CheckedChanged += new EventHandler(this.rbt_CheckedChanged);
                this.rbtEntrustBatchNo.CheckedChanged += new EventHandler(this.rbt_CheckedChanged);
                this.rbtEntrustSerialNo.CheckedChanged += new EventHandler(this.rbt_CheckedChanged);
                // A controller built before the tab was first shown is regrouped to the checked radio.
                if ((this._spotDealCacheView != null) || (this._rzrqDealCacheView != null))
                {
                    this.rbt_CheckedChanged(this, EventArgs.Empty);
                }
                this.pageControl1.PageLeftClicked += new EventHandler(this.pageControl1_PageLeftClicked);
                this.pageControl1.PageRightClicked += new EventHandler(this.pageControl1_PageRightClicked);
                this.pageControl1.PageHeadLinkClicked += new LinkLabelLinkClickedEventHandler(this.pageControl1_PageHeadLinkClicked);
                this.pageControl1.PageTailLinkClicked += new LinkLabelLinkClickedEventHandler(this.pageControl1_PageTailLinkClicked);
            }
        }

        /// <summary>
        /// Shared path for ReLoadDealCache and the three AsynInit methods, so every route ends with
        /// the tree's own filter panel hidden before the data source is built or refreshed.
        /// </summary>
        private void GetCacheView()
        {
            // The tree's own filter panel is kept hidden; filtering is done by DealFilter
            // inside the controller.
            this.tlsEntrust.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            this.EntrustDataSource();
        }

        public void AsynInitAllDeal()
        {
            this.GetCacheView();
        }

        /// <summary>
        /// Rebuilds only when the new ids differ from the current ones. [1,2] followed by [2,1] is
        /// treated as unchanged, while [1,2] followed by [1,2,3] differs in count and refreshes.
        /// The list is stored by reference, and the controller's filter reads the field live. On a
        /// first call with an empty list, the new empty list equals it, so nothing is built.
        /// </summary>
        public void AsynInitInsDeal(List<int> insNoList)
        {
            if (this.InsIdList == null)
            {
                this.InsIdList = new List<int>();
            }
            if (!this.InsIdList.All<int>(new Func<int, bool>(insNoList.Contains)) || (this.InsIdList.Count != insNoList.Count))
            {
                this.InsIdList = insNoList;
                this.GetCacheView();
            }
        }

        /// <summary>
        /// Runs only when the scheme code changes. IsRzrq is re-evaluated from the strategy cache,
        /// so EntrustDataSource may swap the spot controller for the Rzrq one or the other way
        /// round.
        /// </summary>
        public void AsynInitStrategyDeal(string schemeCode)
        {
            if (this.ShcemeCode != schemeCode)
            {
                this.ShcemeCode = schemeCode;
                this._isRzrq = this.IsRzrq();
                this.GetCacheView();
            }
        }

        /// <summary>
        /// Wait cursor while loading and the default cursor otherwise; the IDealPanelView callbacks
        /// drive it.
        /// </summary>
        private void DealCursor(bool loading)
        {
            this.Cursor = loading ? Cursors.WaitCursor : Cursors.Default;
        }

        /// <summary>
        /// Starts an asynchronous server reload through the presenter, then refilters whatever is
        /// in the cache now. If neither controller exists, one is built. The checkbox state is
        /// stored so Close saves it.
        /// </summary>
        public void RefreshData()
        {
            this._dealPresenter.AsyncReloadFromServer();
            if (this._spotDealCacheView != null)
            {
                this._spotDealCacheView.RefreshFromCache();
            }
            if (this._rzrqDealCacheView != null)
            {
                this._rzrqDealCacheView.RefreshFromCache();
            }
            if ((this._spotDealCacheView == null) && (this._rzrqDealCacheView == null))
            {
                this.EntrustDataSource();
            }
            this._param.AllAlgo = this.chkAlgo.Checked;
        }

        /// <summary>
        /// Chooses the controller from _isRzrq and disposes the other kind first. A new controller
        /// gets a filter and a grouping function, both keyed by the current sum mode name, and
        /// newest rows are inserted first. An existing controller only refreshes from the cache, so
        /// a sum-mode change must go through rbt_CheckedChanged to regroup.
        /// </summary>
        private void EntrustDataSource()
        {
            if (this._isRzrq)
            {
                if (this._spotDealCacheView != null)
                {
                    this._spotDealCacheView.Dispose();
                    this._spotDealCacheView = null;
                    // The pager pages the spot controller only, so it goes with it.
                    this.pageControl1.Visible = false;
                }
                if (this._rzrqDealCacheView == null)
                {
                    // The filter and grouping delegates capture this panel, so later changes to
                    // its filter fields apply on the next refresh without rebuilding the
                    // controller.
                    this._rzrqDealCacheView = new EquityCacheTreeController<IDealViewEntity, RzrqDealViewEntity, RzrqDealGroupViewEntity, IRzrqRealdealCache>(this.tlsEntrust, GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().RzrqRealdeal, new Dictionary<string, Predicate<IRzrqRealdealCache>> { { 
            this._sumMode.ToString(), deal => (deal != null) && DealFilter(deal)
         } }, new Dictionary<string, Func<string, IRzrqRealdealCache, string>> { { this._sumMode.ToString(), new Func<string, IRzrqRealdealCache, string>(this.GroupEvent) } }, null, 0x3e8, true)
                    {
                        InsertDataReverse = true,
                        FixSelectedRow = true
                    };
                    this._rzrqDealCacheView.CacheViewLoad();
                }
                else
                {
                    this._rzrqDealCacheView.RefreshFromCache();
                }
            }
            else
            {
                if (this._rzrqDealCacheView != null)
                {
                    this._rzrqDealCacheView.Dispose();
                    this._rzrqDealCacheView = null;
                }
                if (this._spotDealCacheView == null)
                {
                    // Built the same way as the Rzrq controller, over the spot realdeal cache.
                    this._spotDealCacheView = new EquityCacheTreeController<IDealViewEntity, DealViewEntity, DealGroupViewEntity, ISpotRealdealCache>(this.tlsEntrust, GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotRealdeal, new Dictionary<string, Predicate<ISpotRealdealCache>> { { 
            this._sumMode.ToString(), deal => (deal != null) && DealFilter(deal)
         } }, new Dictionary<string, Func<string, ISpotRealdealCache, string>> { { this._sumMode.ToString(), new Func<string, ISpotRealdealCache, string>(this.GroupEvent) } }, null, 0x3e8, true)
                    {
                        InsertDataReverse = true,
                        FixSelectedRow = true
                    };
                    this._spotDealCacheView.CacheViewLoad();
                }
                else
                {
                    this._spotDealCacheView.RefreshFromCache();
                }
            }
            // Column visibility is reapplied after binding so the InsID column follows IsShowInsNo
            // whichever controller is active.
            if (this.tlsEntrust.Columns["InsID"] != null)
            {
                this.tlsEntrust.Columns["InsID"].Visible = this.IsShowInsNo;
            }
        }

        /// <summary>
        /// Returns the group label for a deal, and deals with equal labels share a group. Under
        /// ReportCodeAndEntrustDirect, code 600000 with direction 1 gives "证券:600000 方向:1". None
        /// and any unknown key fall through to the realdeal serial number, so each deal becomes its
        /// own group.
        /// </summary>
        public string GroupEvent(string groupType, ISpotRealdealCache cache)
        {
            if (groupType == EntrustSumMode.EntrustSerialNo.ToString())
            {
                return ("委托流水号:" + cache.EntrustSerialNo.ToString());
            }
            if (groupType == EntrustSumMode.EntrustBatchNo.ToString())
            {
                return ("委托批号:" + cache.BatchSerialNo.ToString());
            }
            if (groupType == EntrustSumMode.ReportCodeAndEntrustDirect.ToString())
            {
                return ("证券:" + cache.ReportCode + " 方向:" + cache.EntrustDirection.ToString());
            }
            if (groupType == EntrustSumMode.FundIdAndReportCodeAndEntrustDirect.ToString())
            {
                return ("基金:" + cache.FundId + " 证券:" + cache.ReportCode + " 方向:" + cache.EntrustDirection.ToString());
            }
            return ("成交流水号:" + cache.RealdealSerialNo.ToString());
        }

        /// <summary>
        /// Produces the same labels for Rzrq deals, so both data sources group alike under each sum
        /// mode.
        /// </summary>
        public string GroupEvent(string groupType, IRzrqRealdealCache cache)
        {
            if (groupType == EntrustSumMode.EntrustSerialNo.ToString())
            {
                return ("委托流水号:" + cache.EntrustSerialNo.ToString());
            }
            if (groupType == EntrustSumMode.EntrustBatchNo.ToString())
            {
                return ("委托批号:" + cache.BatchSerialNo.ToString());
            }
            if (groupType == EntrustSumMode.ReportCodeAndEntrustDirect.ToString())
            {
                return ("证券:" + cache.ReportCode + " 方向:" + cache.EntrustDirection.ToString());
            }
            if (groupType == EntrustSumMode.FundIdAndReportCodeAndEntrustDirect.ToString())
            {
                return ("基金:" + cache.FundId + " 证券:" + cache.ReportCode + " 方向:" + cache.EntrustDirection.ToString());
            }
            return ("成交流水号:" + cache.RealdealSerialNo.ToString());
        }

        /// <summary>
        /// Designer layout. The tree builds parent/child rows from RealDealSerialNo and ParentID,
        /// and its columns bind by FieldName. The context menu gives the query and reset actions,
        /// the pager starts hidden, and the entrust-serial-number radio starts checked until Load
        /// applies the saved mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.tlsEntrust = new OTreeList();
            this.colDealNo = new OTreeListColumn();
            this.colDealTime = new OTreeListColumn();
            this.colStockCode = new OTreeListColumn();
            this.colStockName = new OTreeListColumn();
            this.colEntrustDirection = new OTreeListColumn();
            this.colDealPrice = new OTreeListColumn();
            this.colDealNum = new OTreeListColumn();
            this.colDealBalance = new OTreeListColumn();
            this.colEntrustNo = new OTreeListColumn();
            this.colEntrustBatchNo = new OTreeListColumn();
            this.colInsID = new OTreeListColumn();
            this.colFundName = new OTreeListColumn();
            this.colAssetName = new OTreeListColumn();
            this.colCombiName = new OTreeListColumn();
            this.colMarketName = new OTreeListColumn();
            this.colTotalFee = new OTreeListColumn();
            this.colBoardBlockType = new OTreeListColumn();
            this.context = new OContextMenuStrip(this.components);
            this.btnRightQuery = new ToolStripMenuItem();
            this.btnReset = new ToolStripMenuItem();
            this.oPanel1 = new OPanel();
            this.pageControl1 = new PageControl();
            this.oPanel2 = new OPanel();
            this.chkAlgo = new OCheckBox();
            this.rbtNone = new ORadioButton();
            this.rbtFundIdAndReportCodeAndEntrustDirect = new ORadioButton();
            this.rbtReportCodeAndEntrustDirect = new ORadioButton();
            this.rbtEntrustBatchNo = new ORadioButton();
            this.rbtEntrustSerialNo = new ORadioButton();
            this.oSeparateLabel1 = new OSeparateLabel();
            ((ISupportInitialize) this.tlsEntrust).BeginInit();
            this.context.SuspendLayout();
            this.oPanel1.SuspendLayout();
            this.oPanel2.SuspendLayout();
            base.SuspendLayout();
            this.tlsEntrust.Columns.AddRange(new TreeListColumn[] { this.colDealNo, this.colDealTime, this.colStockCode, this.colStockName, this.colEntrustDirection, this.colDealPrice, this.colDealNum, this.colDealBalance, this.colEntrustNo, this.colEntrustBatchNo, this.colInsID, this.colFundName, this.colAssetName, this.colCombiName, this.colMarketName, this.colTotalFee, this.colBoardBlockType });
            this.tlsEntrust.ContextMenuStrip = this.context;
            this.tlsEntrust.Dock = DockStyle.Fill;
            this.tlsEntrust.FixedLineWidth = 1;
            this.tlsEntrust.Font = new Font("微软雅黑", 9f);
            this.tlsEntrust.KeyFieldName = "RealDealSerialNo";
            this.tlsEntrust.Location = new Point(0, 0);
            this.tlsEntrust.Name = "tlsEntrust";
            this.tlsEntrust.NodeDoubleClick = false;
            this.tlsEntrust.NodeDoubleClickExpaned = true;
            this.tlsEntrust.OptionsBehavior.AutoNodeHeight = false;
            this.tlsEntrust.OptionsBehavior.Editable = false;
            this.tlsEntrust.OptionsBehavior.EnableFiltering = true;
            this.tlsEntrust.OptionsFilter.FilterMode = FilterMode.Smart;
            this.tlsEntrust.OptionsPrint.AutoRowHeight = false;
            this.tlsEntrust.OptionsPrint.AutoWidth = false;
            this.tlsEntrust.OptionsPrint.PrintHorzLines = false;
            this.tlsEntrust.OptionsPrint.PrintVertLines = false;
            this.tlsEntrust.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.tlsEntrust.OptionsSelection.MultiSelect = true;
            this.tlsEntrust.OptionsView.AutoWidth = false;
            this.tlsEntrust.OptionsView.EnableAppearanceEvenRow = true;
            this.tlsEntrust.OptionsView.EnableAppearanceOddRow = true;
            this.tlsEntrust.OptionsView.ShowFocusedFrame = false;
            this.tlsEntrust.OptionsView.ShowHorzLines = false;
            this.tlsEntrust.OptionsView.ShowIndicator = false;
            this.tlsEntrust.OptionsView.ShowVertLines = false;
            this.tlsEntrust.ParentFieldName = "ParentID";
            this.tlsEntrust.RestoreNodeData = false;
            this.tlsEntrust.SetFocusedNoded = false;
            this.tlsEntrust.Size = new Size(0x400, 0x183);
            this.tlsEntrust.TabIndex = 0;
            this.tlsEntrust.UseDisabledStatePainter = false;
            this.colDealNo.Caption = "成交序号";
            this.colDealNo.FieldName = "DealNo";
            this.colDealNo.IsCustomImageColumn = false;
            this.colDealNo.Name = "colDealNo";
            this.colDealNo.OptionsColumn.AllowEdit = false;
            this.colDealNo.Visible = true;
            this.colDealNo.VisibleIndex = 0;
            this.colDealNo.Width = 90;
            this.colDealTime.Caption = "成交时间";
            this.colDealTime.FieldName = "DealTime";
            this.colDealTime.IsCustomImageColumn = false;
            this.colDealTime.Name = "colDealTime";
            this.colDealTime.OptionsColumn.AllowEdit = false;
            this.colDealTime.Visible = true;
            this.colDealTime.VisibleIndex = 1;
            this.colDealTime.Width = 90;
            this.colStockCode.Caption = "证券代码";
            this.colStockCode.FieldName = "StockCode";
            this.colStockCode.IsCustomImageColumn = false;
            this.colStockCode.Name = "colStockCode";
            this.colStockCode.OptionsColumn.AllowEdit = false;
            this.colStockCode.Visible = true;
            this.colStockCode.VisibleIndex = 2;
            this.colStockCode.Width = 90;
            this.colStockName.Caption = "证券名称";
            this.colStockName.FieldName = "StockName";
            this.colStockName.IsCustomImageColumn = false;
            this.colStockName.Name = "colStockName";
            this.colStockName.OptionsColumn.AllowEdit = false;
            this.colStockName.Visible = true;
            this.colStockName.VisibleIndex = 3;
            this.colStockName.Width = 90;
            this.colEntrustDirection.Caption = "委托方向";
            this.colEntrustDirection.FieldName = "EntrustDirection";
            this.colEntrustDirection.IsCustomImageColumn = false;
            this.colEntrustDirection.Name = "colEntrustDirection";
            this.colEntrustDirection.OptionsColumn.AllowEdit = false;
            this.colEntrustDirection.Visible = true;
            this.colEntrustDirection.VisibleIndex = 4;
            this.colEntrustDirection.Width = 90;
            this.colDealPrice.Caption = "成交价格";
            this.colDealPrice.FieldName = "DealPrice";
            this.colDealPrice.IsCustomImageColumn = false;
            this.colDealPrice.Name = "colDealPrice";
            this.colDealPrice.OptionsColumn.AllowEdit = false;
            this.colDealPrice.Visible = true;
            this.colDealPrice.VisibleIndex = 5;
            this.colDealPrice.Width = 90;
            this.colDealNum.Caption = "成交数量";
            this.colDealNum.FieldName = "DealNum";
            this.colDealNum.IsCustomImageColumn = false;
            this.colDealNum.Name = "colDealNum";
            this.colDealNum.OptionsColumn.AllowEdit = false;
            this.colDealNum.Visible = true;
            this.colDealNum.VisibleIndex = 6;
            this.colDealNum.Width = 90;
            this.colDealBalance.Caption = "成交金额";
            this.colDealBalance.FieldName = "DealBalance";
            this.colDealBalance.IsCustomImageColumn = false;
            this.colDealBalance.Name = "colDealBalance";
            this.colDealBalance.OptionsColumn.AllowEdit = false;
            this.colDealBalance.Visible = true;
            this.colDealBalance.VisibleIndex = 7;
            this.colDealBalance.Width = 90;
            this.colEntrustNo.Caption = "委托序号";
            this.colEntrustNo.FieldName = "EntrustNo";
            this.colEntrustNo.IsCustomImageColumn = false;
            this.colEntrustNo.Name = "colEntrustNo";
            this.colEntrustNo.OptionsColumn.AllowEdit = false;
            this.colEntrustNo.Visible = true;
            this.colEntrustNo.VisibleIndex = 8;
            this.colEntrustNo.Width = 90;
            this.colEntrustBatchNo.Caption = "委托批号";
            this.colEntrustBatchNo.FieldName = "EntrustBatchNo";
            this.colEntrustBatchNo.IsCustomImageColumn = false;
            this.colEntrustBatchNo.Name = "colEntrustBatchNo";
            this.colEntrustBatchNo.OptionsColumn.AllowEdit = false;
            this.colEntrustBatchNo.Visible = true;
            this.colEntrustBatchNo.VisibleIndex = 9;
            this.colEntrustBatchNo.Width = 90;
            this.colInsID.Caption = "指令序号";
            this.colInsID.FieldName = "InsID";
            this.colInsID.IsCustomImageColumn = false;
            this.colInsID.Name = "colInsID";
            this.colInsID.OptionsColumn.AllowEdit = false;
            this.colInsID.Visible = true;
            this.colInsID.VisibleIndex = 10;
            this.colInsID.Width = 90;
            this.colFundName.Caption = "购买日期";
            this.colFundName.FieldName = "FundName";
            this.colFundName.IsCustomImageColumn = false;
            this.colFundName.Name = "colFundName";
            this.colFundName.OptionsColumn.AllowEdit = false;
            this.colFundName.Visible = true;
            this.colFundName.VisibleIndex = 11;
            this.colFundName.Width = 90;
            this.colAssetName.Caption = "证券";
            this.colAssetName.FieldName = "AssetName";
            this.colAssetName.IsCustomImageColumn = false;
            this.colAssetName.Name = "colAssetName";
            this.colAssetName.OptionsColumn.AllowEdit = false;
            this.colAssetName.Visible = true;
            this.colAssetName.VisibleIndex = 12;
            this.colAssetName.Width = 90;
            this.colCombiName.Caption = "投资组";
            this.colCombiName.FieldName = "CombiName";
            this.colCombiName.IsCustomImageColumn = false;
            this.colCombiName.Name = "colCombiName";
            this.colCombiName.OptionsColumn.AllowEdit = false;
            this.colCombiName.Visible = true;
            this.colCombiName.VisibleIndex = 13;
            this.colCombiName.Width = 90;
            this.colMarketName.Caption = "交易市场";
            this.colMarketName.FieldName = "MarketName";
            this.colMarketName.IsCustomImageColumn = false;
            this.colMarketName.Name = "colMarketName";
            this.colMarketName.OptionsColumn.AllowEdit = false;
            this.colMarketName.Visible = true;
            this.colMarketName.VisibleIndex = 14;
            this.colMarketName.Width = 90;
            this.colTotalFee.Caption = "总费用";
            this.colTotalFee.FieldName = "TotalFee";
            this.colTotalFee.IsCustomImageColumn = false;
            this.colTotalFee.Name = "colTotalFee";
            this.colTotalFee.OptionsColumn.AllowEdit = false;
            this.colTotalFee.Visible = true;
            this.colTotalFee.VisibleIndex = 15;
            this.colBoardBlockType.Caption = "所属版块";
            this.colBoardBlockType.FieldName = "BoardBlockType";
            this.colBoardBlockType.IsCustomImageColumn = false;
            this.colBoardBlockType.Name = "colBoardBlockType";
            this.colBoardBlockType.OptionsColumn.AllowEdit = false;
            this.colBoardBlockType.Visible = true;
            this.colBoardBlockType.VisibleIndex = 0x10;
            this.context.DropShadowEnabled = false;
            this.context.Font = new Font("微软雅黑", 9f);
            this.context.Items.AddRange(new ToolStripItem[] { this.btnRightQuery, this.btnReset });
            this.context.Name = "context";
            this.context.Size = new Size(0x7d, 0x30);
            this.btnRightQuery.Name = "btnRightQuery";
            this.btnRightQuery.Size = new Size(0x7c, 0x16);
            this.btnRightQuery.Text = "高亮显示查询";
            this.btnRightQuery.Click += new EventHandler(this.btnRightQuery_Click);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new Size(0x7c, 0x16);
            this.btnReset.Text = "重置查询条件";
            this.btnReset.Click += new EventHandler(this.btnReset_Click);
            this.oPanel1.BackColorStyle = PnlBackColorEnum.TopWhite;
            this.oPanel1.Controls.Add(this.pageControl1);
            this.oPanel1.Controls.Add(this.oPanel2);
            this.oPanel1.Controls.Add(this.rbtNone);
            this.oPanel1.Controls.Add(this.rbtFundIdAndReportCodeAndEntrustDirect);
            this.oPanel1.Controls.Add(this.rbtReportCodeAndEntrustDirect);
            this.oPanel1.Controls.Add(this.rbtEntrustBatchNo);
            this.oPanel1.Controls.Add(this.rbtEntrustSerialNo);
            this.oPanel1.Dock = DockStyle.Bottom;
            this.oPanel1.Location = new Point(0, 0x183);
            this.oPanel1.Name = "oPanel1";
            this.oPanel1.Size = new Size(0x400, 0x23);
            this.oPanel1.TabIndex = 1;
            this.pageControl1.BackColorStyle = OUserControl.UserctrlBackColorEnums.TopWhite;
            this.pageControl1.Dock = DockStyle.Right;
            this.pageControl1.Location = new Point(0x318, 0);
            this.pageControl1.Name = "pageControl1";
            this.pageControl1.PageCount = null;
            this.pageControl1.PageCurrent = null;
            this.pageControl1.Size = new Size(0xe8, 0x23);
            this.pageControl1.TabIndex = 10;
            this.pageControl1.Visible = false;
            this.oPanel2.BackColorStyle = PnlBackColorEnum.TopWhite;
            this.oPanel2.Controls.Add(this.chkAlgo);
            this.oPanel2.Dock = DockStyle.Left;
            this.oPanel2.Location = new Point(660, 0);
            this.oPanel2.Name = "oPanel2";
            this.oPanel2.Padding = new Padding(0, 3, 0, 3);
            this.oPanel2.Size = new Size(0x7e, 0x23);
            this.oPanel2.TabIndex = 11;
            this.chkAlgo.AutoSize = false;
            this.chkAlgo.CheckBoxColorStyle = OCheckBoxColorStyle.TopWhite;
            this.chkAlgo.Location = new Point(3, 8);
            this.chkAlgo.Name = "chkAlgo";
            this.chkAlgo.Size = new Size(120, 0x13);
            this.chkAlgo.TabIndex = 13;
            this.chkAlgo.Text = "显示算法子母单";
            this.chkAlgo.UseVisualStyleBackColor = false;
            this.chkAlgo.CheckedChanged += new EventHandler(this.chkAlgo_CheckedChanged);
            this.rbtNone.AutoSize = false;
            this.rbtNone.BackColor = Color.FromArgb(0x1f, 0x1f, 0x1f);
            this.rbtNone.BackColorStyle = RadioBtnStyleEnum.TopMenu;
            this.rbtNone.Dock = DockStyle.Left;
            this.rbtNone.Font = new Font("微软雅黑", 9f);
            this.rbtNone.Location = new Point(580, 0);
            this.rbtNone.Margin = new Padding(10, 3, 20, 3);
            this.rbtNone.Name = "rbtNone";
            this.rbtNone.Padding = new Padding(9, 0, 0, 0);
            this.rbtNone.RadioStyle = ORadioButtonStyle.TradeWhite;
            this.rbtNone.Size = new Size(0x50, 0x23);
            this.rbtNone.TabIndex = 9;
            this.rbtNone.Text = "不查询";
            this.rbtNone.UseVisualStyleBackColor = false;
            this.rbtFundIdAndReportCodeAndEntrustDirect.AutoSize = false;
            this.rbtFundIdAndReportCodeAndEntrustDirect.BackColor = Color.FromArgb(0x1f, 0x1f, 0x1f);
            this.rbtFundIdAndReportCodeAndEntrustDirect.BackColorStyle = RadioBtnStyleEnum.TopMenu;
            this.rbtFundIdAndReportCodeAndEntrustDirect.Dock = DockStyle.Left;
            this.rbtFundIdAndReportCodeAndEntrustDirect.Font = new Font("微软雅黑", 9f);
            this.rbtFundIdAndReportCodeAndEntrustDirect.Location = new Point(400, 0);
            this.rbtFundIdAndReportCodeAndEntrustDirect.Margin = new Padding(10, 3, 20, 3);
            this.rbtFundIdAndReportCodeAndEntrustDirect.Name = "rbtFundIdAndReportCodeAndEntrustDirect";
            this.rbtFundIdAndReportCodeAndEntrustDirect.Padding = new Padding(9, 0, 0, 0);
            this.rbtFundIdAndReportCodeAndEntrustDirect.RadioStyle = ORadioButtonStyle.TradeWhite;
            this.rbtFundIdAndReportCodeAndEntrustDirect.Size = new Size(180, 0x23);
            this.rbtFundIdAndReportCodeAndEntrustDirect.TabIndex = 8;
            this.rbtFundIdAndReportCodeAndEntrustDirect.Text = "基金+证券+买卖方向";
            this.rbtFundIdAndReportCodeAndEntrustDirect.UseVisualStyleBackColor = false;
            this.rbtReportCodeAndEntrustDirect.AutoSize = false;
            this.rbtReportCodeAndEntrustDirect.BackColor = Color.FromArgb(0x1f, 0x1f, 0x1f);
            this.rbtReportCodeAndEntrustDirect.BackColorStyle = RadioBtnStyleEnum.TopMenu;
            this.rbtReportCodeAndEntrustDirect.Dock = DockStyle.Left;
            this.rbtReportCodeAndEntrustDirect.Font = new Font("微软雅黑", 9f);
            this.rbtReportCodeAndEntrustDirect.Location = new Point(260, 0);
            this.rbtReportCodeAndEntrustDirect.Margin = new Padding(10, 3, 20, 3);
            this.rbtReportCodeAndEntrustDirect.Name = "rbtReportCodeAndEntrustDirect";
            this.rbtReportCodeAndEntrustDirect.Padding = new Padding(9, 0, 0, 0);
            this.rbtReportCodeAndEntrustDirect.RadioStyle = ORadioButtonStyle.TradeWhite;
            this.rbtReportCodeAndEntrustDirect.Size = new Size(140, 0x23);
            this.rbtReportCodeAndEntrustDirect.TabIndex = 7;
            this.rbtReportCodeAndEntrustDirect.Text = "证券+买卖方向";
            this.rbtReportCodeAndEntrustDirect.UseVisualStyleBackColor = false;
            this.rbtEntrustBatchNo.AutoSize = false;
            this.rbtEntrustBatchNo.BackColor = Color.FromArgb(0x1f, 0x1f, 0x1f);
            this.rbtEntrustBatchNo.BackColorStyle = RadioBtnStyleEnum.TopMenu;
            this.rbtEntrustBatchNo.Dock = DockStyle.Left;
            this.rbtEntrustBatchNo.Font = new Font("微软雅黑", 9f);
            this.rbtEntrustBatchNo.Location = new Point(130, 0);
            this.rbtEntrustBatchNo.Margin = new Padding(10, 3, 20, 3);
            this.rbtEntrustBatchNo.Name = "rbtEntrustBatchNo";
            this.rbtEntrustBatchNo.Padding = new Padding(9, 0, 0, 0);
            this.rbtEntrustBatchNo.RadioStyle = ORadioButtonStyle.TradeWhite;
            this.rbtEntrustBatchNo.Size = new Size(130, 0x23);
            this.rbtEntrustBatchNo.TabIndex = 6;
            this.rbtEntrustBatchNo.Text = "交易所委托批号";
            this.rbtEntrustBatchNo.UseVisualStyleBackColor = false;
            this.rbtEntrustSerialNo.AutoSize = false;
            this.rbtEntrustSerialNo.BackColor = Color.FromArgb(0x1f, 0x1f, 0x1f);
            this.rbtEntrustSerialNo.BackColorStyle = RadioBtnStyleEnum.TopMenu;
            this.rbtEntrustSerialNo.Checked = true;
            this.rbtEntrustSerialNo.Dock = DockStyle.Left;
            this.rbtEntrustSerialNo.Font = new Font("微软雅黑", 9f);
            this.rbtEntrustSerialNo.Location = new Point(0, 0);
            this.rbtEntrustSerialNo.Margin = new Padding(10, 3, 20, 3);
            this.rbtEntrustSerialNo.Name = "rbtEntrustSerialNo";
            this.rbtEntrustSerialNo.Padding = new Padding(9, 0, 0, 0);
            this.rbtEntrustSerialNo.RadioStyle = ORadioButtonStyle.TradeWhite;
            this.rbtEntrustSerialNo.Size = new Size(130, 0x23);
            this.rbtEntrustSerialNo.TabIndex = 5;
            this.rbtEntrustSerialNo.TabStop = true;
            this.rbtEntrustSerialNo.Text = "委托流水号";
            this.rbtEntrustSerialNo.UseVisualStyleBackColor = false;
            this.oSeparateLabel1.Dock = DockStyle.Bottom;
            this.oSeparateLabel1.Location = new Point(0, 0x182);
            this.oSeparateLabel1.Name = "oSeparateLabel1";
            this.oSeparateLabel1.SeparateLine3 = OBorderColorStyle.TopComtainLine;
            this.oSeparateLabel1.Size = new Size(0x400, 1);
            this.oSeparateLabel1.TabIndex = 0x1d;
            this.oSeparateLabel1.UseBorderColorStyle = true;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.oSeparateLabel1);
            base.Controls.Add(this.tlsEntrust);
            base.Controls.Add(this.oPanel1);
            base.Name = "DealTreePanel";
            base.Size = new Size(0x400, 0x1a6);
            ((ISupportInitialize) this.tlsEntrust).EndInit();
            this.context.ResumeLayout(false);
            this.oPanel1.ResumeLayout(false);
            this.oPanel2.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Each radio switch raises this for the radio being checked and again for the one being
        /// unchecked. Since the handler reads all radios, the second call sees the same mode and
        /// the DataMatchType comparison skips it. If no radio is checked, it returns without
        /// changing anything.
        /// </summary>
        private void rbt_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbtEntrustSerialNo.Checked)
            {
                this._sumMode = EntrustSumMode.EntrustSerialNo;
            }
            else if (this.rbtEntrustBatchNo.Checked)
            {
                this._sumMode = EntrustSumMode.EntrustBatchNo;
            }
            else if (this.rbtReportCodeAndEntrustDirect.Checked)
            {
                this._sumMode = EntrustSumMode.ReportCodeAndEntrustDirect;
            }
            else if (this.rbtFundIdAndReportCodeAndEntrustDirect.Checked)
            {
                this._sumMode = EntrustSumMode.FundIdAndReportCodeAndEntrustDirect;
            }
            else
            {
                if (!this.rbtNone.Checked)
                {
                    return;
                }
                this._sumMode = EntrustSumMode.None;
            }
            // Stored so Close saves the mode and the next Load restores it.
            this._param.SumMode = this._sumMode;
            if (this._spotDealCacheView != null)
            {
                // Regrouping happens only when the mode actually changed; it passes the filter
                // again together with the matching GroupEvent overload.
                if (this._spotDealCacheView.DataMatchType != this._sumMode.ToString())
                {
                    this._spotDealCacheView.DataMatchType = this._sumMode.ToString();
                    this._spotDealCacheView.RefreshGroupViewNow(deal => (deal != null) && DealFilter(deal), new Func<string, ISpotRealdealCache, string>(this.GroupEvent));
                }
            }
            else if (this._rzrqDealCacheView != null)
            {
                // The margin controller regroups the same way, with its own filter and grouping.
                if (this._rzrqDealCacheView.DataMatchType != this._sumMode.ToString())
                {
                    this._rzrqDealCacheView.DataMatchType = this._sumMode.ToString();
                    this._rzrqDealCacheView.RefreshGroupViewNow(deal => (deal != null) && DealFilter(deal), new Func<string, IRzrqRealdealCache, string>(this.GroupEvent));
                }
            }
            else
            {
                // Without a controller, the current data source is built.
                this.EntrustDataSource();
            }
        }

        /// <summary>
        /// Checks the radio for the given mode. A mode with no radio leaves the radios as they are,
        /// but it is still stored.
        /// </summary>
        private void Setrbt(EntrustSumMode summode)
        {
            if (summode == EntrustSumMode.EntrustSerialNo)
            {
                this.rbtEntrustSerialNo.Checked = true;
            }
            else if (summode == EntrustSumMode.EntrustBatchNo)
            {
                this.rbtEntrustBatchNo.Checked = true;
            }
            else if (summode == EntrustSumMode.ReportCodeAndEntrustDirect)
            {
                this.rbtReportCodeAndEntrustDirect.Checked = true;
            }
            else if (summode == EntrustSumMode.FundIdAndReportCodeAndEntrustDirect)
            {
                this.rbtFundIdAndReportCodeAndEntrustDirect.Checked = true;
            }
            else if (summode == EntrustSumMode.None)
            {
                this.rbtNone.Checked = true;
            }
            this._sumMode = summode;
        }

        /// <summary>
        /// Called by the auto-run service. Only the spot controller is paged. The page count is a
        /// ceiling, so 25 groups with a page size of 10 shows 3 pages; when the controller is not
        /// page-sliced, the pager is hidden.
        /// </summary>
        private void RefreshPageView()
        {
            if (this._spotDealCacheView == null)
            {
                return;
            }
            if (this._spotDealCacheView.IsPageSliced)
            {
                this.pageControl1.Visible = true;
                this.pageControl1.PageCurrent = string.Format("第{0}页", this._spotDealCacheView.PageIndex);
                int pageCount = (int)decimal.Ceiling((decimal)this._spotDealCacheView.GroupDataCount / (decimal)this._spotDealCacheView.PageSize);
                this.pageControl1.PageCount = string.Format("共{0}页", pageCount);
            }
            else
            {
                this.pageControl1.Visible = false;
            }
        }

        /// <summary>
        /// Jumps to page 1; page indexes start at 1 in these handlers.
        /// </summary>
        private void pageControl1_PageHeadLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this._spotDealCacheView.PageIndex = 1;
        }

        /// <summary>
        /// Stops at page 1, so clicking left on the first page does nothing.
        /// </summary>
        private void pageControl1_PageLeftClicked(object sender, EventArgs e)
        {
            if (this._spotDealCacheView.PageIndex > 1)
            {
                this._spotDealCacheView.PageIndex -= 1;
            }
        }

        /// <summary>
        /// Steps right only below the ceiling page count, so with 3 pages a click on page 3 does
        /// nothing.
        /// </summary>
        private void pageControl1_PageRightClicked(object sender, EventArgs e)
        {
            int pageCount = (int)decimal.Ceiling((decimal)this._spotDealCacheView.GroupDataCount / (decimal)this._spotDealCacheView.PageSize);
            if (this._spotDealCacheView.PageIndex < pageCount)
            {
                this._spotDealCacheView.PageIndex += 1;
            }
        }

        /// <summary>
        /// Jumps to the ceiling page count; with no groups that count is 0, and PageIndex becomes
        /// 0.
        /// </summary>
        private void pageControl1_PageTailLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            int pageCount = (int)decimal.Ceiling((decimal)this._spotDealCacheView.GroupDataCount / (decimal)this._spotDealCacheView.PageSize);
            this._spotDealCacheView.PageIndex = pageCount;
        }

        /// <summary>
        /// Changes only the column captions; a column that is absent is skipped.
        /// </summary>
        public void SetDisplayName(string fundName, string assetName, string combiName)
        {
            if (this.tlsEntrust.Columns["FundName"] != null)
            {
                this.tlsEntrust.Columns["FundName"].Caption = fundName;
            }
            if (this.tlsEntrust.Columns["AssetName"] != null)
            {
                this.tlsEntrust.Columns["AssetName"].Caption = assetName;
            }
            if (this.tlsEntrust.Columns["CombiName"] != null)
            {
                this.tlsEntrust.Columns["CombiName"].Caption = combiName;
            }
        }

        /// <summary>
        /// Finds the strategy whose SchemeCode equals ShcemeCode. Only trade interface types 13 or
        /// 127 select the Rzrq source; a missing or null strategy falls back to spot.
        /// </summary>
        private bool IsRzrq()
        {
            ISpotStrategyCache strategy = GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotStrategy.GetAll().Find(p => p.SchemeCode == ShcemeCode);
            if (strategy != null && !strategy.IsNull())
            {
                if (strategy.TradeInterfaceType == 13 || strategy.TradeInterfaceType == 127)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ignored once the panel is disposing or disposed. Otherwise the wait cursor is cleared
        /// before the exception dialog opens, so the cursor does not stay busy behind it.
        /// </summary>
        void IDealPanelView.OnError(Exception exception)
        {
            if (!this.IsDisposed && !this.Disposing)
            {
                this.DealCursor(false);
                OMsgBoxUtility.ShowException(base.FindForm(), exception, true);
            }
        }

        void IDealPanelView.RefreshViewNow()
        {
            if (!this.IsDisposed && !this.Disposing)
            {
                this.RefreshView();
            }
        }

        void IDealPanelView.BeginUpdate()
        {
            if (!this.IsDisposed && !this.Disposing)
            {
                this.DealCursor(true);
            }
        }

        /// <summary>
        /// When called from another thread, it re-queues itself on the UI thread with BeginInvoke;
        /// the re-entry checks disposal again before it resets the cursor.
        /// </summary>
        void IDealPanelView.EndUpdate()
        {
            if (this.Disposing || this.IsDisposed)
            {
                return;
            }
            if (base.InvokeRequired)
            {
                base.BeginInvoke(new Action(((IDealPanelView)this).EndUpdate));
            }
            else
            {
                this.DealCursor(false);
            }
        }

        /// <summary>
        /// Only stores the flag; DealFilter and Load use isShowChkAlgo for the algo checkbox.
        /// </summary>
        public bool ShowAlgorDeal
        {
            get
            {
                return this.showAlgorDealCheckbox;
            }
            set
            {
                this.showAlgorDealCheckbox = value;
            }
        }

        /// <summary>
        /// Read by DealFilter on each refresh and handed to the query dialog, so a change shows
        /// after the next refresh.
        /// </summary>
        [Category("业务控件扩展属性"), Description("获取或设置委托面板的市场编号，多个市场编号以逗号隔开，如1,2表示上交所和深交所")]
        public string MarketNoList
        {
            get
            {
                return this._marketNoList;
            }
            set
            {
                this._marketNoList = value;
            }
        }

        /// <summary>
        /// Unless isFixOrder is already true, the setter appends the text of
        /// TradeInterfaceTypeDef.双边报价 as one more token when it is missing; "1,5" gains one extra
        /// token. IsFixOrder must therefore be set before this property for the append to be
        /// skipped.
        /// </summary>
        [Category("业务控件扩展属性"), DefaultValue(""), Description("获取或设置加载数据过滤 菜单编号")]
        public string MenuIdList
        {
            get
            {
                return this._menuIdList;
            }
            set
            {
                this._menuIdList = value;
                if (!isFixOrder)
                {
                    if (!this._menuIdList.Split(new char[] { ',' }).Contains(TradeInterfaceTypeDef.双边报价.ToString()))
                    {
                        this._menuIdList += "," + TradeInterfaceTypeDef.双边报价.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Handed only to the query dialog.
        /// </summary>
        [Category("业务控件扩展属性"), Description("获取或设置委托面板的类型编号，多个市场编号以逗号隔开，如1,2表示上交所和深交所")]
        public string SockTypeList
        {
            get
            {
                return this._sockTypeList;
            }
            set
            {
                this._sockTypeList = value;
            }
        }

        /// <summary>
        /// Forwarded to the tree. It is also the prefix of the settings key used by Load and Close.
        /// </summary>
        [Description(" TreeListName名称，必须全局唯一。命名规则：模块名_表格名，不能出现文件名不支持的字符。如期货自由交易下的合约行情，命名为：FutureTrade_ContractQuote")]
        public string TreeListName
        {
            get
            {
                return this.tlsEntrust.TreeListName;
            }
            set
            {
                if (this.tlsEntrust.TreeListName != value)
                {
                    this.tlsEntrust.TreeListName = value;
                }
            }
        }

        /// <summary>
        /// Hides or shows the batch-number radio; the stored sum mode is not changed.
        /// </summary>
        [Browsable(true), Category("业务控件扩展属性"), Description("是否显示汇总面板-按委托批号汇总")]
        public bool ShowrbtEntrustBatchNo
        {
            get
            {
                return this.showrbtEntrustBatchNo;
            }
            set
            {
                this.showrbtEntrustBatchNo = value;
                this.rbtEntrustBatchNo.Visible = this.showrbtEntrustBatchNo;
            }
        }

        /// <summary>
        /// Hides or shows the whole bottom bar (radios, algo checkbox, pager) together with its
        /// separator line.
        /// </summary>
        [Category("业务控件扩展属性"), Description("是否显示汇总面板"), Browsable(true)]
        public bool CommonShowPnlSum
        {
            get
            {
                return this.commonShowPanelSum;
            }
            set
            {
                this.commonShowPanelSum = value;
                this.oPanel1.Visible = this.commonShowPanelSum;
                this.oSeparateLabel1.Visible = this.commonShowPanelSum;
            }
        }

        [Category("业务控件扩展属性"), Description("是否绘制表格头部横线")]
        public bool IsDrawHeaderLine
        {
            get
            {
                return this.isDrawHeaderLine;
            }
            set
            {
                this.isDrawHeaderLine = value;
            }
        }

        [Category("业务控件扩展属性"), Description("是否绘制表格头部两边渐变线条")]
        public bool IsDrawHeaderLine2
        {
            get
            {
                return this.isDrawHeaderLine2;
            }
            set
            {
                this.isDrawHeaderLine2 = value;
            }
        }

        /// <summary>
        /// Switches DealFilter from the operator check to the advice-record rules.
        /// </summary>
        [DefaultValue(false)]
        public bool IsAdvice
        {
            get
            {
                return this.isAdvice;
            }
            set
            {
                this.isAdvice = value;
            }
        }

        /// <summary>
        /// Read by the MenuIdList setter, so it must be set before MenuIdList.
        /// </summary>
        [DefaultValue(false)]
        public bool IsFixOrder
        {
            get
            {
                return this.isFixOrder;
            }
            set
            {
                this.isFixOrder = value;
            }
        }

        /// <summary>
        /// Chooses which side of the fund and asset manage-type rules DealFilter keeps in advice
        /// mode.
        /// </summary>
        [DefaultValue(false)]
        public bool IsAdviceDecide
        {
            get
            {
                return this.isAdviceDecide;
            }
            set
            {
                this.isAdviceDecide = value;
            }
        }

        /// <summary>
        /// Applied at once outside design mode; EntrustDataSource and GetColumsName reapply it
        /// after binding.
        /// </summary>
        public bool IsShowInsNo
        {
            get
            {
                return this.isShowInsNo;
            }
            set
            {
                this.isShowInsNo = value;
                if (!AMF.Common.FormHelper.IsDesignMode() && (this.tlsEntrust.Columns["InsID"] != null))
                {
                    this.tlsEntrust.Columns["InsID"].Visible = this.isShowInsNo;
                }
            }
        }

        /// <summary>
        /// Toggles the column found under the key "BatchSerialNo" when that lookup returns one.
        /// </summary>
        public bool IsShowEntrustBatchNo
        {
            get
            {
                return this.isShowEntrustBatchNo;
            }
            set
            {
                this.isShowEntrustBatchNo = value;
                if (!AMF.Common.FormHelper.IsDesignMode() && (this.tlsEntrust.Columns["BatchSerialNo"] != null))
                {
                    this.tlsEntrust.Columns["BatchSerialNo"].Visible = this.isShowEntrustBatchNo;
                }
            }
        }

        [DefaultValue(ShowIns.All), Description("是否显示包含带指令序号的数据"), Category("业务控件扩展属性")]
        public ShowIns ShowInsType
        {
            get
            {
                return this.showIns;
            }
            set
            {
                this.showIns = value;
            }
        }

        [DefaultValue(ShowScheme.All), Description("是否显示包含带策略序号的数据"), Category("业务控件扩展属性")]
        public ShowScheme ShowSchemeType
        {
            get
            {
                return this.showScheme;
            }
            set
            {
                this.showScheme = value;
            }
        }

        /// <summary>
        /// Read by DealFilter at the next refresh; setting it does not refilter by itself.
        /// </summary>
        [Category("业务控件扩展属性"), Description("指令过滤方式：不过滤，仅显示有指令的委托，仅显示无指令的委托")]
        public InsFilter InsFilter
        {
            get
            {
                return this._insFilter;
            }
            set
            {
                this._insFilter = value;
            }
        }

        /// <summary>
        /// Applies only while the algo checkbox is hidden or turned off through IsShowChkAlgo.
        /// </summary>
        [Category("业务控件扩展属性"), Description("策略过滤方式：不过滤，仅显示策略下达的委托，仅显示非策略下达的委托")]
        public StrategyFilter StrategyFilter
        {
            get
            {
                return this._strategyFilter;
            }
            set
            {
                this._strategyFilter = value;
            }
        }

        /// <summary>
        /// Only values above 0 filter; set it before a refresh for it to take effect.
        /// </summary>
        [Category("业务控件扩展属性"), Description("按照下单板所选的单元进行过滤")]
        public int FilterByAsset
        {
            get
            {
                return this.filterByAsset;
            }
            set
            {
                this.filterByAsset = value;
            }
        }

        [Category("业务控件扩展属性"), Description("按照下单板所选的组合进行过滤")]
        public int FilterByCombi
        {
            get
            {
                return this.filterByCombi;
            }
            set
            {
                this.filterByCombi = value;
            }
        }

        /// <summary>
        /// The setter stores the caller's list itself, so later edits to that list change the
        /// filter at the next refresh.
        /// </summary>
        [Description("按照下单板所选的投资组进行过滤"), Category("业务控件扩展属性")]
        public List<FundAssetEntity> FilterFundAssetIdList
        {
            get
            {
                return this._filterFundAssetIdList;
            }
            set
            {
                this._filterFundAssetIdList = value;
            }
        }

        /// <summary>
        /// 0 disables this condition.
        /// </summary>
        public int InsId
        {
            get
            {
                return this._insId;
            }
            set
            {
                this._insId = value;
            }
        }

        /// <summary>
        /// Setting it directly skips the change check in AsynInitInsDeal and triggers no refresh.
        /// </summary>
        [DefaultValue((object)null)]
        public List<int> InsIdList
        {
            get
            {
                return this._insIdList;
            }
            set
            {
                this._insIdList = value;
            }
        }

        /// <summary>
        /// Setting it directly does not re-evaluate IsRzrq; only AsynInitStrategyDeal switches the
        /// data source.
        /// </summary>
        public string ShcemeCode
        {
            get
            {
                return this._schemeCode;
            }
            set
            {
                this._schemeCode = value;
            }
        }

        /// <summary>
        /// Null or empty means any report code in DealFilter.
        /// </summary>
        public string ReportCode
        {
            get
            {
                return this._reportCode;
            }
            set
            {
                this._reportCode = value;
            }
        }

        /// <summary>
        /// 0 means any market.
        /// </summary>
        public int MarketNo
        {
            get
            {
                return this._marketNo;
            }
            set
            {
                this._marketNo = value;
            }
        }

        /// <summary>
        /// Expects pipe-separated direction codes.
        /// </summary>
        public string EntrustDirect
        {
            get
            {
                return this._entrustDirect;
            }
            set
            {
                this._entrustDirect = value;
            }
        }

        public string Status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        /// <summary>
        /// Setting it directly neither moves the radios nor regroups; Setrbt and rbt_CheckedChanged
        /// do.
        /// </summary>
        public EntrustSumMode SumMode
        {
            get
            {
                return this._sumMode;
            }
            set
            {
                this._sumMode = value;
            }
        }

        public EntustStatusFilter StatusFilter
        {
            get
            {
                return this._statusFilter;
            }
            set
            {
                this._statusFilter = value;
            }
        }

        /// <summary>
        /// Read in DealTreePanel_Load to show the checkbox and in DealFilter to choose between the
        /// checkbox and the strategy filter, so it must be set before Load.
        /// </summary>
        [Description("是否显示算法过滤"), DefaultValue(true), Browsable(true)]
        public bool IsShowChkAlgo
        {
            get
            {
                return this.isShowChkAlgo;
            }
            set
            {
                this.isShowChkAlgo = value;
            }
        }
    }
}
