/*
 * Hosts a strategy monitor screen: a strategy grid on top and, below it, tabs for the entrusts,
 * deals and parameters of the selected strategy. Clicking a grid row sends that row's key to the
 * entrust and deal panels and the focused strategy to the parameter panel. The shared
 * ComSpotParamConfig in Param supplies the confirmation and tip flags that SetParam pushes into
 * the grid and the entrust panel. When either child reports a changed "no more tips" choice, the
 * flag is written back into Param, saved and pushed out again. Param must be assigned before any
 * tip event fires.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using AMF.BaseControlWF;

using O.BizControl.Spot;
using AMF.Cache.EquityCache;


namespace O.Menu.Trade.StrategyMonitor
{
    [ToolboxItem(true)]
    [DesignTimeVisible(true)]
    public class StrategyMonitorPanel : OUserControl
    {
        #region 属性 域
        /// <summary>
        /// 是否是投资建议
        /// </summary>
        [DefaultValue(false)]
        public bool IsAdvice
        {
            // Copied into the child panels only in OnLoad, so a later change does not reach them.
            // It still picks the key Param is saved under.
            get { return isAdvice; }
            set { isAdvice = value; }
        }
        [Description("是否是投资建议")]
        private bool isAdvice = false;

        /// <summary>
        /// 获取或设置加载数据过滤 菜单编号
        /// </summary>
        [Description("获取或设置加载数据过滤 菜单编号")]
        public string MenuIdList
        {
            // OnLoad resets the backing field to "" before passing it on, so a value set before
            // load never reaches the child panels.
            get { return _menuIdList; }
            set { _menuIdList = value; }
        }
        string _menuIdList;


        public ComSpotParamConfig Param
        {
            get { return _paramConfig; }
            set { _paramConfig = value; }
        }

        ComSpotParamConfig _paramConfig;

        private IContainer components = null;
        private OSplitContainer hsSplitContainerEx1;
        private DealTreePanel gcDeal;
        private TabPage tabPage3;
        private TabPage tabPage4;
        public O.BizControl.Spot.StrategyMonitorPanel SpotstrategyMonitorPanel;
        public EntrustStrategyPanel GcEntrustDetail;
        public OTabControl SrategyTabControl;
        private TabPage tabPage5;
        private O.Menu.Trade.Package.Panel.PackageStrategyParamPanel strategyParamPanel1;

        #endregion
        #region 初始化
        /// <summary>
        /// The two name overrides must come after InitializeComponent, because the child fields are
        /// null until it runs. They replace the designer's "StrategyMonitorGridView" and
        /// "StrategyDealTreeList".
        /// </summary>
        public StrategyMonitorPanel(string treelistname)
        {
            _menuIdList = "";
            InitializeComponent();
            SpotstrategyMonitorPanel.GridViewName = "StrategyGridView";
            gcDeal.TreeListName = treelistname;
            GcEntrustDetail.NoMoreTipChangedEvent += GcEntrustDetail_NoMoreTipChangedEvent;
            SpotstrategyMonitorPanel.NoMoreTipChangedEvent += SpotstrategyMonitorPanel_NoMoreTipChangedEvent;
        }

        /// <summary>
        /// e is the clicked row's key, which both detail panels load from asynchronously.
        /// </summary>
        private void spotstrategyMonitorPanel_GridRowClick(object sender, string e)
        {
            GcEntrustDetail.AsynInitStrategyEntrust(e);
            gcDeal.AsynInitStrategyDeal(e);

            var item = SpotstrategyMonitorPanel.FocusedStrategy;
            List<ISpotStrategyCache> strategies = new List<ISpotStrategyCache>();
            // With no focused strategy, an empty list is passed so the parameter tab is cleared
            // rather than left showing stale data.
            if (item != null)
            {
                strategies.Add(item.CacheItem);
            }
            

            strategyParamPanel1.DataInit(strategies);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _menuIdList = "";
            // Row clicks are wired only here, so clicks before load are ignored.
            this.SpotstrategyMonitorPanel.GridRowClick += new O.BizControl.Spot.StrategyMonitorPanel.GridClick(spotstrategyMonitorPanel_GridRowClick);
            SpotstrategyMonitorPanel.AsynInitAllStrategy();
            GcEntrustDetail.GetColumsName();
            gcDeal.GetColumsName();

            // Starts the parameter tab empty until a row is clicked.
            strategyParamPanel1.DataInit(new List<ISpotStrategyCache>());
            GcEntrustDetail.IsAdvice = isAdvice;
            gcDeal.IsAdvice = isAdvice;
            SpotstrategyMonitorPanel.IsAdvice = isAdvice;
            SpotstrategyMonitorPanel.MenuIdList = _menuIdList;
            GcEntrustDetail.MenuIdList = _menuIdList;
            gcDeal.MenuIdList = _menuIdList;

            
        }
        #endregion


        #region 公共方法
        /// <summary>
        /// 窗体关闭的时候
        /// </summary>
        public void Close()
        {
            // Of the child panels, only the deal panel is closed here.
            if (this.gcDeal != null)
            {
                gcDeal.Close();
            }

        }

        public void RefreshData()
        {
            SpotstrategyMonitorPanel.RefreshData();
            GcEntrustDetail.RefreshData();
            gcDeal.RefreshData();
            strategyParamPanel1.RefreshData();
        }
        /// <summary>
        /// Unlike RefreshData, this refreshes only the strategy grid.
        /// </summary>
        public void RefreshNow()
        {
            SpotstrategyMonitorPanel.RefreshNow();
        }

        /// <summary>
        /// Param is dereferenced without a check, so a null argument throws. The entrust panel's
        /// success-cancel tip follows CancelEntrustNeedTps.
        /// </summary>
        internal void SetParam(ComSpotParamConfig param)
        {
            this.Param = param;
            
                if (SpotstrategyMonitorPanel != null)
                {
                    SpotstrategyMonitorPanel.BeforeCancelOrder = this.Param.BeforeCancelOrder;
                    SpotstrategyMonitorPanel.CancelEntrustNeedTps = this.Param.CancelEntrustNeedTps;
                    SpotstrategyMonitorPanel.StrategyOperateNeedTps = Param.StrategyOperateNeedTps;

                }

                if (GcEntrustDetail != null)
                {
                    GcEntrustDetail.DoubleCancelOrder = Param.DoubleCancelOrder;
                    GcEntrustDetail.BeforeCancelOrder = param.BeforeCancelOrder;
                    GcEntrustDetail.SuccessCanceOrderNeedTips = param.CancelEntrustNeedTps;
                    GcEntrustDetail.SuccessChangeOrderNeedTips = param.ChangeOrderNeedTips;
                }
        }
        #endregion

        /// <summary>
        /// 撤单提醒变化事件
        /// </summary>
        /// <param name="type"></param>
        /// <param name="args"></param>
        private void GcEntrustDetail_NoMoreTipChangedEvent(string type, bool args)
        {
            NoMoreTipChange(type, args);
        }

        /// <summary>
        /// 策略操作提醒
        /// </summary>
        /// <param name="type"></param>
        /// <param name="args"></param>
        private void SpotstrategyMonitorPanel_NoMoreTipChangedEvent(string type, bool args)
        {
            NoMoreTipChange(type, args);
        }


        /// <summary>
        /// Example: the entrust panel raises ("SuccessCanceOrderNeedTips", false).
        /// CancelEntrustNeedTps becomes false and is saved under "StrategyMonitorPanel". SetParam
        /// then turns off both the grid's CancelEntrustNeedTps and the entrust panel's
        /// SuccessCanceOrderNeedTips.
        /// </summary>
        private void NoMoreTipChange(string type, bool args)
        {
            // An unknown type changes no flag, but Param is still saved and reapplied.
            switch (type)
            {
                case "StrategyOperateNeedTips":
                    Param.StrategyOperateNeedTps = args;
                    break;
                case "CancelEntrustNeedTips":
                    Param.CancelEntrustNeedTps = args;
                    break;
                case "BeforCancelOrder":
                    Param.BeforeCancelOrder = args;
                    break;
                // Shares its flag with "CancelEntrustNeedTips", so turning off either one turns
                // off both.
                case "SuccessCanceOrderNeedTips":
                    Param.CancelEntrustNeedTps = args;
                    break;
                case "SuccessChangeOrderNeedTips":
                case "改单窗口":
                    Param.ChangeOrderNeedTips = args;
                    break;

            }
            // Advice and non-advice panels keep separate saved settings.
            if (IsAdvice)
            {
                Param.Save(Param, "StrategyMonitorPanelAdvice");
            }
            else
            {
                Param.Save(Param, "StrategyMonitorPanel");
            }
            // Reapplying keeps both child panels in step with the saved flag, whichever panel
            // raised the event.
            SetParam(Param);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The horizontal split gives the strategy grid the top 410 of 751 pixels, and the tab
        /// control fills the rest. Layout is suspended while the children are configured and
        /// resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StrategyMonitorPanel));
            this.hsSplitContainerEx1 = new OSplitContainer();
            this.SpotstrategyMonitorPanel = new O.BizControl.Spot.StrategyMonitorPanel();
            this.SrategyTabControl = new OTabControl();
            this.tabPage3 = new TabPage();
            this.GcEntrustDetail = new EntrustStrategyPanel();
            this.tabPage4 = new TabPage();
            this.gcDeal = new DealTreePanel();
            this.tabPage5 = new TabPage();
            this.strategyParamPanel1 = new O.Menu.Trade.Package.Panel.PackageStrategyParamPanel();
            ((ISupportInitialize)(this.hsSplitContainerEx1)).BeginInit();
            this.hsSplitContainerEx1.Panel1.SuspendLayout();
            this.hsSplitContainerEx1.Panel2.SuspendLayout();
            this.hsSplitContainerEx1.SuspendLayout();
            ((ISupportInitialize)(this.SrategyTabControl)).BeginInit();
            this.SrategyTabControl.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.SuspendLayout();
            // 
            // hsSplitContainerEx1
            // 
            this.hsSplitContainerEx1._minSize = 0;
            this.hsSplitContainerEx1.CollapsePanel = HSUCF.Controls.SplitContainer.CollapsePanel.None;
            this.hsSplitContainerEx1.Cursor = Cursors.Default;
            this.hsSplitContainerEx1.Dock = DockStyle.Fill;
            this.hsSplitContainerEx1.DoubleBuffered = true;
            this.hsSplitContainerEx1.Location = new Point(0, 0);
            this.hsSplitContainerEx1.Margin = new Padding(0);
            this.hsSplitContainerEx1.Name = "hsSplitContainerEx1";
            this.hsSplitContainerEx1.Orientation = Orientation.Horizontal;
            this.hsSplitContainerEx1.Panel1.BackColor = Color.FromArgb(34, 34, 34);
            this.hsSplitContainerEx1.Panel1.Controls.Add(this.SpotstrategyMonitorPanel);
            this.hsSplitContainerEx1.Panel2.BackColor = Color.FromArgb(34, 34, 34);
            this.hsSplitContainerEx1.Panel2.Controls.Add(this.SrategyTabControl);
            this.hsSplitContainerEx1.percentPanel1 = 0d;
            this.hsSplitContainerEx1.Size = new Size(931, 751);
            this.hsSplitContainerEx1.SpliterPanelState = HSUCF.Controls.SplitContainer.hsSpliterPanelState.Expanded;
            this.hsSplitContainerEx1.SplitterDistance = 410;
            this.hsSplitContainerEx1.SplitterWidth = 3;
            this.hsSplitContainerEx1.TabIndex = 0;
            // 
            // SpotstrategyMonitorPanel
            // 
            this.SpotstrategyMonitorPanel.BeforeCancelOrder = true;
            this.SpotstrategyMonitorPanel.CancelEntrustNeedTps = true;
            this.SpotstrategyMonitorPanel.Dock = DockStyle.Fill;
            this.SpotstrategyMonitorPanel.FilterMode = SpotStrategyFilterMode.Normal;
            this.SpotstrategyMonitorPanel.Font = new Font("Microsoft Sans Serif", 9F);
            this.SpotstrategyMonitorPanel.GridViewName = "StrategyMonitorGridView";
            this.SpotstrategyMonitorPanel.IsShowFixOrderId = false;
            this.SpotstrategyMonitorPanel.Location = new Point(0, 0);
            this.SpotstrategyMonitorPanel.Margin = new Padding(3, 4, 3, 4);
            this.SpotstrategyMonitorPanel.MenuIdList = "";
            this.SpotstrategyMonitorPanel.Name = "SpotstrategyMonitorPanel";
            this.SpotstrategyMonitorPanel.ShowMode = InsShowMode.All;
            this.SpotstrategyMonitorPanel.Size = new Size(931, 410);
            this.SpotstrategyMonitorPanel.StrategyOperateNeedTps = true;
            this.SpotstrategyMonitorPanel.TabIndex = 4;
            // 
            // SrategyTabControl
            // 
            this.SrategyTabControl.Controls.Add(this.tabPage3);
            this.SrategyTabControl.Controls.Add(this.tabPage4);
            this.SrategyTabControl.Controls.Add(this.tabPage5);
            this.SrategyTabControl.Dock = DockStyle.Fill;
            this.SrategyTabControl.Location = new Point(0, 0);
            this.SrategyTabControl.Margin = new Padding(0);
            this.SrategyTabControl.MenuName2 = null;
            this.SrategyTabControl.MenuName3 = null;
            this.SrategyTabControl.Name = "SrategyTabControl";
            this.SrategyTabControl.Padding = new Point(0, 0);
            this.SrategyTabControl.SelectedIndex = 0;
            this.SrategyTabControl.Size = new Size(931, 338);
            this.SrategyTabControl.TabIndex = 1;
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = Color.FromArgb(15, 15, 15);
            this.tabPage3.Controls.Add(this.GcEntrustDetail);
            this.tabPage3.Location = new Point(0, 27);
            this.tabPage3.Margin = new Padding(0);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new Size(931, 311);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "Entrusts";
            // 
            // GcEntrustDetail
            // 
            this.GcEntrustDetail.BeforeCancelOrder = true;
            this.GcEntrustDetail.CommonShowBtnChange = false;
            this.GcEntrustDetail.Dock = DockStyle.Fill;
            this.GcEntrustDetail.DoubleCancelOrder = true;
            this.GcEntrustDetail.EntrustDirect = "";
            this.GcEntrustDetail.FilterByAsset = -1;
            this.GcEntrustDetail.FilterByCombi = -1;
            this.GcEntrustDetail.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.GcEntrustDetail.GridHeaderLineColor = Color.Empty;
            this.GcEntrustDetail.GridHeaderLineColor2 = Color.Empty;
            this.GcEntrustDetail.GridViewName = "StrategyEntrustGridView";
            this.GcEntrustDetail.InsFilter = O.BizControl.Spot.InsFilter.All;
            this.GcEntrustDetail.IsDrawHeaderLine = false;
            this.GcEntrustDetail.IsDrawHeaderLine2 = false;
            this.GcEntrustDetail.IsPercentChangePrice = true;
            this.GcEntrustDetail.IsShowEntrustBalance = false;
            this.GcEntrustDetail.IsShowInsNo = false;
            this.GcEntrustDetail.Location = new Point(0, 0);
            this.GcEntrustDetail.Margin = new Padding(0);
            this.GcEntrustDetail.MarketNo = 0;
            this.GcEntrustDetail.MarketNoList = "";
            this.GcEntrustDetail.MenuId = "";
            this.GcEntrustDetail.MenuIdList = "";
            this.GcEntrustDetail.Name = "GcEntrustDetail";
            this.GcEntrustDetail.ReportCode = "";
            this.GcEntrustDetail.ShcemeCode = "";
            this.GcEntrustDetail.Size = new Size(931, 311);
            this.GcEntrustDetail.SockTypeList = "";
            this.GcEntrustDetail.Status = "";
            this.GcEntrustDetail.StatusFilter = O.BizControl.Spot.EntustStatusFilter.All;
            this.GcEntrustDetail.StrategyFilter = O.BizControl.Spot.StrategyFilter.All;
            this.GcEntrustDetail.SuccessCanceOrderNeedTips = true;
            this.GcEntrustDetail.SuccessChangeOrderNeedTips = true;
            this.GcEntrustDetail.SumMode = O.BizControl.Spot.EntrustSumMode.Strategy;
            this.GcEntrustDetail.TabIndex = 2;
            // 
            // tabPage4
            // 
            this.tabPage4.BackColor = Color.FromArgb(15, 15, 15);
            this.tabPage4.Controls.Add(this.gcDeal);
            this.tabPage4.Location = new Point(0, 27);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new Size(931, 311);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "Deals";
            // 
            // gcDeal
            // 
            this.gcDeal.CommonShowPnlSum = true;
            this.gcDeal.Dock = DockStyle.Fill;
            this.gcDeal.EntrustDirect = "";
            this.gcDeal.FilterByAsset = -1;
            this.gcDeal.FilterByCombi = -1;
            this.gcDeal.FilterFundAssetIdList = ((List<FundAssetEntity>)(resources.GetObject("gcDeal.FilterFundAssetIdList")));
            this.gcDeal.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.gcDeal.InsFilter = O.BizControl.Spot.InsFilter.All;
            this.gcDeal.InsId = 0;
            this.gcDeal.IsDrawHeaderLine = false;
            this.gcDeal.IsDrawHeaderLine2 = false;
            this.gcDeal.IsShowChkAlgo = false;
            this.gcDeal.IsShowEntrustBatchNo = true;
            this.gcDeal.IsShowInsNo = false;
            this.gcDeal.Location = new Point(0, 0);
            this.gcDeal.Margin = new Padding(0);
            this.gcDeal.MarketNo = 0;
            this.gcDeal.MarketNoList = "";
            this.gcDeal.MenuIdList = "";
            this.gcDeal.Name = "gcDeal";
            this.gcDeal.ReportCode = "";
            this.gcDeal.ShcemeCode = "";
            this.gcDeal.ShowAlgorDeal = false;
            this.gcDeal.ShowrbtEntrustBatchNo = true;
            this.gcDeal.Size = new Size(931, 311);
            this.gcDeal.SockTypeList = "";
            this.gcDeal.Status = "";
            this.gcDeal.StatusFilter = O.BizControl.Spot.EntustStatusFilter.All;
            this.gcDeal.StrategyFilter = O.BizControl.Spot.StrategyFilter.All;
            this.gcDeal.SumMode = O.BizControl.Spot.EntrustSumMode.Strategy;
            this.gcDeal.TabIndex = 0;
            this.gcDeal.TreeListName = "StrategyDealTreeList";
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.strategyParamPanel1);
            this.tabPage5.Location = new Point(0, 27);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new Size(931, 311);
            this.tabPage5.TabIndex = 2;
            this.tabPage5.Text = "Parameters";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // strategyParamPanel1
            // 
            this.strategyParamPanel1.Dock = DockStyle.Fill;
            this.strategyParamPanel1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.strategyParamPanel1.Location = new Point(0, 0);
            this.strategyParamPanel1.Name = "strategyParamPanel1";
            this.strategyParamPanel1.Size = new Size(931, 311);
            this.strategyParamPanel1.TabIndex = 0;
            // 
            // StrategyMonitorPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.hsSplitContainerEx1);
            this.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new Padding(0);
            this.Name = "StrategyMonitorPanel";
            this.Size = new Size(931, 751);
            this.hsSplitContainerEx1.Panel1.ResumeLayout(false);
            this.hsSplitContainerEx1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.hsSplitContainerEx1)).EndInit();
            this.hsSplitContainerEx1.ResumeLayout(false);
            ((ISupportInitialize)(this.SrategyTabControl)).EndInit();
            this.SrategyTabControl.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }


}
