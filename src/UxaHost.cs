using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Presentation.Hosts;
using Keysight.XFramework.Presentation.Infrastructure;
using Xsa.Presentation.Host.Services;
using Xsa.Presentation.Host.FrontPanel;


using System;
using System.Threading;
using Keysight.SA.Data;
using System.ComponentModel.Composition;
using Keysight.SA.InstConfInterfaces;
using Agilent.SA.InstInterfaces;
using Agilent.SA.SystemInternal;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using System.Windows;
using Agilent.SA.BaseInst.ResourceCatalog;

namespace Xsa.Presentation.Host
{
	/// <summary>
	/// This is the UI-Thread entryway that the core ISASW calls to start XSA.
	/// </summary>
	[Export(typeof(IHostPresentation))]
	public class UxaHost : PresentationHostBase, IHostPresentation, IContainerForm, ISystemExit, IPreClientLoader, IMessageBoard, IVirtualViewPresentation
	{
		public UxaHost() : this(false) { }
		public string WindowTitle { get; set; } = string.Empty;

		public UxaHost(bool disableCloseButton)
		{
			InstrumentServiceProvider.AddService<IVirtualViewPresentation>(this);

			// Captures the dispatcher of the constructing thread; every later _dispatcher.Invoke
			// marshals onto this thread, so the host must be constructed on the thread that will
			// run the UI.
			_dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
			SAGlobalSessionId.SetUiContext(_dispatcher);
			// Registers a reset for the session's UI context so a static reset clears the
			// dispatcher stored above.
			StaticResetHandler.Register(typeof(SAGlobalSessionId), new StaticResetDelegate(SAGlobalSessionId.ResetUiContext));

			_disableCloseButton = disableCloseButton;
		}

		private void SetPresentationSizing()
		{
			var settings = base.ServiceContext.Get<Keysight.XFramework.Common.ISystemSettingsService>();
			
			ISystemDataService dataService = InstrumentServiceProvider.GetService<ISystemDataService>();
			var sizeEnum = dataService.DataDictionary.SafeGet<IEnumParameter>("DisplayControlSize");
			var frontPanel = base.ServiceContext.Get<Keysight.XFramework.Presentation.IFrontPanel>();
			// With no front panel service the size comes from the EmulHostingEnv registry value,
			// compared after trimming and upper-casing, so " 4u " selects the same branch as "4U".
			if (frontPanel == null) // for simulators?
			{

				// Favor the registry when not hooked to a Sassi service layer
				var sHostingEnvironment = string.Empty;
				// A missing or unreadable value is treated as empty and falls through to the
				// embedded case.
				if (!RegHelper.TryGetSubKeyValue<string>(RegistryKeys.Settings, "EmulHostingEnv", "SA", out sHostingEnvironment, string.Empty))
				    sHostingEnvironment = string.Empty;
				sHostingEnvironment = sHostingEnvironment.Trim().ToUpperInvariant();
				if (sHostingEnvironment == "4U") // big screen 4u
				{
					sizeEnum.DefaultValue = DisplayControlSize.DefaultSize;

					// Synchronize with DC's current value so that the app doesn't have to do it after a drop down
					sizeEnum.Value = DisplayControlSize.DefaultSize; 
					settings.SetSetting("ScreenMode", HostScreenMode.FullScreen);
					settings.SetSetting("HostingEnviroment", HostingEnviroment.Desktop);
				}
				else if (sHostingEnvironment == "6U") // 6U
				{

					sizeEnum.DefaultValue = DisplayControlSize.UxaSize;
					sizeEnum.Value = DisplayControlSize.UxaSize;
					settings.SetSetting("ScreenMode", HostScreenMode.FullScreen);
					settings.SetSetting("HostingEnviroment", HostingEnviroment.Machine);
				}
				else
				{
					// Embedded in applications
					settings.SetSetting("ScreenMode", HostScreenMode.FullScreen);
					// The embedded case leaves the DisplayControlSize parameter untouched and only
					// sets the screen mode and environment.
					settings.SetSetting("HostingEnviroment", HostingEnviroment.Embedded);
				}

				// Returns early so the keyboard layout checks below never run without a front
				// panel.
				return;
			}

			// Only the UXA layout gets DefaultSize; UXA6G and any other layout get UxaSize.
			if (frontPanel.KeyboardLayout == KeyboardLayout.UXA)
			{
				sizeEnum.DefaultValue = DisplayControlSize.DefaultSize;
				sizeEnum.Value = DisplayControlSize.DefaultSize; // Sync
			}
			else if (frontPanel.KeyboardLayout == KeyboardLayout.UXA6G)
			{
				sizeEnum.DefaultValue = DisplayControlSize.UxaSize;
				sizeEnum.Value = DisplayControlSize.UxaSize;
			}
			else
			{
				sizeEnum.DefaultValue = DisplayControlSize.UxaSize;
				sizeEnum.Value = DisplayControlSize.UxaSize; // Sync
			}

			// Reads the value just written, so this branch follows the layout chosen above.
			if (((DisplayControlSize)sizeEnum.Value) == DisplayControlSize.UxaSize)
			{
				// Windows 10 on 6U uses the hard-coded E: path for Cal&Diag -- check for the drive
				if (System.IO.Directory.Exists(@"E:\AlignDataStorage"))
				{
					settings.SetSetting("ScreenMode", HostScreenMode.SizedToContent);
					settings.SetSetting("HostingEnviroment", HostingEnviroment.Machine);
				}
				else
				{
					settings.SetSetting("ScreenMode", HostScreenMode.FullScreen);
					settings.SetSetting("HostingEnviroment", HostingEnviroment.Embedded);
				}
				
			}
			else
			{
				settings.SetSetting("ScreenMode", HostScreenMode.SizedToContent);
				settings.SetSetting("HostingEnviroment", HostingEnviroment.Desktop);
			}
			
		}

