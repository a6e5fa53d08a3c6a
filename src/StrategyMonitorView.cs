/*
 * Hosts a StrategyMonitorPanel inside an OMenuBase menu window. OnLoad reads saved
 * ComSpotParamConfig settings, builds and docks the panel, and hands it those settings.
 * OnFormClosing closes the panel and saves the settings back under the same key. RefreshData
 * forwards to the panel once it exists.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace O.Menu.Trade.StrategyMonitor
{
	public class StrategyMonitorView : AMF.BaseControlWF.OMenuBase
	{
		private O.BizControl.Spot.ComSpotParamConfig _param;
		private StrategyMonitorPanel _strategyMonitorpanel;
		private global::System.ComponentModel.IContainer components;
		[DllImport("User32.dll")]
		private static extern bool LockWindowUpdate(IntPtr hWndLock);
		public StrategyMonitorView()
		{
			this._param = new O.BizControl.Spot.ComSpotParamConfig();
			this.InitializeComponent();
		}
		protected override void OnLoad(EventArgs e)
		{
			// The constructor's config is replaced by the one read under the StrategyMonitorView
			// key, which OnFormClosing later saves.
			this._param = new O.BizControl.Spot.ComSpotParamConfig();
			this._param = this._param.Read("StrategyMonitorView");
			try
			{
				if (base.Parent != null)
				{
					// Redrawing of the parent is locked while the panel is built and added. The
					// finally block unlocks with IntPtr.Zero even if building throws.
					StrategyMonitorView.LockWindowUpdate(base.Parent.Handle);
				}
				this._strategyMonitorpanel = new StrategyMonitorPanel("Menu/Guest/StrategyMonitor");
				this._strategyMonitorpanel.Dock = DockStyle.Fill;
				this._strategyMonitorpanel.IsAdvice = false;
				// A quoted, comma-separated list of menu ids.
				this._strategyMonitorpanel.MenuIdList = "'07083310','07085810','07083345','07083350'";
				base.Controls.Add(this._strategyMonitorpanel);
				this._strategyMonitorpanel.SetParam(this._param);
			}
			finally
			{
				StrategyMonitorView.LockWindowUpdate(IntPtr.Zero);
			}
			base.OnLoad(e);
		}
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The panel is null until OnLoad has run, so both Close and RefreshData check for it.
			if (this._strategyMonitorpanel != null)
			{
				this._strategyMonitorpanel.Close();
			}
			this._param.Save(this._param, "StrategyMonitorView");
			base.OnFormClosing(e);
		}
		public override void RefreshData()
		{
			if (this._strategyMonitorpanel != null)
			{
				this._strategyMonitorpanel.RefreshData();
			}
			base.RefreshData();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.components = new global::System.ComponentModel.Container();
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
