/*
 * Builds the LXI dialog page: a reset action and a localized hint string. Choosing reset opens a
 * Yes/No warning box. Only Yes runs DoLanReset under a busy indicator, and DoLanReset
 * reinitializes the LAN configuration and then, if a web site data instance exists, sets its
 * password.
 */
using System;

using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Types;
using Keysight.Ccl.Api.Lxi;
using Keysight.XFramework;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
	[View(typeof(LxiConfigPanelView))]
	internal class LxiConfigPanelVM : DialogPageViewModelEx<IViewData>
	{
		private const string CustomIdnName = "CustomIDN";

		public string CurrentIdnHeader {
			get
			{
				return SoftpanelResources.Methods.CurrentIdnHeader();
			}
		}

		public LxiConfigPanelVM(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext) 
			: base(model, parent, viewLocator, serviceContext)
		{
			// Initialize runs only when the object is exactly LxiConfigPanelVM, so a derived
			// class's constructor does not get this initialization from here.
			if (GetType() == typeof(LxiConfigPanelVM))
				Initialize();
		}

		protected void Initialize()
		{
			base.Initialize();
			Name.GetFunction = SoftpanelResources.Methods.LXI;

			// 返回默认IP地址
			LocalActionValue value = new LocalActionValue("LxiLanReset");
			value.LabelFunc = SoftpanelResources.Methods.LxiLanReset;
			value.Action = OnLanReset;
			AddValue(value);
			//提示信息
			LocalStringValue stringValue = new LocalStringValue("LxiLanMessage");
			stringValue.Value = SoftpanelResources.LxiLanMessage;
			AddValue(stringValue);
		}

		private void OnLanReset()
		{
			XMessageBox msgBox = new XMessageBox
			{
				Message = SoftpanelResources.LxiLanResetWarning,
				Buttons = DialogButtons.YesNo,
				Icon = MessageBoxIcon.Warning,
				Placement = Placement.AppCenter,
				TakeFocus = true
			};
			// The close callback reads the result after the box is dismissed; No, or any other
			// result, leaves the configuration untouched.
			msgBox.CloseAction = () =>
			{
				var result = msgBox.Result;
				if (result == DialogButtons.Yes)
				{
					// show busy indicator
					using (XBusyIndicator busy = new XBusyIndicator())
					{
						// The busy indicator stays shown while DoLanReset runs, because the reset
						// takes time and cannot be interrupted.
						busy.Show(View, DialogService, DoLanReset);//重置过程需要时间且不可中断
					}
				}
			};
			DialogService.Show(msgBox);
		}

		private void DoLanReset()
		{
			// An exception is logged and not rethrown. If the LAN initialization throws, the
			// password step is skipped.
			try
			{
				//重置默认LAN配置信息(DHCP IP地址)
				LxiLanUtilities.LanConfigurationInitialize();
				//重置web网站默认密码
				if (WebSiteData.Instance != null)
				{
					//重置web网站密码默认
					var webSitePasswordData = WebSiteData.Instance.CreatePasswordData();
					// Reached only after the LAN initialization returned and a web site data
					// instance exists.
					webSitePasswordData.SetPassword("<default-web-password>");
				}
			}
			catch (Exception e)
			{
				Agilent.SA.SystemInternal.MessageLogger.Instance.PublishException("LxiConfigPanelVM::OnLanReset", e);
			}
		}

	}
}