		public override void Run()
		{
			_iac = InstrumentServiceProvider.GetService<IApplicationContainer>();

			base.ServiceContext.Add<IHostPluginViewModelApi>(this);

			// Set up thread
			Thread.CurrentThread.Name = "IacUI";
			// The UI thread is raised above normal priority.
			Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;  // the baseband was AboveNormal

			// Turn on this thread's UndoRedo flag to avoid Undo/Redo for whatever is done in this thread.
			Thread.SetData(Thread.GetNamedDataSlot("UndoRedo"), true);

			// Any exception unhandled in the application domain is logged and an error report is
			// launched; the handler does not stop the process from ending.
			Thread.GetDomain().UnhandledException += DomainUnhandledExceptionCatcher;

			// Start the main application controller for the wpf layer
			_mainApp = new MainXsaWpfApplication(base.ServiceContext, new HostUiProxy(this));

			SetPresentationSizing();

			var frontPanel = base.ServiceContext.Get<Keysight.XFramework.Presentation.IFrontPanel>();
			if (frontPanel != null)
			{
				// Register the new common API for beeping, and any other customizing client read/writable Front Panel Service interfaces
				InstrumentServiceProvider.AddService<IFrontPanelService>(new SassiFrontPanelService(frontPanel)); 

				// Update UTC when a key is pressed
				frontPanel.KeyPress += ReportKeyActivity;
			}

			_mainApp.Run();  // Will not return until the entire app closes

			// returning will propagate out into base.Run() and down into Instruments. Application Container mode
			// checks base.HostSelfLocks flag when InstEngine.EndSassi() is called to see how it should handle this return.
		}

		// When an inspected key is down, update UTC -- this is relaying key press activity to SCPI UI interface level
		private void ReportKeyActivity(FPKey key, bool pressed)
		{
			// Key releases are ignored so each press reports activity once.
			if (!pressed) return;

			IFrontPanelService frontPanelProvider = InstrumentServiceProvider.GetService<IFrontPanelService>();
			if (frontPanelProvider != null)
			{
				frontPanelProvider.ReportActivity();
			}
		}

		
		/// <summary>
		/// Any windowless executors (from Execute(FunctionReference fnRef) method) should call these
		/// Checking thread, and marshalling calls to UI thread.
		/// </summary>
		public bool IsUIThread()
		{
			// Throws if called before CreateHostViewModel has set _hostViewModel.
			return _hostViewModel.IsUIThread();
		}

		private void OnApplicationsClosed()
		{
			// Set first so AllHostResourcesReleased is true even if closing or a PrepareForExit
			// handler throws.
			_isAppTerminated = true;
			try
			{
				// Each step has its own catch so a failure in closing does not stop PrepareForExit
				// from being raised.
				_hostViewModel.DoClose();
			}
			catch (Exception ex)
			{
				Agilent.SA.SystemInternal.MessageLogger.Instance.PublishException(GetType().Name + ": Closing all applications on exit", ex);
			}
			try
			{
				if (PrepareForExit != null) 
					PrepareForExit(this, new EventArgs());
			}
			catch (Exception ex)
			{
				Agilent.SA.SystemInternal.MessageLogger.Instance.PublishException(GetType().Name + ": Firing PrepareForExit() event", ex);
			}


			// The condition is never true, so Activated is never raised from here; the branch only
			// references the event.
			if (Math.Abs(1) == 2)
			{
				Activated(null, null);
			}
		}

