/*
 * Backs the service dialog page: a passcode login, a timebase DAC editor, two child pages and
 * launchers for external front panel tests. Controls stay behind the passcode until
 * Account.ValidateUser accepts it, or from the start on a factory image. The DAC is edited through
 * a temporary parameter; an edit sets _isTimebaseChanged, OnSave stores the value through the
 * alignment service and copies it to the calibrated parameter, and LeavePage asks before
 * discarding an unsaved edit. The test programs are started as separate processes from a folder
 * next to the current directory, and the key test releases the front panel service until its
 * process exits.
 */
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.IACUI;
using Agilent.SA.InstInterfaces;
using Agilent.SA.SystemInternal;
using Agilent.SA.Utils;
using Keysight.SA.Data;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using System;
using System.Diagnostics;
using System.IO;

namespace Xsa.Presentation.Host
{
	[View(typeof(ServicePanelView))]
	internal class ServicePanelViewModel : DialogPageViewModelEx
	{
		#region Properties

		/// <summary>
		/// Read once, on first use of the class, from the working directory rather than the
		/// executable's folder.
		/// </summary>
		private static string execPath = System.Environment.CurrentDirectory;

		/// <summary>
		/// The trailing separator lets an executable name be joined by plain concatenation; with
		/// current directory D\bin the key test resolves to
		/// D\bin\..\FrontPanelTests\HardKeyTest.exe.
		/// </summary>
		private static string testDir = Path.Combine(execPath, "..\\FrontPanelTests\\");
		private static string keyTestExe = "HardKeyTest.exe";
		private static string displayTestExe = "DisplayTest.exe";
		private static string touchTestExe = "MultitouchTest.exe";

		private ServiceAlignPanelViewModel _serviceAlignmentPanel;
		private ServiceShowSoftwarePanelViewModel _serviceShowSoftwarePanel;

		private LocalStringValue _passCode;

		private IIntParameter _calDacValue;
		private IIntParameter _tempDacValue;

		private bool _isTimebaseChanged = false;
		private bool _isPermitted = false;

		/// <summary>
		/// Starts visible and is hidden after a successful login or on a factory image.
		/// </summary>
		private bool _isPasscodeVisible = true;

		public bool IsPasscodeVisible
		{
			get { return _isPasscodeVisible; }
			set
			{
				// Change notification fires only on an actual change, so repeated assignments do
				// not refresh the view.
				if (_isPasscodeVisible != value)
				{
					_isPasscodeVisible = value;
					this.NotifyOfPropertyChange(() => IsPasscodeVisible);
				}
			}
		}

		public bool IsCustomerPermitted
		{
			get { return _isPermitted; }
			set
			{
				if (_isPermitted != value)
				{
					_isPermitted = value;
					this.NotifyOfPropertyChange(() => IsCustomerPermitted);
				}
			}
		}

		public bool IsFactoryImage
		{
			get { return Account.IsFactory; }
		}

		public bool ShouldShowControls
		{
			get { return LicenseUtil.IsLaunchingProgramsAllowed; }
		}

		/// <summary>
		/// Always the inverse of ShouldShowControls, so a licence either shows the controls or
		/// shows the message instead.
		/// </summary>
		public bool ShouldShowSf1Msg
		{
			get { return !ShouldShowControls; }
		}

		public string Passcode
		{
			get { return SoftpanelResources.Passcode; }
		}

		public string Service
		{
			get { return SoftpanelResources.Service; }
		}

		public string TimebaseDAC
		{
			get { return SoftpanelResources.TimebaseDAC; }
		}

		public string Advanced
		{
			get { return SoftpanelResources.Advanced; }
		}
		#endregion

		#region Constructor

