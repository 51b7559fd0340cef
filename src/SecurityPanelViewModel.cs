/*
 * Backs a security dialog page that offers one USB write-protect switch, a restore-defaults action
 * and a fixed message. The switch edits a local proxy parameter rather than the instrument's "USB
 * Write Protect" parameter directly, and each change is copied across under a busy indicator.
 * While the page is active, the page listens to the instrument parameter's AfterValueChanged so
 * outside changes flow back into the proxy. The _subscribed flag keeps that handler attached at
 * most once between Activate and the Deactivated, Closing or Dispose paths that detach it.
 */
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Keysight.SA.Data;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using System;

namespace Xsa.Presentation.Host
{
	[View(typeof(SecurityPanelView))]
	internal class SecurityPanelViewModel : DialogPageViewModelEx
	{
		public SecurityPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
			: base(model, parent, viewLocator, serviceContext)
		{
			// Initialize runs here only when the object is exactly this type, so a subclass's
			// constructor decides when it runs.
			if (GetType() == typeof(SecurityPanelViewModel))
			{
				Initialize();
			}
		}

		/// <summary>
		/// Builds the page's values once; editing is offered only when UserUtil.IsAdministrator is
		/// true at this moment.
		/// </summary>
		protected void Initialize()
		{
			base.Initialize();
			var isAdmin = UserUtil.IsAdministrator;
			_busyIndicator = new XBusyIndicator();
			ISystemDataService dataService = InstrumentServiceProvider.GetService<ISystemDataService>();
			if (dataService != null)
			{
				var bp = dataService["USB Write Protect"] as IBooleanParameter; //if they delete the write protect param thie if check null seems to be handling it.
				if (bp != null)
				{
					_usbWrapperParam = new Keysight.SA.Data.BooleanParameter();
					_usbWrapperParam.Key = "UsbWrapperParam";
					// Both default and current value start from the instrument's value, so the
					// proxy opens showing the real setting.
					_usbWrapperParam.DefaultValue = bp.Value;
					_usbWrapperParam.Value = bp.Value;
					_usbWrapperParam.Enabled = isAdmin;
					var paramTrueFalse = new BooleanParamValue(_usbWrapperParam, null, BoolLabelType.True);
					paramTrueFalse.InitLabelType = BoolLabelType.TrueFalse;
					paramTrueFalse.LabelFunc = SoftpanelResources.Methods.UsbWriteProtect;
					// Runs after the user flips the proxy and copies its value to the instrument
					// parameter while the busy indicator is up.
					paramTrueFalse.OnChange = () =>
					{
						_busyIndicator.Show(View, DialogService, () =>
						{
							bp.Value = _usbWrapperParam.Value;
						});
					};
					paramTrueFalse.IsReadOnly = !isAdmin;
					AddValue(paramTrueFalse);
				}
			}

			var action = new ActionValue("RestoreSecurityDefaults");
			action.LabelFunc = SoftpanelResources.Methods.RestoreSecurityDefaults;
			action.Action = () =>
			{
				// Restoring runs under the same busy indicator; any proxy refresh that follows
				// comes through UpdateProxyValue while subscribed.
				_busyIndicator.Show(View, DialogService, OnRestoreSecurityDefaults);
			};
			action.IsReadOnly = !isAdmin;
			AddValue(action);


			LocalStringValue label = new LocalStringValue("SecurityMessage");
			label.Value = SoftpanelResources.Methods.SecurityMessage();
			AddValue(label);

			this.Name.GetFunction = () => { return SoftpanelResources.Security; };
		}

		/// <summary>
		/// Handler for the instrument parameter's AfterValueChanged; Enabled is forced true around
		/// the copy and then reset to the administrator check.
		/// </summary>
		private void UpdateProxyValue(object sender, EventArgs e)
		{
			var param = (IBooleanParameter)sender;
			_usbWrapperParam.Enabled = true;
			_usbWrapperParam.Value = param.Value;
			_usbWrapperParam.Enabled = UserUtil.IsAdministrator;
		}

		private void OnRestoreSecurityDefaults()
		{
			var dataService = InstrumentServiceProvider.GetService<ISystemDataService>();
			if (dataService != null)
			{
				var bp = dataService["USB Write Protect"] as IBooleanParameter;
				if (bp != null)
				{
					// Restoring defaults means turning write protection off.
					bp.Value = false;
				}
			}
		}

		private XBusyIndicator _busyIndicator;
		private IBooleanParameter _usbWrapperParam;
		private bool _subscribed = false;

		private void SubscribeToUsbWrite()
		{
			var dataService = InstrumentServiceProvider.GetService<ISystemDataService>();
			if (dataService != null)
			{
				var bp = dataService["USB Write Protect"] as IBooleanParameter;
				if (bp != null)
				{
					// Paired with the removal in UnsubscribeToUsbWrite; the flag is set only when
					// the handler was actually attached.
					bp.AfterValueChanged += UpdateProxyValue;
					_subscribed = true;
				}
			}
		}

		private void UnsubscribeToUsbWrite()
		{
			var dataService = InstrumentServiceProvider.GetService<ISystemDataService>();
			if (dataService != null)
			{
				var bp = dataService["USB Write Protect"] as IBooleanParameter;
				if (bp != null)
				{
					bp.AfterValueChanged -= UpdateProxyValue;
					_subscribed = false;
				}
			}
		}

		private void UpdateWrapperParam()
		{
			var dataService = InstrumentServiceProvider.GetService<ISystemDataService>();
			if (dataService != null)
			{
				var bp = dataService["USB Write Protect"] as IBooleanParameter;
				if (bp != null)
				{
					_usbWrapperParam.Enabled = true;
					_usbWrapperParam.Value = bp.Value;
					_usbWrapperParam.Enabled = UserUtil.IsAdministrator;
				}
			}
		}

		public override void Activate(ViewModelActivationInfo info = null)
		{
			base.Activate(info);
			// Resyncs first so changes made while the page was inactive and unsubscribed are
			// shown.
			UpdateWrapperParam();
			if (!_subscribed)
			{
				SubscribeToUsbWrite();
			}
		}

		protected override void Deactivated(object view)
		{
			// An open busy indicator is closed before the page goes away.
			if (this._busyIndicator.IsOpen)
				this._busyIndicator.Close();

			if (_subscribed)
			{
				UnsubscribeToUsbWrite();
			}
			base.Deactivated(view);
		}

		public override void Closing(DialogButtons result)
		{
			if (this._busyIndicator.IsOpen)
				this._busyIndicator.Close();

			if (_subscribed)
			{
				UnsubscribeToUsbWrite();
			}
			base.Closing(result);
		}

		protected override void Dispose(bool isDisposing)
		{
			// The indicator is disposed only on an explicit dispose, but the handler is detached
			// in both cases.
			if (isDisposing && _busyIndicator != null)
				_busyIndicator.Dispose();

			if (_subscribed)
			{
				UnsubscribeToUsbWrite();
			}

			base.Dispose(isDisposing);
		}
	}
}