		#region IHostPresentation Members

		public void SetApplicationIcon(System.Drawing.Icon icon)
		{
			return;
		}
		#endregion



		protected void DomainUnhandledExceptionCatcher(object sender, UnhandledExceptionEventArgs e)
		{
			Exception exc = (Exception)e.ExceptionObject;
			// Set before publishing so the exception is written with report generation on, and the
			// report built next includes it.
			MessageLogger._errGenReport = true;
			MessageLogger.Instance.PublishException("Exception caught by DomainUnhandledExceptionCatcher", exc);
			string report = MessageLogger.CreateReport();
			ErrorReporter.LaunchErrorReporter(report, exc);
		}

		public override IViewModel CreateHostViewModel(Keysight.XFramework.Common.ServiceContext serviceContext)
		{
			// Only the X-Series product family passes true to the view model.
			bool isXseries = LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.X_Series;
			_hostViewModel = new UxaHostViewModel(this, serviceContext, isXseries);
			return _hostViewModel;
		}

		public event EventHandler Activated;

		public bool IsPopupWindowPresent()
		{
			return false;
		}

		/// <summary>
		/// This is a hook for doing screen captures of display without worrying
		/// about popups being on top of the app. For the UXA application, the
		/// popup windows are part of the single screen. So this simply
		/// calls the view model's screen capture
		/// </summary>
		public Exception SaveScreenImage(string path)
		{
			Exception retVal = null;
			// Invoke blocks until the UI thread has run the capture, so retVal is set when it is
			// returned; a missing view model is returned as an exception, not thrown.
			_dispatcher.Invoke(new Action(() =>
			{
				if (_hostViewModel != null)
				{
					retVal = _hostViewModel.SaveScreenImage(path);
				}
				else
				{
					retVal = new NullReferenceException("Host view model not found");
				}
			}));
			return retVal;
		}
		public Exception SaveScreenImage(System.IO.Stream strm)
		{
			Exception retVal = null;
			_dispatcher.Invoke(new Action(() =>
			{
				if (_hostViewModel != null)
				{
					retVal = _hostViewModel.SaveScreenImage(strm);
				}
				else
				{
					retVal = new NullReferenceException("Host view model not found");
				}
			}));
			return retVal;
		}


		public bool ShowLogin()
		{
			return false;
		}


		#region ISystemExit Members

		public event EventHandler PrepareForExit;

		#endregion


		#region IPreClentLoader Members

		public void PreLoad(IApplicationInfo ai)
		{
		}

		#endregion

		#region IMessageBoard Members

		internal string SpooledMessage
		{
			get { return _messageSpooler; }
			set { _messageSpooler = value; }
		}
		internal bool PowerupMessageBoard { get; set; }

		public void ReleaseMessageBoard()
		{
			// Does nothing when the view model does not exist yet.
			_dispatcher.Invoke(new Action(() =>
			{
				if (_hostViewModel != null)
				{
					_hostViewModel.ClosePreloadingMessage();
				}
			}));
		}

		public void ShowMessage(System.Text.StringBuilder sb)
		{
			_dispatcher.Invoke(new Action(() =>
			{
				// Before the view model exists, messages are spooled with a leading newline; the
				// first message shown afterwards carries the whole spool ahead of it, then the
				// spool is emptied.
				if (_hostViewModel == null)
				{
					_messageSpooler += Environment.NewLine;
					_messageSpooler += sb.ToString();
				}
				else if (!String.IsNullOrEmpty(_messageSpooler))
				{
					if (PowerupMessageBoard)
					{
						// Opens the board once for a request made before the view model existed;
						// the flag is cleared so it is not opened again.
						_hostViewModel.ShowPreloadingMessage("Startup Information"); // Not localized
						PowerupMessageBoard = false;
					}
					string msg = _messageSpooler + Environment.NewLine + sb.ToString();
					_hostViewModel.PostPreloadingMessage(msg);
					_messageSpooler = string.Empty;
				}
				else
				{
					_hostViewModel.PostPreloadingMessage(sb.ToString());
				}
			}));
		}

