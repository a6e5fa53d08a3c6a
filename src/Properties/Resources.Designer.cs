namespace O.Menu.Trade.StrategyMonitor.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCode]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceMan, null))
				{
					global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("O.Menu.Trade.StrategyMonitor.Properties.Resources", typeof(O.Menu.Trade.StrategyMonitor.Properties.Resources).Assembly);
					O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceMan = resourceManager;
				}
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceMan;
			}
		}
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture;
			}
			set
			{
				O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture = value;
			}
		}
		internal static string AsyncReloadCacheFail
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("AsyncReloadCacheFail", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string ChdContents
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("ChdContents", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string ChdTitle
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("ChdTitle", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string ConfirmCancelTitle
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("ConfirmCancelTitle", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string CurrMenuID
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("CurrMenuID", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string Format2
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("Format2", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string LabelOK
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("LabelOK", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string NotChoiceEntrust
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("NotChoiceEntrust", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string NotExistCancelEntrust
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("NotExistCancelEntrust", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string NotExistConditionCancelEntrust
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("NotExistConditionCancelEntrust", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string NotSupportCancelEntrust
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("NotSupportCancelEntrust", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string NotSupportChangeOrder
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("NotSupportChangeOrder", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string WithdrawApplySuccess
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("WithdrawApplySuccess", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string WithdrawException
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("WithdrawException", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
		internal static string WithdrawFail
		{
			get
			{
				return O.Menu.Trade.StrategyMonitor.Properties.Resources.ResourceManager.GetString("WithdrawFail", O.Menu.Trade.StrategyMonitor.Properties.Resources.resourceCulture);
			}
		}
	}
}
