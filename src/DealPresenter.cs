/*
 * Reloads the deal panel in the background. AsyncReloadFromServer starts DoReload through an
 * AsyncManager that was built with the view's OnError. DoReload refreshes the SpotRealdeal and
 * RzrqRealdeal caches from the server and then asks the view to redraw. Every view call goes
 * through the manager's CallView.
 */
using System;
namespace O.Menu.Trade.StrategyMonitor
{
	internal class DealPresenter : IDealPresenter
	{
		private IDealPanelView _dealPanelView;
		private AMF.TaskWF.AsyncManager _asyncManager;
		public DealPresenter(IDealPanelView dealView)
		{
			this._dealPanelView = dealView;
			this._asyncManager = new AMF.TaskWF.AsyncManager(new Action<Exception>(dealView.OnError));
		}
		void IDealPresenter.AsyncReloadFromServer()
		{
			// A reload that is still running is stopped first, so a repeated request restarts the
			// work with a fresh DoReload run.
			if (this._asyncManager.IsRunning(new Action<AMF.TaskWF.AsyncContext>(this.DoReload)))
			{
				this._asyncManager.StopInvoke(new Action<AMF.TaskWF.AsyncContext>(this.DoReload));
			}
			this._asyncManager.BeginInvoke(new Action<AMF.TaskWF.AsyncContext>(this.DoReload));
		}
		/// <summary>
		/// Each NeedStop check after BeginUpdate, and a failed reload, is paired with an EndUpdate,
		/// so a cancelled or failed reload never leaves the view stuck in update mode.
		/// </summary>
		private void DoReload(AMF.TaskWF.AsyncContext context)
		{
			try
			{
				// A stop seen here returns before BeginUpdate, so no EndUpdate is owed.
				if (!context.NeedStop)
				{
					this._asyncManager.CallView(new Action(this._dealPanelView.BeginUpdate));
					if (context.NeedStop)
					{
						this._asyncManager.CallView(new Action(this._dealPanelView.EndUpdate));
					}
					else
					{
						((AMF.Cache.ICacheInfo)AMF.GlobalContext.GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotRealdeal).RefreshFromServer();
						((AMF.Cache.ICacheInfo)AMF.GlobalContext.GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().RzrqRealdeal).RefreshFromServer();
						// Checked again after both caches refresh; a stop at this point skips
						// RefreshViewNow but still ends the update.
						if (context.NeedStop)
						{
							this._asyncManager.CallView(new Action(this._dealPanelView.EndUpdate));
						}
						else
						{
							this._asyncManager.CallView(new Action(this._dealPanelView.RefreshViewNow));
							this._asyncManager.CallView(new Action(this._dealPanelView.EndUpdate));
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The failure reaches the view as an OException carrying the AsyncReloadCacheFail
				// text, with the original exception passed along.
				this._asyncManager.CallView<Exception>(new Action<Exception>(this._dealPanelView.OnError), new AMF.Common.OException(O.Menu.Trade.StrategyMonitor.Properties.Resources.AsyncReloadCacheFail, ex, false));
				this._asyncManager.CallView(new Action(this._dealPanelView.EndUpdate));
			}
		}
	}
}