		public void ShowMessage(string msg)
		{
			_dispatcher.Invoke(new Action(() =>
			{
				if (_hostViewModel == null)
				{
					_messageSpooler += Environment.NewLine;
					_messageSpooler += msg;
				}
				else if (!String.IsNullOrEmpty(_messageSpooler))
				{
					if (PowerupMessageBoard)
					{
						_hostViewModel.ShowPreloadingMessage("Startup Information"); // Not localized
						PowerupMessageBoard = false;
					}
					_hostViewModel.PostPreloadingMessage(_messageSpooler + Environment.NewLine + msg);
					_messageSpooler = string.Empty;
				}
				else
				{
					_hostViewModel.PostPreloadingMessage(msg);
				}
			}));
		}

		public void ShowMessageBoard(string caption)
		{
			_dispatcher.Invoke(new Action(() =>
			{
				if (_hostViewModel == null)
				{
					// Records the request so the board is opened later, when the first message
					// arrives while the spool is non-empty and the view model exists.
					PowerupMessageBoard = true;
				}
				else
				{
					_hostViewModel.ShowPreloadingMessage(caption);
				}
			}));
		}

		public void ShowStartupCompleteNotifications()
		{
			// Startup notifications are dropped when no view model exists.
			if(_hostViewModel == null) return;

			if (FpgaUtil.ShowFpgaConfigurationAtStartup)
			{
				_hostViewModel.ShowFpgaConfigurationDialog();
			}
		}

		private void StopDisplayUpdates()
		{
			_dispatcher.Invoke(new Action(() =>
			{
				if (_hostViewModel != null)
				{
					try
					{
						_hostViewModel.StopDisplayUpdates();
					}
					catch (Exception ex)
					{
						// Errors are logged so shutdown continues after a failed display stop.
						MessageLogger.Instance.PublishException(GetType().Name + ".StopDisplayUpdates()", ex);
					}
				}
			}));
		}

		// IVirtualViewPresentation 
		void IVirtualViewPresentation.Add()
		{
			// These view calls are not marshalled to the UI thread and are ignored while no view
			// model exists.
			if(_hostViewModel == null) return;
			_hostViewModel.UserRequestAddMode();
		}

		void IVirtualViewPresentation.ChangeView(string Name)
		{
			if(_hostViewModel == null) return;
			_hostViewModel.ChangeActiveMode(Name);
		}

		void IVirtualViewPresentation.DeleteActiveView()
		{
			if(_hostViewModel == null) return;
			_hostViewModel.DeleteActiveView();
		}

		void IVirtualViewPresentation.DeleteAllButThis()
		{
			if(_hostViewModel == null) return;
			_hostViewModel.DeleteAllButThis();
		}

		void IVirtualViewPresentation.ShowView(IApplicationInfo info)
		{
			if(_hostViewModel == null) return;
			_hostViewModel.ShowActiveMode(info);
		}

		void IVirtualViewPresentation.SaveOrResetDirtyLayout(bool yesNo)
		{
			// Unlike the other view calls, this one is marshalled to the UI thread.
			_dispatcher.Invoke(new Action(() =>
			{
				if (_hostViewModel == null) return;
				_hostViewModel.SaveOrResetDirtyLayout(yesNo);
			}));
		}

		#endregion

		private IApplicationContainer _iac;
		private MainXsaWpfApplication _mainApp;
		private bool _isAppTerminated;
		private bool _disableCloseButton;
		protected System.Windows.Threading.Dispatcher _dispatcher;
		private UxaHostViewModel _hostViewModel;
		private string _messageSpooler;

		/// <summary>
		/// Passes the host's close settings and shutdown callbacks to the main application without
		/// exposing the host itself.
		/// </summary>
		private class HostUiProxy : IHostCloseAppsUI, IHostUI
		{
			private UxaHost _mainform;

			public HostUiProxy(UxaHost mainform)
			{
				_mainform = mainform;
			}

			public bool DisableCloseButton
			{
				get { return _mainform._disableCloseButton; }
			}

			public bool AllHostResourcesReleased
			{
				get { return _mainform._isAppTerminated; }
			}

			public void OnApplicationsClosed()
			{
				_mainform.OnApplicationsClosed();
			}

			// Close without asking any questions, kind of like kill
			public void SafeClose()
			{
				// Calling this throws NotImplementedException.
				throw new NotImplementedException("Should be implemented within MainXsaWpfApplication");
			}

			public void StopDisplayUpdates()
			{
				_mainform.StopDisplayUpdates();
			}

			public bool ShowOkCancelMessage(string msg, string title)
			{
				throw new NotImplementedException("Should be implemented within MainXsaWpfApplication");
			}

			public void CloseMiscellaneousProcesses()
			{
				throw new NotImplementedException("Should be implemented within MainXsaWpfApplication");
			}

		}


	}
}
