/*
 * Runs the entrust panel's background work: reloading the SpotEntrust and RzrqEntrust caches, and
 * cancelling entrusts through the DataBaseService instance taken in the constructor. Both jobs run
 * on one AsyncManager built with the view's OnError. Each public entry point stops a running job
 * of the same kind before starting a new one. Results and view updates reach the view only through
 * CallView.
 */
using System;
using System.Collections.Generic;
namespace O.Menu.Trade.StrategyMonitor
{
	internal class EntrustPresenter : IEntrustPresenter
	{
		private IEntrustPanelView _entrustPanelView;
		private AMF.TaskWF.AsyncManager _asyncManager;
		private O.BizControl.Rzrq.DataBaseService _service;
		public EntrustPresenter(IEntrustPanelView entrustView)
		{
			this._entrustPanelView = entrustView;
			// Taken once from DataBaseService.GetInstance and reused by every cancel.
			this._service = O.BizControl.Rzrq.DataBaseService.GetInstance;
			this._asyncManager = new AMF.TaskWF.AsyncManager(new Action<Exception>(entrustView.OnError));
		}
		void IEntrustPresenter.AsyncReloadFromServer()
		{
			// A reload still in progress is stopped before a new DoReload starts, so repeated
			// refresh requests restart the work.
			if (this._asyncManager.IsRunning(new Action<AMF.TaskWF.AsyncContext>(this.DoReload)))
			{
				this._asyncManager.StopInvoke(new Action<AMF.TaskWF.AsyncContext>(this.DoReload));
			}
			this._asyncManager.BeginInvoke(new Action<AMF.TaskWF.AsyncContext>(this.DoReload));
		}
		/// <summary>
		/// Same order as the fills reload: BeginUpdate, refresh both caches, then RefreshViewNow
		/// and EndUpdate. Every stop point and a failed reload still call EndUpdate.
		/// </summary>
		private void DoReload(AMF.TaskWF.AsyncContext context)
		{
			try
			{
				if (!context.NeedStop)
				{
					this._asyncManager.CallView(new Action(this._entrustPanelView.BeginUpdate));
					if (context.NeedStop)
					{
						this._asyncManager.CallView(new Action(this._entrustPanelView.EndUpdate));
					}
					else
					{
						((AMF.Cache.ICacheInfo)AMF.GlobalContext.GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().SpotEntrust).RefreshFromServer();
						((AMF.Cache.ICacheInfo)AMF.GlobalContext.GContext.Get<AMF.Cache.EquityCache.IClientCacheReader>().RzrqEntrust).RefreshFromServer();
						// Stop is checked between the cache refreshes and the redraw; EndUpdate
						// still follows so the view leaves update mode.
						if (context.NeedStop)
						{
							this._asyncManager.CallView(new Action(this._entrustPanelView.EndUpdate));
						}
						else
						{
							this._asyncManager.CallView(new Action(this._entrustPanelView.RefreshViewNow));
							this._asyncManager.CallView(new Action(this._entrustPanelView.EndUpdate));
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The original exception is wrapped with the AsyncReloadCacheFail text before
				// OnError, then EndUpdate closes the BeginUpdate that may have run.
				this._asyncManager.CallView<Exception>(new Action<Exception>(this._entrustPanelView.OnError), new AMF.Common.OException(O.Menu.Trade.StrategyMonitor.Properties.Resources.AsyncReloadCacheFail, ex, false));
				this._asyncManager.CallView(new Action(this._entrustPanelView.EndUpdate));
			}
		}
		public void AsyncCancel(List<int> list, O.BizControl.Rzrq.OrderMode orderMode)
		{
			// The check uses the DoCancel delegate, so a cancel still running is stopped before
			// the new list and order mode are sent.
			if (this._asyncManager.IsRunning<List<int>, O.BizControl.Rzrq.OrderMode>(new Action<AMF.TaskWF.AsyncContext, List<int>, O.BizControl.Rzrq.OrderMode>(this.DoCancel)))
			{
				this._asyncManager.StopInvoke<List<int>, O.BizControl.Rzrq.OrderMode>(new Action<AMF.TaskWF.AsyncContext, List<int>, O.BizControl.Rzrq.OrderMode>(this.DoCancel));
			}
			this._asyncManager.BeginInvoke<List<int>, O.BizControl.Rzrq.OrderMode>(new Action<AMF.TaskWF.AsyncContext, List<int>, O.BizControl.Rzrq.OrderMode>(this.DoCancel), list, orderMode);
		}
		/// <summary>
		/// This method reads no NeedStop flag and has no catch of its own, so once it starts, the
		/// service call runs to completion or its exception leaves the method.
		/// </summary>
		private void DoCancel(AMF.TaskWF.AsyncContext context, List<int> list, O.BizControl.Rzrq.OrderMode orderMode)
		{
			// Only the two modes 投资建议_限价委托 and 投资建议_条件单 go to CancelAdvByEntrustSerialNo and
			// report through CancelAdvResult. The return keeps an advice cancel from also running
			// the general cancel below.
			if (orderMode == O.BizControl.Rzrq.OrderMode.投资建议_限价委托 || orderMode == O.BizControl.Rzrq.OrderMode.投资建议_条件单)
			{
				AMF.Service.EQ.LSOUTPUT_融资融券公共_投资建议按委托序号撤单 adviceCancelOutput = this._service.CancelAdvByEntrustSerialNo(list);
				this._asyncManager.CallView<AMF.Service.EQ.LSOUTPUT_融资融券公共_投资建议按委托序号撤单>(new Action<AMF.Service.EQ.LSOUTPUT_融资融券公共_投资建议按委托序号撤单>(this._entrustPanelView.CancelAdvResult), adviceCancelOutput);
				return;
			}
			// Every other order mode reaches this point and reports its output through
			// CancelResult.
			AMF.Service.EQ.LSOUTPUT_融资融券公共_融资融券按委托序号撤单 cancelOutput = this._service.CancelByEntrustSerialNo(list);
			this._asyncManager.CallView<AMF.Service.EQ.LSOUTPUT_融资融券公共_融资融券按委托序号撤单>(new Action<AMF.Service.EQ.LSOUTPUT_融资融券公共_融资融券按委托序号撤单>(this._entrustPanelView.CancelResult), cancelOutput);
		}
	}
}