		public ServicePanelViewModel(IViewDataEx viewData, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
			: base(viewData, parent, viewLocator, serviceContext)
		{
			// Same pattern as the security page: a subclass is left to call Initialize itself.
			if (base.GetType() == typeof(ServicePanelViewModel))
			{
				Initialize();
			}
		}
		#endregion

		protected void Initialize()
		{
			base.Initialize();

			Name.GetFunction = () => { return SoftpanelResources.Service; };

			// Set Label of Passcode Panel
			LocalStringValue enterPassCode = new LocalStringValue("EnterPassCode");
			enterPassCode.Value = SoftpanelResources.EnterServicePasscodeMessage;
			AddValue(enterPassCode);

			_passCode = new LocalStringValue("Passcode");
			_passCode.LabelFunc = SoftpanelResources.Methods.Passcode;
			AddValue(_passCode);

			var action = new ActionValue("Login");
			action.LabelFunc = SoftpanelResources.Methods.Login;
			action.Action = OnSetPassCode;
			AddValue(action);

			// Each child gets its own locator under this view so SwitchPage can later show it in
			// place.
			AddChild(_serviceAlignmentPanel = new ServiceAlignPanelViewModel(ViewData, this, ViewLocator.CreateChild("ShowAlignmentVM"), ServiceContext));

			AddChild(_serviceShowSoftwarePanel = new ServiceShowSoftwarePanelViewModel(ViewData, this, ViewLocator.CreateChild("ShowSoftwareVM"), ServiceContext));

			ISystemDataService dataService = InstrumentServiceProvider.GetService<ISystemDataService>();
			IAlignmentService alignementService = InstrumentServiceProvider.GetService<IAlignmentService>();

			// The calibrated parameter holds the stored value and the temp parameter is the edit
			// buffer; either becomes null if the named parameter is missing or not an integer.
			_calDacValue = dataService["Timebase Calibrated Value"] as IIntParameter;
			_tempDacValue = dataService["Timebase Calibrated Temp Value"] as IIntParameter;

			LocalStringValue serviceControlsMessage = new LocalStringValue("ServiceControlsMessage");
			serviceControlsMessage.Value = SoftpanelResources.ServiceControlsMessage;
			AddValue(serviceControlsMessage);

			LocalStringValue setTimebaseDacMessage = new LocalStringValue("SetTimebaseDACMessage");
			setTimebaseDacMessage.Value = SoftpanelResources.SetTimebaseDACMessage;
			AddValue(setTimebaseDacMessage);
			{
				var tdv = new NumericParamValue(_tempDacValue, "Timebase Calibrated Temp Value");
				tdv.LabelFunc = SoftpanelResources.Methods.TimebaseDAC;
				AddValue(tdv);

				// Whenever the temp parameter changes, ChangedAction marks the timebase as
				// unsaved.
				AddValue(new DependencyValue(ViewData.Data, "CalDacValue", true, _tempDacValue) { ChangedAction = OnCalDacValueChanged });

				action = new ActionValue("Save");
				action.LabelFunc = SoftpanelResources.Methods.Save;
				action.Action = OnSave;
				AddValue(action);

				action = new ActionValue("ShowAlignments");
				action.LabelFunc = SoftpanelResources.Methods.Alignments;
				action.Action = OnShowAlignments;
				AddValue(action);

				action = new ActionValue("ShowSoftware");
				action.LabelFunc = SoftpanelResources.Methods.ShowSoftware;
				action.Action = OnShowSoftware;
				AddValue(action);

				action = new ActionValue("FrontPanelKeyTest");
				action.LabelFunc = SoftpanelResources.Methods.FrontPanelKeyTest;
				action.Action = LaunchFPKeyTest;
				AddValue(action);

				action = new ActionValue("FrontPanelDisplayTest");
				action.LabelFunc = SoftpanelResources.Methods.FrontPanelDisplayTest;
				action.Action = LaunchFPDisplayTest;
				AddValue(action);

				action = new ActionValue("FrontPanelTouchTest");
				action.LabelFunc = SoftpanelResources.Methods.FrontPanelTouchTest;
				action.Action = LaunchFPTouchTest;
				AddValue(action);

				LocalStringValue sf1 = new LocalStringValue("FrontPanelSf1Message");
				sf1.Value = SoftpanelResources.Methods.FrontPanelSf1Message();
				AddValue(sf1);

				action = new ActionValue("HelpGenerator");
				action.LabelFunc = SoftpanelResources.Methods.HelpFileGenerator;
				action.Action = () =>
				{
					SaHelpManager hm = this.GetService<SaHelpManager>();
					hm.GenerateHelpFile();
				};
				AddValue(action);

				action = new ActionValue("HelpUpdate");
				action.LabelFunc = SoftpanelResources.Methods.UpdateHelpFile;
				action.Action = () =>
				{
					SaHelpManager hm = this.GetService<SaHelpManager>();
					hm.UpdateHelpFile();
				};
				AddValue(action);

				action = new ActionValue("Sliders");
				action.LabelFunc = SoftpanelResources.Methods.Sliders;
				action.Action = () =>
				{
				};
				AddValue(action);

				action = new ActionValue("Tests");
				action.LabelFunc = SoftpanelResources.Methods.Tests;
				action.Action = () =>
				{
				};
				AddValue(action);

				action = new ActionValue("Tools");
				action.LabelFunc = SoftpanelResources.Methods.Tools;
				action.Action = () =>
				{
				};
				AddValue(action);

				// A factory image skips the passcode step entirely.
				if (IsFactoryImage)
				{
					IsCustomerPermitted = true;
					IsPasscodeVisible = false;
				}
			}
		}

		//launch front panel key test app
		private void LaunchFPKeyTest()
		{
			// The front panel service is closed while the key test runs and reopened from the
			// Exited handler, which fires only because EnableRaisingEvents is set.
			IFrontPanelService fps = InstrumentServiceProvider.GetService<IFrontPanelService>();
			if (fps != null)
			{
				bool disconnected = false;
				try
				{
					fps.Close();
					disconnected = true;
					Process process = new Process();
					process.StartInfo.FileName = testDir + keyTestExe;
					process.EnableRaisingEvents = true;
					process.Exited += (object o, System.EventArgs e) =>
					{
						fps.Open();
						disconnected = false;
					};
					process.Start();
				}
				catch (Exception e)
				{
					MessageLogger.Instance.PublishException("Front Panel Key Test Launch Error", e);
					// The disconnected flag shows whether Close succeeded, so the service is
					// reopened only if this method had closed it.
					if (disconnected)
						fps.Open();
				}
			}
		}

		//launch front panel display test app
		private void LaunchFPDisplayTest()
		{
			// Unlike the key test, this launch leaves the front panel service open, and a failed
			// start is only logged.
			try
			{
				Process process = new Process();
				process.StartInfo.FileName = testDir + displayTestExe;
				process.Start();
			}
			catch (Exception e)
			{
				MessageLogger.Instance.PublishException("Front Panel Display Test Launch Error", e);
			}
		}

		//launch front panel touch test app
		private void LaunchFPTouchTest()
		{
			try
			{
				Process process = new Process();
				process.StartInfo.FileName = testDir + touchTestExe;
				process.Start();
			}
			catch (Exception e)
			{
				MessageLogger.Instance.PublishException("Front Panel Touch Test Launch Error", e);
			}
		}

		protected override void Activated(object view)
		{
			base.Activated(view);
			// Any pending unsaved flag is dropped whenever the page becomes active again.
			if (_isTimebaseChanged)
				_isTimebaseChanged = false;
		}

		/// <summary>
		/// With an unsaved edit, the page is left only if the user answers No; that reverts the
		/// temp value to the calibrated one, for example 2100 back to 2048, while Yes keeps the
		/// page open.
		/// </summary>
		public override void LeavePage()
		{
			if (_isTimebaseChanged)
			{
				XMessageBox msg = new XMessageBox();
				msg.Message = SoftpanelResources.TimebaseDacChangedButNoSavedMessage;
				msg.Placement = Placement.Center;
				msg.Icon = MessageBoxIcon.MsgBoxQuestion;
				msg.Buttons = DialogButtons.YesNo;
				msg.TakeFocus = false;
				msg.CloseAction = () =>
				{
					if (msg.Result == DialogButtons.No)
					{
						if (_calDacValue != null)
						{
							_tempDacValue.Value = _calDacValue.Value;
							_isTimebaseChanged = false;
						}
						// This runs even when no calibrated parameter exists, leaving the edit in
						// place.
						base.LeavePage();
					}
				};
				DialogService.ShowDialog(msg);
			}
			else
				base.LeavePage();
		}

		/// <summary>
		/// Checks the typed passcode against the current account name; a failure resets both flags,
		/// so an earlier success is withdrawn.
		/// </summary>
		private void OnSetPassCode()
		{
			var scv = this._passCode.Value;
			var userName = AccountUtils.UserName;
			if (Account.ValidateUser(userName, scv))
			{
				IsPasscodeVisible = false;
				IsCustomerPermitted = true;
			}
			else
			{
				IsPasscodeVisible = true;
				IsCustomerPermitted = false;
				XMessageBox msg = new XMessageBox();
				msg.Message = SoftpanelResources.InvalidPasscodeMessage;
				msg.Placement = Placement.Center;
				msg.Icon = MessageBoxIcon.MsgBoxQuestion;
				msg.Buttons = DialogButtons.OK;
				msg.TakeFocus = false;
				DialogService.Show(msg);
			}
		}

		private void OnCalDacValueChanged()
		{
			_isTimebaseChanged = true;
		}

		/// <summary>
		/// Stores the edit and then copies it into the calibrated parameter, so a later revert in
		/// LeavePage returns to the saved value, for example 2100 rather than the earlier 2048.
		/// </summary>
		private void OnSave()
		{
			IAlignmentService alignementService = InstrumentServiceProvider.GetService<IAlignmentService>();
			int val = _tempDacValue.Value;
			alignementService.StoreTimebaseDacCalibratedValue(val);
			_calDacValue.Value = val;
			_isTimebaseChanged = false;
		}

		/// <summary>
		/// Shows the alignment child page created in Initialize.
		/// </summary>
		public void OnShowAlignments()
		{
			SwitchPage(_serviceAlignmentPanel);
		}

		public void OnShowSoftware()
		{
			SwitchPage(_serviceShowSoftwarePanel);
		}
	}
}
