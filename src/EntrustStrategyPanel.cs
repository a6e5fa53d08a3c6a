/*
 * Provides a WinForms panel that shows order (entrust) records in a grid, with status filter radio
 * buttons, a sum panel, and buttons and context-menu items for changing and cancelling orders. The
 * constructor creates an EntrustPresenter bound to this view outside design mode, records the
 * active skin, seeds the default status set, builds the controls and registers itself for skin
 * changes. Each time the panel becomes visible it refreshes the view through RefreshView and
 * reapplies the skin if the global skin changed while it was hidden. Most public properties only
 * store a field. Others forward to the grid control, or show and hide a button, its menu item and
 * its panel together so these stay in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AMF.BaseControlWF;
using AMF.BizControlWF.GridControls;
using AMF.Cache;
using AMF.Cache.EquityCache;
using AMF.Common;
using AMF.GlobalContext;
using AMF.QuotationService;
using AMF.Service.EQ;
using AMF.TaskWF;
using AMF.ThemeWF.Skin;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using HSUCF.Controls;
using O.BizControl.Rzrq;
using O.BizControl.Spot;
using O.EquityCommon;
using O.Menu.Trade.StrategyMonitor.Properties;

namespace O.Menu.Trade.StrategyMonitor
{
    /// <summary>
    /// 委托面板
    /// </summary>
    [DesignTimeVisible(true)]
    [ToolboxItem(true)]
    public partial class EntrustStrategyPanel : AMF.BaseControlWF.OUserControl, IEntrustPanelView
    {
        /// <summary>
        /// 扩展属性分类标记
        /// </summary>
        private const string CNS_COMMON_CATEGORY_PROPERTY = "业务控件扩展属性";
        /// <summary>
        /// Equals int.MinValue, the smallest possible Int32.
        /// </summary>
        public const int CNS_MINLINE = -2147483648; //分割线窗口最顶部

        #region 定义变量

        /// <summary>
        /// Assigned only outside design mode, so it stays null in the designer, and any code that
        /// reaches the presenter must not run there.
        /// </summary>
        private IEntrustPresenter _entrustPresenter;

        private CancelEntrustCom _cancelEntrust;
        private OneChangeClick _oneChangeClick;
        /// <summary>
        /// Field initializers run before the constructor body, so this singleton is fetched even in
        /// design mode, unlike the presenter.
        /// </summary>
        private DataBaseService _dbService = DataBaseService.GetInstance;
        private int _arbitrageId;

        /// <summary>
        /// 过滤单元
        /// </summary>
        private List<FundAssetEntity> _fundAssetid = new List<FundAssetEntity>();
        private List<char> cancelStatus = new List<char>();
        private AMF.QuotationService.IQuotationService _h5Service;

        /// <summary>
        /// Five status codes. A plain array is mutable, so editing it changes the set for every
        /// later reader in this instance.
        /// </summary>
        private char[] _unfinishedStatus = new char[] {'1', '2', '3', '4', '6'};

        // 可撤销状态
        private char[] _statusCancel = new char[] {'A', 'B', 'C', 'E', 'F'};

        // 现货委托缓存视图
        private OCacheViewController<EntrustEntity, ISpotEntrustCache> _entrustCacheView;

        /// <summary>
        /// Grouped counterpart of the spot view above, producing EntrustStrategySumEntity rows from
        /// the same spot entrust cache.
        /// </summary>
        private OCacheGroupViewController<EntrustStrategySumEntity, ISpotEntrustCache> _entrustSumCacheView;

        // 融资融券委托缓存视图
        private OCacheViewController<RzrqEntrustEntity, IRzrqEntrustCache> _rzrqEntrustCacheView;

        /// <summary>
        /// Grouped counterpart of the margin view above, producing RzrqEntrustSumEntity rows from
        /// the margin entrust cache.
        /// </summary>
        private OCacheGroupViewController<RzrqEntrustSumEntity, IRzrqEntrustCache> _rzrqEntrustSumCacheView;

        /// <summary>
        /// 现货委托排序（创建一次，重建视图时沿用）
        /// </summary>
        private SortFunc<EntrustEntity> EntrustSorter;

        /// <summary>
        /// 融资融券委托排序（创建一次，重建视图时沿用）
        /// </summary>
        private SortFunc<RzrqEntrustEntity> RzrqEntrustSorter;
        /// <summary>
        /// Starts empty and is filled by the constructor with six default status codes before
        /// InitializeComponent runs.
        /// </summary>
        private List<char> showStatus = new List<char>();
        private bool _isAllCancelOrder = true;
        /// <summary>
        /// The skin seen at construction, or at the last reapply. OnVisibleChanged compares it with
        /// the global skin to decide whether to repaint.
        /// </summary>
        private SkinNameEnum SkinName;

        private bool _isRzrq = false;
        /// <summary>
        /// Four status codes that share no member with _unfinishedStatus or the default showStatus
        /// set.
        /// </summary>
        private List<char> _statusRefuseWithdraw = new List<char>() {'5', '7', '8', '9' };
        private OrderMode _tradeMode;
        /// <summary>
        /// Read and written through DoubleCancelOrder. Confirmation stays on unless a caller turns
        /// it off.
        /// </summary>
        private bool _isDoubleCancelOrder = true; //默认二次确认
        private bool _isPercentChangePrice = true; //是否双击按价格百分比调价

        private bool _isBeforeCancelOrder = true; //默认选择委托状态前进行确认；

        /// <summary>
        /// Both tip flags start true and are exposed through the SuccessCanceOrderNeedTips and
        /// SuccessChangeOrderNeedTips properties.
        /// </summary>
        private bool _successCancelOrderNeedTips = true;
        private bool _successChangeOrderNeedTips = true;

        /// <summary>
        /// The four list fields start as empty strings, never null, so string operations on the
        /// stored values are valid until a caller assigns null.
        /// </summary>
        private string _marketNoList = String.Empty;
        private string _menuIdList = String.Empty;
        private string _menuId = String.Empty;
        private string _sockTypeList = String.Empty;
        [Description("是否显示指令序号字段")]
        private bool isShowInsNo = true;
        [Description("是否显示委托金额字段")]
        private bool isShowEntrustBalance;
        [Description("是否是投资建议")]
        private bool isAdvice;
        [Description("是否是订单交易")]
        private bool isFixOrder = false;

        [Description("是否是投资决策")]
        private bool isAdviceDecide;
        [Description("是否显示挂单相关字段")]
        private bool isPendingFieldShow;

        /// <summary>
        /// Defaults for the button and panel visibility properties. Only the setters push a value
        /// to the controls, so these defaults alone change nothing on screen.
        /// </summary>
        private bool isCommonShowBtnQuery;
        private bool isCommonShowBtnChange = true;
        private bool isCommonShowBtnChangeOne = false;
        private bool isCommonShowBtnCancel = true;
        private bool isCommonShowBtnCancelAll = true;
        private bool isCommonShowBtnCondition = true;
        private bool isCommonShowPnlFilter = true;
        private bool isCommonShowPnlSum = true;

        /// <summary>
        /// Builds the panel. Runtime-only setup is skipped in the designer, while the status set,
        /// the controls and the skin registration are created in both modes.
        /// </summary>
        public EntrustStrategyPanel()
        {
            // Keeps the designer from creating a presenter or reading the skin manager.
            if (!AMF.Common.FormHelper.IsDesignMode())
            {
                // The presenter is given this control as its IEntrustPanelView.
                _entrustPresenter = new EntrustPresenter(this);
                // Captured so that the first show after a skin switch can detect the change.
                SkinName = AMF.ThemeWF.Skin.OSkinManager.SkinName;
            }
            // These are the statuses shown by default. The set is the same as _unfinishedStatus plus
            // 'a', so the two lists are not interchangeable.
            showStatus.Add('1');
            showStatus.Add('2');
            showStatus.Add('3');
            showStatus.Add('4');
            showStatus.Add('6');
            showStatus.Add('a');
            // Creates the control fields. Until this returns, gvEntrust, btnQuery and the other
            // controls are null, so setters that touch them cannot run earlier.
            InitializeComponent();
            // Registers the panel with the skin registry so ChangeSkin can repaint it later.
            SkinRegisterControl.Instance.Register((Control)this);
        }

        /// <summary>
        /// 切换皮肤
        /// </summary>
        public void ChangeSkin()
        {
            // Applies the current global skin to this control and its children.
            SkinRegisterControl.ChangeSkin((Control)this);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // The base call comes first so that VisibleChanged subscribers are notified before the
            // refresh and skin work below.
            base.OnVisibleChanged(e);
            // In the designer there is no presenter, so neither the refresh nor the skin check may
            // run.
            if (FormHelper.IsDesignMode())
                return;
            if (this.Visible)
            {
                // Runs on every transition to visible, so the grid is refreshed each time the
                // panel is shown, not only the first time.
                this.RunHandlerNow(this.RefreshView);
                //判断当前皮肤是不是和面板的皮肤相同
                if(SkinName != OSkinManager.SkinName)
                {
                    ChangeSkin();
                    // Updated after reapplying, so a single skin switch is applied once. For
                    // example, the panel is built under skin A, the user switches to B while it is
                    // hidden, and it is shown again: ChangeSkin runs and SkinName becomes B, so
                    // the next show does nothing.
                    SkinName = OSkinManager.SkinName;
                }
            }
        }
        #endregion

        #region 外部属性

        /// <summary>
        /// 二次确认撤单
        /// </summary>
        public bool DoubleCancelOrder { get => _isDoubleCancelOrder; set => _isDoubleCancelOrder = value; }

        /// <summary>
        /// 双击挂单是否按照百分比改变价格
        /// </summary>
        public bool IsPercentChangePrice { get => _isPercentChangePrice; set => _isPercentChangePrice = value; }

        /// <summary>
        /// 选择委托状态前是否询问（含批量操作的委托列表确认）
        /// </summary>
        public bool BeforeCancelOrder { get => _isBeforeCancelOrder; set => _isBeforeCancelOrder = value; }

        /// <summary>
        /// TTS提示 撤单成功是否弹框提示
        /// </summary>
        public bool SuccessCanceOrderNeedTips { get => _successCancelOrderNeedTips; set => _successCancelOrderNeedTips = value; }

        /// <summary>
        /// TTS提示 改单成功是否弹框提示
        /// </summary>
        public bool SuccessChangeOrderNeedTips { get => _successChangeOrderNeedTips; set => _successChangeOrderNeedTips = value; }

        /// <summary>
        /// 获取或设置委托面板的市场编号，多个市场编号以逗号隔开，如1,2表示上交所和深交所
        /// </summary>
        [Category(CNS_COMMON_CATEGORY_PROPERTY)]
        [Description("获取或设置委托面板的市场编号，多个市场编号以逗号隔开，如1,2表示上交所和深交所")]
        public string MarketNoList { get => _marketNoList; set => _marketNoList = value; }

        /// <summary>
        /// 加载数据过滤，菜单编号
        /// </summary>
        [Category(CNS_COMMON_CATEGORY_PROPERTY)]
        [Description("获取或设置加载数据过滤 菜单编号")]
        public string MenuIdList
        {
            get { return _menuIdList; }
            set
            {
                _menuIdList = value;
                // When the condition fails, the value is stored exactly as given.
                if (!IsFixOrder && CommFunc.OpenTradeCommonRights())
                {
                    // The list is split on commas and each item must match the current menu ID
                    // exactly. With a list of "12,13" and a current ID of "1", there is no match,
                    // so the ID is appended after a comma.
                    if (!_menuIdList.Split(',').Contains(Resources.CurrMenuID))
                    {
                        // With an empty list the separator is omitted, so the result is just the
                        // current menu ID with no leading comma.
                        _menuIdList = _menuIdList + (_menuIdList.Length > 0 ? "," : "") + Resources.CurrMenuID;
                    }
                }
            }
        }

        /// <summary>
        /// 加载数据过滤，菜单编号
        /// </summary>
        [Category(CNS_COMMON_CATEGORY_PROPERTY)]
        [Description("获取或设置加载数据过滤 菜单编号")]
        public string MenuId { get { return _menuId; } set { _menuId = value; } }

        /// <summary>
        /// 获取或设置委托面板的证券类别，多个类别以逗号隔开
        /// </summary>
        [Category(CNS_COMMON_CATEGORY_PROPERTY)]
        [Description("获取或设置委托面板的证券类别，多个类别以逗号隔开")]
        public string SockTypeList { get => _sockTypeList; set => _sockTypeList = value; }

        /// <summary>
        /// 表格的名称，当假设多个表格时，绘制是根据表格名称进行识别绘制。
        /// 表格名称必须唯一，否则会出现相同表名的表格最终绘制的界面相同的情况
        /// </summary>
        [Description(" GridView名称，必须全局唯一。命名规则：模块名_表格名，不能出现文件名不支持的字符。如期货自由交易下的合约行情，命名为：FutureTrade_ContractQuote")]
        public string GridViewName { get { return this.gvEntrust.GridViewName; } set { if (this.gvEntrust.GridViewName != value) this.gvEntrust.GridViewName = value; } }

        /// <summary>
        /// 表格头部横线颜色
        /// </summary>
        [DefaultValue(typeof(Color), "255, 122, 1")]
        [Category(CNS_COMMON_CATEGORY_PROPERTY)]
        [Description("表格头部横线颜色")]
        [Browsable(true)]
        public Color GridHeaderLineColor { get { return this.gcEntrust.HeaderLineColor; } set { this.gcEntrust.HeaderLineColor = value; } }

        /// <summary>
        /// 表格头部两边渐变线条渐变颜色
        /// </summary>
        [DefaultValue(typeof(Color), "228, 228, 228")]
        [Category(CNS_COMMON_CATEGORY_PROPERTY)]
        [Description("表格头部两边渐变线条渐变颜色")]
        [Browsable(true)]
        public Color GridHeaderLineColor2 { get { return this.gcEntrust.HeaderLineColor2; } set { this.gcEntrust.HeaderLineColor2 = value; } }

        /// <summary>
        /// 是否显示指令序号字段
        /// </summary>
        public bool IsShowInsNo
        {
            get => isShowInsNo;
            set
            {
                isShowInsNo = value;
                // The column is looked up by name, and a missing column only skips the visibility
                // change. The flag is still stored either way.
                if (!AMF.Common.FormHelper.IsDesignMode() && this.gvEntrust.Columns["InsCode_ins"] != null)
                {
                    this.gvEntrust.Columns["InsCode_ins"].Visible = this.isShowInsNo;
                }
            }
        }

        /// <summary>
        /// 是否显示委托金额字段
        /// </summary>
        public bool IsShowEntrustBalance
        {
            get => isShowEntrustBalance;
            set
            {
                isShowEntrustBalance = value;
                // Same pattern as IsShowInsNo: the flag is always stored, and the EntrustBalance
                // column is updated only at runtime when it exists.
                if (!AMF.Common.FormHelper.IsDesignMode() && this.gvEntrust.Columns["EntrustBalance"] != null)
                {
                    this.gvEntrust.Columns["EntrustBalance"].Visible = this.isShowEntrustBalance;
                }
            }
        }

        /// <summary>
        /// 获取或设置委托面板是否应用于投资建议，默认值为False。如rc07（现货交易模块）为False，而rc06(投资建议)为True
        /// </summary>
        [DefaultValue(false)]
        public bool IsAdvice { get => isAdvice; set => isAdvice = value; }

        /// <summary>
        /// 表格是否用于订单交易
        /// </summary>
        [DefaultValue(false)]
        public bool IsFixOrder { get => isFixOrder; set => isFixOrder = value; }

        /// <summary>
        /// 获取或设置委托面板是否应用于投资决策，默认值为False。
        /// </summary>
        [DefaultValue(false)]
        public bool IsAdviceDecide { get => isAdviceDecide; set => isAdviceDecide = value; }

        /// <summary>
        /// 挂单相关显示字段
        /// </summary>
        [DefaultValue(false)]
        public bool ShowPendingField
        {
            get => isPendingFieldShow;
            set
            {
                isPendingFieldShow = value;
                // The layout is applied only at runtime, so in the designer the flag is stored
                // without changing any column.
                if (!FormHelper.IsDesignMode())
                {
                    ApplyPendingLayout();
                }
            }
        }

        /// <summary>
        /// 是否绘制表格头部横线，默认true，表格头部出现荧光蓝色横线
        /// </summary>
        [Description("是否绘制表格头部横线")]
        public bool IsDrawHeaderLine
        {
            // Has no backing field. The value lives on gcEntrust, as with IsDrawHeaderLine2 below.
            get => this.gcEntrust.IsDrawHeaderLine;
            set => this.gcEntrust.IsDrawHeaderLine = value;
        }

        /// <summary>
        /// 是否绘制表格头部两边渐变线条，默认false，表格头部两边渐变线条
        /// </summary>
        [Description("是否绘制表格头部两边渐变线条")]
        public bool IsDrawHeaderLine2
        {
            get => this.gcEntrust.IsDrawHeaderLine2;
            set => this.gcEntrust.IsDrawHeaderLine2 = value;
        }

        /// <summary>
        /// 查询
        /// </summary>
        [DefaultValue(false)]
        [Description("是否显示查询按钮")]
        [Browsable(true)]
        public bool CommonShowBtnQuery
        {
            get => isCommonShowBtnQuery;
            set
            {
                isCommonShowBtnQuery = value;
                btnQuery.Visible = false;
                查询ToolStripMenuItem.Visible = false;
                重置查询ToolStripMenuItem.Visible = false;
                toolStripSeparator2.Visible = false;
                oPnlQuery.Visible = false;
            }
        }

        /// <summary>
        /// 改单
        /// </summary>
        [DefaultValue(true)]
        [Browsable(true)]
        [Description("是否显示改单按钮")]
        public bool CommonShowBtnChange
        {
            get => isCommonShowBtnChange;
            set
            {
                // One flag drives the change button, its menu item, the quote-price change button,
                // its menu item and the change panel together.
                isCommonShowBtnChange = value;
                btnChange.Visible = isCommonShowBtnChange;
                改单ToolStripMenuItem.Visible = isCommonShowBtnChange;
                btnQuoteChange.Visible = isCommonShowBtnChange;
                盘口价改单ToolStripMenuItem.Visible = isCommonShowBtnChange;
                opnlChange.Visible = isCommonShowBtnChange;
            }
        }

        /// <summary>
        /// 一键改单
        /// </summary>
        [Browsable(true)]
        [Description("是否显示一键改单按钮")]
        [DefaultValue(false)]
        public bool CommonShowBtnChangeOne
        {
            get => isCommonShowBtnChangeOne;
            set
            {
                isCommonShowBtnChangeOne = value;
            }
        }

        /// <summary>
        /// 撤单
        /// </summary>
        [DefaultValue(true)]
        [Browsable(true)]
        [Description("是否显示撤单按钮")]
        public bool CommonShowBtnCancel
        {
            get => isCommonShowBtnCancel;
            set
            {
                // Drives the cancel button, its context-menu item and one panel from the same
                // flag.
                isCommonShowBtnCancel = value;
                btnCancel.Visible = isCommonShowBtnCancel;
                撤单ToolStripMenuItem.Visible = isCommonShowBtnCancel;
                opnlCancelAll.Visible = isCommonShowBtnCancel;
            }
        }

        /// <summary>
        /// 撤单
        /// </summary>
        [Description("是否显示撤销全部按钮")]
        [DefaultValue(true)]
        [Browsable(true)]
        public bool CommonShowBtnCancelAll
        {
            get => isCommonShowBtnCancelAll;
            set
            {
                // Drives the cancel-all button, its context-menu item and one panel from the same
                // flag.
                isCommonShowBtnCancelAll = value;
                btnCancelAll.Visible = isCommonShowBtnCancelAll;
                全部撤单ToolStripMenuItem.Visible = isCommonShowBtnCancelAll;
                opnlCancel.Visible = isCommonShowBtnCancelAll;
            }
        }

        /// <summary>
        /// 条件撤单
        /// </summary>
        [DefaultValue(true)]
        [Description("是否显示条件撤单按钮")]
        [Browsable(true)]
        public bool CommonShowBtnCondition
        {
            get => isCommonShowBtnCondition;
            set
            {
                isCommonShowBtnCondition = value;
                // The condition button, its menu item and its panel follow the flag, and the
                // cancel-all button's style below depends on it too.
                btnCondition.Visible = isCommonShowBtnCondition;
                条件撤单ToolStripMenuItem.Visible = isCommonShowBtnCondition;
                opnlCondition.Visible = isCommonShowBtnCondition;
                // The cancel-all button gets a right arrow only while the condition-cancel button
                // is shown. Otherwise it shows the left point alone.
                if (isCommonShowBtnCondition)
                {
                    btnCancelAll.RadioStyle = RadioStyle.LeftPoint | RadioStyle.RightArrow;
                }
                else
                {
                    btnCancelAll.RadioStyle = RadioStyle.LeftPoint;
                }
            }
        }

        /// <summary>
        /// 是否显示过滤筛选面板
        /// </summary>
        [Browsable(true), DefaultValue(true), Description("是否显示过滤筛选面板")]
        public bool CommonShowPnlFilter
        {
            get => isCommonShowPnlFilter;
            set
            {
                isCommonShowPnlFilter = value;
                // pnlStatus holds the status filter controls. Hiding it leaves the current filter
                // in place.
                pnlStatus.Visible = isCommonShowPnlFilter;
            }
        }

        /// <summary>
        /// 是否显示汇总面板
        /// </summary>
        [DefaultValue(true)]
        [Browsable(true)]
        [Description("是否显示汇总面板")]
        public bool CommonShowPnlSum
        {
            get => isCommonShowPnlSum;
            set
            {
                isCommonShowPnlSum = value;
                // Hides or shows pnlSum, leaving _sumMode unchanged.
                pnlSum.Visible = isCommonShowPnlSum;
            }
        }

        /// <summary>
        /// By default orders are not filtered by instruction.
        /// </summary>
        private InsFilter _insFilter = InsFilter.AllIns;

        /// <summary>
        /// 指令过滤方式：不过滤，仅显示有指令的委托，仅显示无指令的委托
        /// </summary>
        [Category(CNS_COMMON_CATEGORY_PROPERTY)]
        [Description("指令过滤方式：不过滤，仅显示有指令的委托，仅显示无指令的委托")]
        public InsFilter InsFilter { get => _insFilter; set => _insFilter = value; }

        /// <summary>
        /// By default orders are not filtered by strategy.
        /// </summary>
        private StrategyFilter _strategyFilter = StrategyFilter.AllStrategy;

        /// <summary>
        /// 策略过滤方式：不过滤，仅显示策略下达的委托，仅显示非策略下达的委托
        /// </summary>
        [Category(CNS_COMMON_CATEGORY_PROPERTY)]
        [Description("策略过滤方式：不过滤，仅显示策略下达的委托，仅显示非策略下达的委托")]
        public StrategyFilter StrategyFilter { get => _strategyFilter; set => _strategyFilter = value; }

        /// <summary>
        /// Both unit and combination filters start at -1 and change only when a caller assigns
        /// them.
        /// </summary>
        private int filterByAsset = -1;

        /// <summary>
        /// 按照下单板所选的单元进行过滤
        /// </summary>
        [Category(CNS_COMMON_CATEGORY_PROPERTY)]
        [Description("按照下单板所选的单元进行过滤")]
        public int FilterByAsset { get => filterByAsset; set => filterByAsset = value; }

        private int filterByCombi = -1;

        /// <summary>
        /// 按照下单板所选的组合进行过滤
        /// </summary>
        [Category(CNS_COMMON_CATEGORY_PROPERTY)]
        [Description("按照下单板所选的组合进行过滤")]
        public int FilterByCombi { get => filterByCombi; set => filterByCombi = value; }

        /// <summary>
        /// Custom accessors store handlers in _noMoreTipChanged. Raising the event means invoking
        /// that delegate, which is null while no handler is attached.
        /// </summary>
        public event NoMoreTipChangedHandler NoMoreTipChangedEvent
        {
            add { _noMoreTipChanged += value; }
            remove { _noMoreTipChanged -= value; }
        }

        private NoMoreTipChangedHandler _noMoreTipChanged;

        #endregion 属性

        private int _insId;
        private string _schemeCode = string.Empty;
        private string _reportCode = string.Empty;
        private int _marketNo;
        private string _entrustDirect = string.Empty;
        private string _status = string.Empty;
        /// <summary>
        /// A space serves as the initial price type character.
        /// </summary>
        private char _pricetype = ' ';
        /// <summary>
        /// Starts in SumAll mode. _statusFilter below takes the enum's zero value.
        /// </summary>
        private EntrustSumMode _sumMode = EntrustSumMode.SumAll;
        private EntustStatusFilter _statusFilter;

        #region 控件

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hosts gvEntrust. The header line colours and draw flags are forwarded straight to this
        /// control.
        /// </summary>
        private OGridControl gcEntrust;
        private OContextMenuStrip context;
        private ToolStripMenuItem 改单ToolStripMenuItem;
        private ToolStripMenuItem 撤单ToolStripMenuItem;
        private ToolStripMenuItem 全部撤单ToolStripMenuItem;
        private ToolStripMenuItem 条件撤单ToolStripMenuItem;
        /// <summary>
        /// Columns are looked up here by field name, as in IsShowInsNo and IsShowEntrustBalance.
        /// GridViewName reads and writes this view's name.
        /// </summary>
        private OGridView gvEntrust;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem 查询ToolStripMenuItem;
        private ToolStripMenuItem 重置查询ToolStripMenuItem;
        private OPanel opnlTile;
        private OPanel pnlSum;
        private ORadioButton rbtNoSum;
        private ORadioButton rbtSum;
        private OPanel pnlStatus;
        private ORadioButton rbtAbolish;
        private ORadioButton rbtCancel;
        private ORadioButton rbtFinish;
        private ORadioButton rbtUnfinish;
        private ORadioButton rbtAll;
        private OFlatButtonH28 btnCondition;
        private OFlatButtonH28 btnChange;
        private OFlatButtonH28 btnQuery;
        private OPanel opnlCondition;
        private OPanel opnlCancel;
        private OPanel opnlCancelAll;
        private OPanel opnlChange;
        private OPanel oPnlQuery;
        private OSeparateLabel oSeparateLabel;
        /// <summary>
        /// Its RadioStyle is set by the CommonShowBtnCondition setter, not only by the designer.
        /// </summary>
        private OFlatButtonH28 btnCancelAll;
        private OSeparateLabel oSeparateLabelSum;
        private OSeparateLabel oSeparateLabel1;
        private OPanel opnlChangeOne;
        private OFlatButtonH28 btnChangeOne;
        private OFlatButtonH28 btnCancel;
        private ToolStripMenuItem 一键改单ToolStripMenuItem;
        private OFlatButtonH28 btnQuoteChange;
        private ToolStripMenuItem 盘口价改单ToolStripMenuItem;

        #endregion
    }
}
