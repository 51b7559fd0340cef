/*
 * Hosts the instrument's WPF front end. It keeps one mode view model per virtual view (screen tab)
 * and swaps, creates or reuses them as the application container and the virtual view manager
 * raise events. Initialize wires services, data-dictionary bindings and event subscriptions, and
 * builds the application-to-view-model table. Container and view events are marshalled to the
 * dispatcher, where LoadModeViewModel replaces the current mode view model, reuses a detached one
 * from an MRU cache, or creates a new one. The flags _screenSwitching and
 * _modeMeasLoadingFlags_IsEdit are set just before a view or application change and read by the
 * handlers that change sets off, so callers must set them first. Keyboard and front-panel keys are
 * filtered by remote, lockout, key-lock and display state, and Suspend turns that state into input
 * suspension with a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Agilent.SA.Types;
using Keysight.SA.Data;
using Keysight.Ccl.Api;
using Keysight.XFramework.Common;
using Keysight.XFramework.Controls.Infrastructure;
using Keysight.XFramework.Model.Common;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Presentation.Hosts;
using Keysight.XFramework.Presentation.Infrastructure;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Agilent.SA.IACUI;
using Agilent.SA.Serialize;
using Agilent.SA.SystemInternal;
using Agilent.SA.Utils;
using Xsa.Presentation.Converters;
using Xsa.Presentation.Host.NoGuiVVM;
using Agilent.SA.WindowsAPI;
using Xsa.Presentation.Infrastructure;
using Tracing = System.Diagnostics.Trace;
using Agilent.SA.IACUI.KeyLogTester;
using Keysight.Ccl.Api.UI.Scpi;
using CommonResources = Agilent.SA.Application.ResourceCatalog.files.Common.CommonResources;

namespace Xsa.Presentation.Host
{
    internal class UxaHostViewModel : InstrumentHostViewModel, IApplicationContainerEvents, IPopupEventHandlers
    {
        private sealed class ModeViewModelEntry
        {
            private Type _modeVmType;
            private IApplicationInfo _appInfo;

            public ModeViewModelEntry(Type modeVmType, IApplicationInfo appInfo)
            {
                _modeVmType = modeVmType;
                _appInfo = appInfo;
            }

            /// <summary>
            /// Evaluated on every read: when ValidOnUI is false the registered type is ignored and
            /// NoGuiModeViewModel is returned, so LoadModeViewModel always gets a type it can
            /// instantiate for the current UI.
            /// </summary>
            public Type ModeVM
            {
                get
                {
                    if (!ValidOnUI)
                    {
                        return typeof(NoGuiModeViewModel);
                    }
                    else
                    {
                        return _modeVmType;
                    }
                }
            }
            /// <summary>
            /// Reads the application info live rather than caching it, so a change in
            /// AvailableInCurrentUI after the table is built changes what ModeVM returns.
            /// </summary>
            public bool ValidOnUI { get { return _appInfo.AvailableInCurrentUI; } }


            /// <summary>
            /// Diagnostic text; for a registered type named X whose application is unavailable in
            /// the current UI this yields "X, ValidOnUI=N". It prints the registered type name, not
            /// the NoGui fallback.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}, ValidOnUI={1}", _modeVmType.Name, ValidOnUI ? "Y" : "N");
            }
        }

        /// <summary>
        /// Bit flags that Suspend ORs together from the remote, local-lockout, key-lock and display
        /// states. All (0xF) is the four bits together, and the combined value is compared with
        /// _suspendType so that unchanged state does no work.
        /// </summary>
        [Flags]
        private enum SuspendType
        {
            None = 0x0,
            Display = 0x1,
            Remote = 0x2,
            KeyLock = 0x4,
            LocalLockout = 0x8,
            All = 0xF
        }

        /// <summary>
        /// Name under which printer settings live in the system settings service; the Changed
        /// subscription in Subscribe only reacts to this name.
        /// </summary>
        private const string PrintSettingName = "PrinterSettings";

        private IApplicationContainer _applicationContainer;
        private IStateManager _stateManager;
        private SaveRecallServiceWpf _saveRecallService;
        private IApplication _activeApplication;
        private TriggerMessageViewModel _triggerMessageHandler;
        private IVirtualViewManager _virtualViewManager;
        private IMessageService _messageService;
        /// <summary>
        /// Mirror of the KeyboardLockout parameter, seeded in Subscribe and updated by
        /// OnKeyLockValueChanged; FrontPanelKeyPress drops keys while it is true and Suspend adds
        /// the KeyLock flag.
        /// </summary>
        private bool _keyLock;
        /// <summary>
        /// Mirror of the DisplayEnable parameter. While false, view-model loading is skipped and
        /// the next key press only re-enables the display.
        /// </summary>
        private bool _displayEnable;
        /// <summary>
        /// When true, Suspend never suspends input for a remote-only state; set once from the
        /// constructor argument.
        /// </summary>
        private bool _neverSuspendInRemote;
        /// <summary>
        /// Mirror of SequencerState. While true, views that are not active keep updating and
        /// mode/measurement changes pause and resume the sequencer around the switch.
        /// </summary>
        private bool _sequencerState;
        private IBooleanParameter _displayEnableParam;
        private BacklightState _backLight;
        private UxaHost _host;
        private IFrontPanelHandler _fpHandler;
        private UserMenuController _userMenuController;
        /// <summary>
        /// UserRequestAddMode refuses to clone another screen once the number of mapped views
        /// reaches this count.
        /// </summary>
        private const int MAX_SCREEN_COUNT = 16;
        private XBusyIndicator _busyIndicator;
        private LocalValue<string> _quickSaveName;
        private KeyboardDialogViewModel _keyboard;
        private ISystemDataService _sysData;
        private IUndoRedoManager _undoRedoManager;
        /// <summary>
        /// Keyed by application name. BuildAppViewModelTable fills it from licensed applications,
        /// and LoadApplicationViewModel adds a NoGui entry for any mode that has no registered WPF
        /// view model.
        /// </summary>
        Dictionary<string, ModeViewModelEntry> _modeViewModelLookupTable = new Dictionary<string, ModeViewModelEntry>();
        /// <summary>
        /// Holds mode view models that are detached from any view, so a later load can reuse one
        /// instead of creating a new one. Items evicted from the cache are disposed by
        /// CacheItemRemoved.
        /// </summary>
        LimitedDepthMruCache<ModeViewModelBaseEx> _modeViewModelCache;
        ModeMeasurementSelectorViewModel modeMeasSelector;
        /// <summary>
        /// One entry per mode view model currently shown on a virtual view. GetModeVM searches it
        /// by value to map a view back to its view model, and its Count is the screen count that
        /// UserRequestAddMode checks.
        /// </summary>
        Dictionary<IViewModel, IVirtualView> _modeVmVirtualViews = new Dictionary<IViewModel, IVirtualView>();
        /// <summary>
        /// When true, LoadModeViewModel replaces the current mode view model in place and caches
        /// the old one; when false, it adds the new view model as another child. Callers set it
        /// immediately before triggering a load.
        /// </summary>
        bool _modeMeasLoadingFlags_IsEdit;
        /// <summary>
        /// Written by ApplyModeMeasViewChanges: it is cleared before the background work starts and
        /// later set to whether that work first loaded a different application.
        /// </summary>
        bool _modeMeasLoadingFlags_ModeAndMeasBothChanging;
        // flag to indicate the UI is switching screen, toolbar ModeKey click event can use it to decide
        // 1. Whether showing the Mode/Meas selector when ModeKey is clicked (if not busy switching screen tab)
        // 2. Whether to allow a measurement switch performed prior to the Mode switch (NOT to allow it if switching screen tab)
        bool _screenSwitching;

        private XMessageBox _msgServiceMessage;
        private MessageBoardViewModel _preloadingMessage;
        private XMessageBox _remoteMessage;
        private XMessageBox _popupMessage;
        private PresetPanelViewModel _presetPanelViewModel;
        /// <summary>
        /// Created on the first GPIB status change. It collapses bursts of remote/local events into
        /// a single Suspend call on the dispatcher.
        /// </summary>
        private EventCompressor _remoteLocalEvents;
        /// <summary>
        /// Remote state seen by the previous Suspend call; used to detect the transition into
        /// remote so that gestures are aborted once.
        /// </summary>
        private bool _previouslyRemote;
        /// <summary>
        /// Suspend combination last applied to the input manager; it starts as None, so the first
        /// change to any other combination is applied.
        /// </summary>
        private SuspendType _suspendType;
        /// <summary>
        /// Re-entrancy guard shared by the two printer-skin sync methods. Each writes the other
        /// side's value, and this flag stops the resulting change notification from syncing back.
        /// </summary>
        private bool _printerSyncInProcess;
        private SaStatusToolBarViewModel _statusToolBarVM;
        private IMultiMeasurementSequencer _sequencer;

        /// <summary>
        /// Runs Initialize only when the object is exactly this type. When a derived type is
        /// constructed, Initialize is not called here; it is protected so that it can be run later.
        /// </summary>
        public UxaHostViewModel(UxaHost host, ServiceContext serviceContext, bool neverSuspendInRemote = false)
            : base(Locator.CreateRoot("UXA"), serviceContext)
        {
            _host = host;
            _neverSuspendInRemote = neverSuspendInRemote;
            if (GetType() == typeof(UxaHostViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            // The base must be initialized first, because the services and locators used below
            // come from it.
            base.Initialize();
            // The help manager is stored in this context and also published on the root context as
            // IHelpService, so lookups from anywhere under the root find the same instance.
            ServiceContext.Add(new SaHelpManager(ServiceContext));
            ServiceContext.RootContext.Add<IHelpService>(ServiceContext.Get<SaHelpManager>());
            // exception catcher for the Dispatcher thread
            Application.Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(DispatcherUnhandledExceptionCatcher);
            // This is not required if the IApplicationContainerWpf object is the same as the host itself (e.g. 89600).  
            // The IApplicationContainer object used by the services can be different that the host VM
            _applicationContainer = InstrumentServiceProvider.GetService<IApplicationContainer>();
            // Subscribes to load, remove and the pre/post switch events. The handlers below run
            // whatever view-model loading these events require.
            _applicationContainer.Advise(this, ContainerEventType.ApplicationLoaded | ContainerEventType.ApplicationRemoved | ContainerEventType.PreApplicationSwitch | ContainerEventType.PostApplicationSwitch);
            _stateManager = InstrumentServiceProvider.GetService<IStateManager>();
            _userMenuController = new UserMenuController();
            _saveRecallService = new SaveRecallServiceWpf(ServiceContext);
            // Registered before _quickSaveName is seeded, because GetCurrentQsFile looks
            // ISaveRecallService up from the provider.
            InstrumentServiceProvider.AddService<ISaveRecallService>(_saveRecallService);

            _sysData = InstrumentServiceProvider.GetService<ISystemDataService>();

            // The status toolbar view model is kept in a field as well, because later loads call
            // its undo/redo and edit-mode members directly.
            _statusToolBarVM = new SaStatusToolBarViewModel(this, ServiceContext);
            this.StatusToolBarViewModel.Value = _statusToolBarVM;
            SystemSettings = new UxaSystemDialogViewModel(new SystemViewData(ServiceContext), this, ViewLocator.CreateChild("System"), ServiceContext);
            AddChild(SystemSettings);
            StatusSettings = new StatusViewModel(null, this, ViewLocator.CreateChild("Status"), ServiceContext);
            StatusIndicatorSettings = new StatusIndicatorViewModel(this, ServiceContext);
            this.StatusToolBarViewModel.Value.StatusIndicator = StatusIndicatorSettings;

            // Must run before any application loads, because LoadModeViewModel indexes
            // _modeViewModelLookupTable by mode name.
            BuildAppViewModelTable();
            PrepareTriggerMessageHandler();
            // Both services are fetched before Subscribe runs, because Subscribe casts
            // _virtualViewManager and tests _messageService for null.
            _messageService = InstrumentServiceProvider.GetService<IMessageService>();
            _virtualViewManager = InstrumentServiceProvider.GetService<IVirtualViewManager>();

            _fpHandler = new FrontPanelHandler();
            _busyIndicator = new XBusyIndicator();

            IDataDictionary dd = InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary;
            // Binds the FullScreenXA entry to the FullScreen parameter; each change runs
            // OnFullScreen, which copies the value into the IsFullScreen view value on the UI
            // thread.
            AddValue(new DependencyValue(dd, "FullScreenXA", "FullScreen")
            {
                ChangedAction = OnFullScreen
            });

            // Snapshot taken before the binding is added, so a ChangedAction that reports the same
            // value returns at the equality check without toggling.
            _displayEnableParam = dd.SafeGet<IBooleanParameter>("DisplayEnable");
            _displayEnable = _displayEnableParam.Value;
            AddValue(new DependencyValue(dd, "DisplayEnable", "DisplayEnable")
            {
                ChangedAction = () =>
                {
                    // Returns early when the parameter already matches the mirror, so repeated
                    // notifications for the same value do not re-run the toggle or Suspend.
                    if (_displayEnable == _displayEnableParam.Value)
                    {
                        return;
                    }

                    _displayEnable = _displayEnableParam.Value;
                    // On the dispatcher thread the toggle runs directly; from any other thread it
                    // is invoked on the dispatcher at Render priority.
                    if (Dispatcher.CheckAccess())
                    {
                        OnDisplayEnableToggle();
                    }
                    else
                    {
                        Dispatcher.Invoke(OnDisplayEnableToggle, DispatcherPriority.Render);
                    }
                }
            });
            // 20150514: work around to match skin between IACUI and the Meas Switch dialog
            AddValue(new DependencyValue(dd, "Skin", false, "Themes", "DisplayControlSize")
            {
                ChangedAction = SyncSkin
            });
            // and to synchronize between the printer settings and the hardkey setting
            AddValue(new DependencyValue(dd, "PrinterSkin", false, "PrintTheme")
            {
                ChangedAction = SyncPrinterSkinFromModel
            });
            // Seeded with the current unique quick-save name before OnChange is attached, so the
            // seed value is not passed to SetQuickSaveFileName.
            _quickSaveName = new LocalValue<string>("QuickSaveFileName");
            _quickSaveName.Value = GetCurrentQsFile();
            _quickSaveName.OnChange = SetQuickSaveFileName;
            AddValue(_quickSaveName);
            // Subscribe needs _virtualViewManager and _messageService, which were set above.
            Subscribe();

            _undoRedoManager = InstrumentServiceProvider.GetService<IUndoRedoManager>();

            // Each of these bindings copies one data-dictionary entry into a system setting
            // whenever it changes; SyncUiToParamters below performs the same copies once at
            // startup.
            AddValue(new DependencyValue(dd, "DependMenuPanelPosition", false, "DisplayMenuPanelPosition")
            {
                ChangedAction = () => { SetSystemSetting<RightLeft>("DisplayMenuPanelPosition", "HKPanelOnLeft"); }
            });
            AddValue(new DependencyValue(dd, "DependMenuTabPosition", false, "DisplayMenuTabPosition")
            {
                ChangedAction = () => { SetSystemSetting<RightLeft>("DisplayMenuTabPosition", "HKTabsOnLeft"); }
            });
            AddValue(new DependencyValue(dd, "DependNumericEntryAutoOpen", false, "DisplayNumericEntryAutoOpen")
            {
                ChangedAction = () => { SetSystemSetting<bool>("DisplayNumericEntryAutoOpen", "NumericEntryAutoOpen"); }
            });
            AddValue(new DependencyValue(dd, "DependSystemHints", false, "SystemHints")
            {
                ChangedAction = () => { SetSystemSetting<bool>("SystemHints", "HintsVisible"); }
            });
            AddValue(new DependencyValue(dd, "DependScreenTabPosition", false, "DisplayScreenTabPosition")
            {
                ChangedAction = () => { SetSystemSetting<RightLeft>("DisplayScreenTabPosition", "ScreenTabPosition");  }
            });
            AddValue(new DependencyValue(dd, "DependScreenTabFullScreen", false, "DisplayScreenTabFullScreen")
            {
                ChangedAction = () => { SetSystemSetting<bool>("DisplayScreenTabFullScreen", "ScreenTabFullScreen");  }
            });
            
            // Initial push of all six display parameters into the system settings, since the
            // bindings above only act on later changes.
            SyncUiToParamters();


            // User menus are restored from disk only when the license allows disk access; Dispose
            // saves them under the same condition.
            if (LicenseUtil.IsDiskAccessAllowed)
            {
                _userMenuController.Recall();
            }

            // Cache depth defaults to 50 and can be overridden by the UiCache registry value; the
            // default is passed twice so that it holds whether or not the lookup writes the out
            // value.
            int modeViewCacheSize = 50;
            RegHelper.TryGetKeyValue<int>(RegistryKeys.ROOT, "UiCache", out modeViewCacheSize, 50);
            _modeViewModelCache = new LimitedDepthMruCache<ModeViewModelBaseEx>(modeViewCacheSize, CacheItemRemoved);

            _sequencer = InstrumentServiceProvider.GetService<IMultiMeasurementSequencer>();

            // The icon file is looked up relative to the working directory and applied only if it
            // exists.
            string iconName = ".\\Keysight Gray.ico";
            if (System.IO.File.Exists(iconName))
            {
                Application.Current.MainWindow.Icon = new BitmapImage(new Uri(iconName, UriKind.RelativeOrAbsolute));
            }


            // With no configured title, the main window's current title gets the configuration
            // name appended and is published to the shell; otherwise the configured title is
            // published as is.
            string wtitle = _host.WindowTitle;
            if (String.IsNullOrEmpty(wtitle))
            {
                Application.Current.MainWindow.Title = ControlsHelper.AddConfigNameToTitle(Application.Current.MainWindow.Title);
                GetService<IShell>().SetWindowTitle(Application.Current.MainWindow.Title);
            }
            else
            {
                GetService<IShell>().SetWindowTitle(wtitle);
            }



            // register main hwnd for Xan
            SAWindowsMessages.MainWindowHandle = new System.Windows.Interop.WindowInteropHelper(Application.Current.MainWindow).Handle;
        }

        /// <summary>
        /// Routes quick save through the prompt setting, so it either opens the file-name dialog or
        /// saves at once.
        /// </summary>
        public override void QuickSave()
        {
            QuickSaveWithPromptCheck();
        }

        /// <summary>
        /// Runs the state save and then the base quick save. On the dispatcher thread the save goes
        /// to a pool task so the UI is not blocked; on any other thread it runs synchronously. When
        /// disk access is blocked, only the base call runs, after an error has been posted.
        /// </summary>
        public void PerformQuickSave()
        {
            if (!IsDiskAccessBlocked())
            {
                if (Dispatcher.CheckAccess())
                {
                    Task.Factory.StartNew(() => _stateManager.QuickSave());
                }
                else
                {
                    _stateManager.QuickSave();
                }
            }
            base.QuickSave();
        }
        /// <summary>
        /// The screen is captured before any dialog opens; then the host and the active mode each
        /// open their save settings. Nothing happens when disk access is blocked or no mode is
        /// active.
        /// </summary>
        public override void ShowSaveSettings(object animationOrigin)
        {
            if (!IsDiskAccessBlocked() && ActiveMode != null)
            {
                Exception ex = null;
                CaptureScreenImage(out ex);
                base.ShowSaveSettings(animationOrigin);
                ((ModeViewModelBaseEx)ActiveMode).ShowSaveSettings(animationOrigin);
            }
        }
        /// <summary>
        /// The host's recall settings always open; the mode's recall settings open only when disk
        /// access is allowed and a mode is active.
        /// </summary>
        public override void ShowRecallSettings(object animationOrigin)
        {
            base.ShowRecallSettings(animationOrigin);
            if (!IsDiskAccessBlocked() && ActiveMode != null)
            {
                ((ModeViewModelBaseEx)ActiveMode).ShowRecallSettings(animationOrigin);
            }
        }

        /// <summary>
        /// A non-null param is treated as a page name string and opened on the status view model.
        /// </summary>
        public override void ShowStatusSettings(object animationOrigin, object param = null)
        {
            base.ShowStatusSettings(animationOrigin, param);
            StatusSettings.Activate(new ViewModelActivationInfo() { AnimationOrigin = animationOrigin });
            if (param != null)
            {
                ((StatusViewModel)StatusSettings).ShowPage((string)param);
            }
        }

        /// <summary>
        /// Attaches every handler this host relies on. UnSubscribe detaches the same set, except
        /// the settings-changed lambda. The view-manager events are reached through a cast to the
        /// concrete VirtualViewManager.
        /// </summary>
        void Subscribe()
        {
            ((VirtualViewManager)_virtualViewManager).RemovingView += OnVirtualViewRemoved;
            ((VirtualViewManager)_virtualViewManager).ChangedActiveView += OnActiveViewChanged;
            ((VirtualViewManager)_virtualViewManager).ChangingActiveView += OnActiveViewChanging;
            ((VirtualViewManager)_virtualViewManager).ClonedActiveView += OnActiveViewCloned;
            ((VirtualViewManager)_virtualViewManager).RemoveAllViews += OnRemoveAllViews;
            ((VirtualViewManager)_virtualViewManager).AllViewsRemovedForPreset += OnAllViewsRemovedForPreset;

            // Each mirror field is seeded from the parameter's current value before its handler is
            // attached, so it is correct even if no change event ever fires.
            ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();

            // handling keyboard lockout
            IBooleanParameter keyb = sysData["KeyboardLockout"] as IBooleanParameter;
            _keyLock = keyb.Value;
            keyb.AfterValueChanged += OnKeyLockValueChanged;

            // handling LCD backlight
            IEnumParameter back = sysData["Backlight"] as IEnumParameter;
            _backLight = (BacklightState)back.Value;
            back.AfterValueChanged += OnBackLightValueChanged;

            SystemSettingsService = GetService<ISystemSettingsService>();
            // Only a change to the printer settings matters here; it pushes the printer's capture
            // skin back into the PrintTheme parameter.
            SystemSettingsService.Changed += (settingName) =>
            {
                if (settingName == PrintSettingName)
                {
                    SyncModelFromPrinterSkin();
                }
            };

            // subscribe remote status change
            IGpibService gpibService = InstrumentServiceProvider.GetService<IGpibService>();
            if (gpibService != null)
            {
                gpibService.GpibStatusChanged += OnGpibStatusChanged;
            }

            // subscribe sequencer state change
            IBooleanParameter seqState = sysData["SequencerState"] as IBooleanParameter;
            _sequencerState = seqState.Value;
            seqState.ValueChanged += OnSequencerStateChanged;

            // Popup and progress-bar events are hooked only when the message service exists; the
            // progress-bar handlers are empty.
            if (_messageService != null)
            {
                _messageService.ShowPopupMessage      += OnMessageShowPopupMessage;
                _messageService.ClearPopupMessage     += OnMessageClearPopupMessage;
                _messageService.ShowProgressBar       += OnMessageShowProgressBar;
                _messageService.ClearProgressBar      += OnMessageClearProgressBar;
            }

        }
        /// <summary>
        /// Reverses Subscribe using the same casts and parameter lookups. It is called from
        /// Dispose.
        /// </summary>
        void UnSubscribe()
        {
            ((VirtualViewManager)_virtualViewManager).RemovingView -= OnVirtualViewRemoved;
            ((VirtualViewManager)_virtualViewManager).ChangedActiveView -= OnActiveViewChanged;
            ((VirtualViewManager)_virtualViewManager).ChangingActiveView -= OnActiveViewChanging;
            ((VirtualViewManager)_virtualViewManager).ClonedActiveView -= OnActiveViewCloned;
            ((VirtualViewManager)_virtualViewManager).RemoveAllViews -= OnRemoveAllViews;
            ((VirtualViewManager)_virtualViewManager).AllViewsRemovedForPreset -= OnAllViewsRemovedForPreset;

            ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();

            // handling keyboard lockout
            IBooleanParameter keyb = sysData["KeyboardLockout"] as IBooleanParameter;
            keyb.AfterValueChanged -= OnKeyLockValueChanged;

            // handling LCD backlight
            IEnumParameter back = sysData["Backlight"] as IEnumParameter;
            back.AfterValueChanged -= OnBackLightValueChanged;

            // unsubscribe remote status change
            IGpibService gpibService = InstrumentServiceProvider.GetService<IGpibService>();
            if (gpibService != null)
            {
                gpibService.GpibStatusChanged -= OnGpibStatusChanged;
            }

            // unsubscribe sequencer state change
            IBooleanParameter seqState = sysData["SequencerState"] as IBooleanParameter;
            seqState.ValueChanged -= OnSequencerStateChanged;

            if (_messageService != null)
            {
                _messageService.ShowPopupMessage -= OnMessageShowPopupMessage;
                _messageService.ClearPopupMessage -= OnMessageClearPopupMessage;
                _messageService.ShowProgressBar -= OnMessageShowProgressBar;
                _messageService.ClearProgressBar -= OnMessageClearProgressBar;
            }
        }

        /// <summary>
        /// Set in Subscribe from the service context; used to watch for printer settings changes.
        /// </summary>
        ISystemSettingsService SystemSettingsService { get; set; }
        /// <summary>
        /// Walks the licensed applications and, for each one that is usable in the current UI and
        /// names both a WPF view type and an assembly, loads that assembly and resolves the type.
        /// GetType is called with throwOnError and ignoreCase both true, so a missing type throws,
        /// and Add throws if two entries share a name.
        /// </summary>
        void BuildAppViewModelTable()
        {
            IApplicationFinder appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
            Hashtable appList = appFinder.LicensedApplications;
            IDictionaryEnumerator iter = appList.GetEnumerator();
            while (iter.MoveNext())
            {
                IApplicationInfo appInfo = iter.Value as IApplicationInfo;
                if (appInfo != null && 
                    appInfo.AvailableInCurrentUI &&
                   !String.IsNullOrEmpty(appInfo.ViewImplementorWpf) && !String.IsNullOrEmpty(appInfo.ViewAssemblyNameWpf))
                {
                    Assembly vvAssembly = Assembly.Load(appInfo.ViewAssemblyNameWpf);
                    _modeViewModelLookupTable.Add(appInfo.Name, new ModeViewModelEntry(vvAssembly.GetType(appInfo.ViewImplementorWpf, true, true), appInfo));
                }
            }
        }

        /// <summary>
        /// Entry point for showing an application. It returns at once while the display is disabled
        /// or when the requested mode and measurement are already shown. Otherwise it moves the
        /// measurement-switch subscriptions to the container's current application, makes sure a
        /// lookup entry exists, and builds or swaps the mode view model.
        /// </summary>
        protected virtual void LoadApplicationViewModel(IApplicationInfo ai)
        {
            if (!_displayEnable)
            {
                return;
            }
            // no need to handle event when the loading mode meas are the same as current ones
            if (ai == null || LoadingModeMeasAreSameAsCurrent(ai))
            {
                return;
            }

            // Both timing parameters are reset to -1, so a reader can tell that no timing was
            // recorded for this switch; LoadModeViewModel fills them in afterwards.
            IInt64Parameter outReset = _sysData.DataDictionary.SafeGet<IInt64Parameter>("MeasSwitchOut");
            outReset.Value = -1;

            IInt64Parameter inReset = _sysData.DataDictionary.SafeGet<IInt64Parameter>("MeasSwitchIn");
            inReset.Value = -1;

            // Detaches from the previous application before the field is overwritten, so stale
            // measurement events stop arriving.
            UnSubscribeMeasurementEvents(_activeApplication);

            _activeApplication = _applicationContainer.CurrentApplication as IApplication;

            string mode = _activeApplication.Name;

            // Handle cases where there is no GuiVVM concrete class exported for the given mode
            if (!_modeViewModelLookupTable.ContainsKey(mode))
            {
                _modeViewModelLookupTable.Add(mode, new ModeViewModelEntry(typeof(NoGuiModeViewModel), ai));
            }

            _activeApplication = _applicationContainer.CurrentApplication as IApplication;

            // The view model is loaded before the undo/redo lists refresh and before measurement
            // events are re-attached.
            LoadModeViewModel();
            _statusToolBarVM.UpdateUndoRedoLists();

            SubscribeMeasurementEvents(_activeApplication);
        }




        /// <summary>
        /// Eviction callback for the MRU cache: a view model pushed out of the cache is disposed.
        /// </summary>
        static void CacheItemRemoved(ModeViewModelBaseEx obj)
        {
            obj.Dispose();
        }

        /// <summary>
        /// Makes the view model for _activeApplication the active mode. The previous mode is stored
        /// and unselected first. When a screen switch is in progress, the view model already mapped
        /// to the active view is used. Otherwise a matching detached one is taken from the cache or
        /// a new one is created, and then it either replaces the previous view model (edit) or is
        /// added as a new child. The timings are written to MeasSwitchOut and MeasSwitchIn in
        /// milliseconds.
        /// </summary>
        void LoadModeViewModel()
        {
            string mode = _activeApplication.Name;
            Stopwatch sw = Stopwatch.StartNew();
            long init = 0;

            IInt64Parameter outReset = _sysData.DataDictionary.SafeGet<IInt64Parameter>("MeasSwitchOut");
            outReset.Value = -1;

            IInt64Parameter inReset = _sysData.DataDictionary.SafeGet<IInt64Parameter>("MeasSwitchIn");
            inReset.Value = -1;


            // Indexing throws KeyNotFoundException for an unknown mode; LoadApplicationViewModel
            // adds a missing key before calling here.
            Type rootViewModelInfoType = _modeViewModelLookupTable[mode].ModeVM;

            IVirtualViewManager vvman = InstrumentServiceProvider.GetService<IVirtualViewManager>();

            // The previous mode's user menu is stored before anything changes. With the sequencer
            // off, its updates stop, because a hidden page does not update.
            ModeViewModelBaseEx prevModeVM = null;
            if (ActiveMode != null)
            {
                _userMenuController.StoreUserMenu(ActiveMode); //store current user menu
                prevModeVM = ActiveMode as ModeViewModelBaseEx;
                prevModeVM.ModeUnselected();
                if (!_sequencerState)
                {
                    // Sequencer state=0 --> mode page doe not update when not visible
                    prevModeVM.StopUpdate();
                }
            }

            int uiScreenIndex = Screens.ActiveScreenIndex;
            ModeViewModelBaseEx vm = null;

            // On a screen switch, no view model is created or replaced: the one already mapped to
            // the active view becomes the active mode.
            if (_screenSwitching)
            {
                // NOTE: This allows for creation of new views for recalled screens--they are updated when the screen is selected

                vm = GetModeVM(vvman.ActiveView);
                ActiveMode = vm;
            }
            else
            {
                // check if the measurement associated with the new vm is currently active,remove it from the cache
                vm = _modeViewModelCache.GetAndDecache(vm1 => vm1.GetType() == rootViewModelInfoType && vm1.Application == _activeApplication &&
                                                                // the MeasurementVM should be the active one
                               ((MeasurementViewModelBaseEx)vm1.ActiveMeasurement).Measurement == vm1.Application.CurrentMeasurement);
                // The cache lookup above reuses a detached view model only if its type and
                // application match and its measurement view model wraps the application's current
                // measurement; a hit is removed from the cache. On a miss, a new one is created.
                if (vm == null)
                {
                    // Finds a free locator: the title has ';' turned into a space and '/' removed,
                    // and the index starts at 1 and rises until no child or cached view model uses
                    // that locator. For example, title "A/B;C" tries "AB C" with index 1 and, if
                    // that is taken, index 2.
                    Locator locator = null;
                    int ii = 1;
                    while (true)
                    {
                        locator = ViewLocator.CreateChild(_activeApplication.ApplicationInfo.Title.Replace(';', ' ').Replace("/",""), ii);
                        if (!ChildViewModels.Concat<IViewModel>(_modeViewModelCache).Any(child => child.ViewLocator == locator))
                        {
                            break;
                        }
                        ii++;
                    }
                    // The concrete type is created by reflection with the application, this host,
                    // the locator and the service context as constructor arguments.
                    vm = Reflect.CreateInstance<ModeViewModelBaseEx>(rootViewModelInfoType, new object[] { _activeApplication, this, locator, ServiceContext }, true);
                }

                // The tab shows the view's custom name when one is set, otherwise its default
                // name.
                if (!string.IsNullOrEmpty(vvman.ActiveView.CustomName))
                {
                    vm.TabName.Value = vvman.ActiveView.CustomName;
                }
                else
                {
                    vm.TabName.Value = vvman.ActiveView.Name;
                }

                // init holds the lookup-and-create time; the same stopwatch is restarted later to
                // time the connect phase.
                init = sw.ElapsedMilliseconds;
                sw.Stop();

                // Edit case: the visible screen keeps its tab, and only its view model is
                // exchanged. The old view model leaves the view map and disconnects its adapters,
                // is replaced in the child list, and only then goes into the cache. The replace
                // time is written to MeasSwitchOut.
                if (_modeMeasLoadingFlags_IsEdit && prevModeVM != null)
                {
                    // An existing visible mode & measurement view are retained, so replace the mode view model
                    // An active mode and measurement should not be passed to the cache, not yet

                    _modeVmVirtualViews.Remove(prevModeVM);

                    prevModeVM.DisconnectViewAdapters();

                    Stopwatch sw2 = Stopwatch.StartNew();
                    ReplaceChild(prevModeVM, vm, false);
                    _modeViewModelCache.Add(prevModeVM);
                    outReset.Value = sw2.ElapsedMilliseconds;
                }
                else
                {
                    // Not editing, or no previous mode: the new view model becomes an extra child,
                    // which is the path used after a view is cloned.
                    AddChild(vm);
                }

                // Restarted so that the connect, start-update and edit-mode steps below are timed
                // separately from creation.
                sw.Restart();

                ((VirtualView)vvman.ActiveView).ViewNameChanged -= OnViewNameChanged;
                ((VirtualView)vvman.ActiveView).ViewNameChanged += OnViewNameChanged;

                // The rename handler is removed and then added, so it stays attached once even if
                // this view was loaded before.
                ActiveMode = vm;

                // Adapters are connected only after the view model becomes ActiveMode.
                vm.ConnectViewAdapters();

                // The new view model is mapped to the active view unless it is already mapped,
                // because adding a duplicate key would throw.
                if (!_modeVmVirtualViews.ContainsKey(vm))
                {
                    _modeVmVirtualViews.Add(ActiveMode, vvman.ActiveView);
                }

                _userMenuController.RestoreUserMenu(ActiveMode);
            }

            // Runs on both paths, including screen switches: measurement info is configured and
            // updates are started.
            vm.ConfigureMeasurementInfo();

            vm.StartUpdate();

            // The edit-mode toolbar icon follows the active measurement. If editing is not
            // supported, edit mode is also switched off, so it cannot stay on for a measurement
            // that lacks it.
            bool editModeSupported = (ActiveMode.ActiveMeasurement as MeasurementViewModelBaseEx).EditModeSupported;
            _statusToolBarVM.EnableEditModeIcon.Value = editModeSupported;
            if (!editModeSupported)
            {
                _statusToolBarVM.EditMode.Value = false;
            }

            // Writes creation plus connect time; for example, init 120 and 30 ms after the restart
            // give 150. On a screen switch init stays 0, so MeasSwitchIn keeps the -1 set earlier.
            if (init != 0)
            {
                inReset.Value = sw.ElapsedMilliseconds + init;
            }

            Tracing.WriteLine("LoadModeViewModel: Load completed");
        }

        /// <summary>
        /// Virtual so that a derived host can supply its own trigger message handling; the handler
        /// must exist before the popup members that forward to it are called.
        /// </summary>
        protected virtual void PrepareTriggerMessageHandler()
        {
            _triggerMessageHandler = new TriggerMessageViewModel(this,
                                                                 ViewLocator.CreateChild("TriggerMessages"),
                                                                 ServiceContext);
        }
        
        /// <summary>
        /// A measurement swap inside the current application replaces the current view model in
        /// place. This is ignored while the display is off or while a screen switch drives the load
        /// itself. The load runs synchronously on the dispatcher.
        /// </summary>
        protected virtual void MeasurementSwappedHandler(object sender, EventArgs e)
        {
            if (!_displayEnable || _screenSwitching)
            {
                return;
            }

            _modeMeasLoadingFlags_IsEdit = true;
            Dispatcher.Invoke(LoadModeViewModel);
        }

        /// <summary>
        /// Before a measurement switch, the current view model stops updating unless the sequencer
        /// needs it to keep running; this is skipped while the display is off or a screen is
        /// switching.
        /// </summary>
        protected virtual void PreMeasurementSwitchHandler(object sender, EventArgs e)
        {
            if (!_displayEnable || _screenSwitching)
            {
                return;
            }
            ModeViewModelBaseEx prevVM = ActiveMode as ModeViewModelBaseEx;
            if (prevVM != null && !_sequencerState)
            {
                prevVM.StopUpdate();
            }
        }

        #region IApplicationContainerEvents Members

        /// <summary>
        /// A newly loaded application replaces the current view model in place. The wait handle is
        /// signalled even when the display is disabled, so waiters are released either way.
        /// </summary>
        void IApplicationContainerEvents.OnApplicationLoaded(object sender, ContainerEventArgs args)
        {
            if (_displayEnable)
            {
                _modeMeasLoadingFlags_IsEdit = true;
                _screenSwitching = false;
                Dispatcher.Invoke(new Action<IApplicationInfo>(LoadApplicationViewModel), args.m_applicationInfo);
            }
            ((IApplicationWait)_applicationContainer).DisplayWaitSet();
        }

        void IApplicationContainerEvents.OnApplicationRemoved(object sender, ContainerEventArgs args)
        {
        }
        /// <summary>
        /// Every mapped view model stops updating before the switch, not only the active one.
        /// </summary>
        void IApplicationContainerEvents.PreApplicationSwitched(object sender, ContainerEventArgs args)
        {
            StopDisplayUpdates();
        }
        /// <summary>
        /// If a screen switch caused the application change, the load is not an edit, because the
        /// screen change already chose the view; otherwise it is an edit in place. _screenSwitching
        /// is cleared after the synchronous load, and the wait handle is signalled in every case.
        /// </summary>
        void IApplicationContainerEvents.PostApplicationSwitched(object sender, ContainerEventArgs args)
        {
            if (_displayEnable)
            {
                if (_screenSwitching)
                {
                    // let the screen change triggers the edit action
                    _modeMeasLoadingFlags_IsEdit = false;
                }
                else
                {
                    _modeMeasLoadingFlags_IsEdit = true;
                }
                Dispatcher.Invoke(new Action<IApplicationInfo>(LoadApplicationViewModel), args.m_applicationInfo);
                _screenSwitching = false;
            }
            ((IApplicationWait)_applicationContainer).DisplaySwitchedWaitSet();
        }
        /// <summary>
        /// Empty hooks that derived hosts can override.
        /// </summary>
        protected virtual void ConnectAlignmentEvents()
        {
        }
        protected virtual void DisconnectAlignmentEvents()
        {
        }

        #endregion

        /// <summary>
        /// Reads the "Quick Save Prompt" enum: Prompt opens the file-name keyboard, and any other
        /// value saves immediately.
        /// </summary>
        void QuickSaveWithPromptCheck()
        {
            ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();
            IEnumParameter param = sysData.DataDictionary.SafeGet<IEnumParameter>("Quick Save Prompt");
            if ((QuickSaveType)(param).Value == QuickSaveType.Prompt)
            {
                ShowQuickSavePrompt();
            }
            else
            {
                PerformQuickSave();
            }
        }

        /// <summary>
        /// Only one prompt is opened at a time; _keyboard stays set until QsPromptClose clears it.
        /// The dialog is coupled to _quickSaveName, so an accepted name goes through
        /// SetQuickSaveFileName.
        /// </summary>
        void ShowQuickSavePrompt()
        {
            if (_keyboard == null)
            {
                _keyboard = KeyboardDialogViewModel.OpenCoupled(_quickSaveName,
                    GetCurrentQsFile(), true, SoftpanelResources.FileName, ServiceContext,
                       this, "Save", KeyboardDialogViewModel.EnterKeyBehavior.CloseIfValid, ValidateName, QsPromptClose);

            }
        }

        /// <summary>
        /// Returning null accepts the name; only null or empty input is rejected, with the standard
        /// message.
        /// </summary>
        string ValidateName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                return null;
            }
            else
            {
                return MessageResource.MsgUserViewNameCannotbeEmpty;
            }
        }

        /// <summary>
        /// Asks the save/recall service for a unique path based on the configured quick-save path
        /// and returns its file name without the extension; for example, a unique path ending in
        /// "Qs2.state" gives "Qs2".
        /// </summary>
        string GetCurrentQsFile()
        {
            ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();
            ISaveRecallService saveRecalService = InstrumentServiceProvider.GetService<ISaveRecallService>();

            IStringParameter param = sysData.DataDictionary.SafeGet<IStringParameter>("Quick Save Path");
            return Path.GetFileNameWithoutExtension(saveRecalService.GetUniqueFilePath(param.Value));
        }

        /// <summary>
        /// Keeps the directory of the current quick-save path and puts the new name in place of the
        /// file part; for example, "new" with a current path "C:\States\old.state" gives
        /// "C:\States\new". Blank names or names with invalid file-name characters leave the path
        /// unchanged and post a GUI-only error.
        /// </summary>
        static void SetQuickSaveFileName(string filename)
        {
            if (!string.IsNullOrWhiteSpace(filename) && filename.IndexOfAny(Path.GetInvalidFileNameChars()) == -1)
            {
                ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();

                IStringParameter param = sysData.DataDictionary.SafeGet<IStringParameter>("Quick Save Path");
                string path = Path.GetDirectoryName(param.Value);
                param.Value = Path.Combine(path, filename);
            }
            else
            {
                IMessageService messageService = InstrumentServiceProvider.GetService<IMessageService>();


                if (messageService != null)
                {
                    messageService.PostErrorMsgGuiOnly(ScpiStatusNumber.CommandError_Mac_InvalidInput , " illegal filename");
                   
                }
            }
        }

        /// <summary>
        /// Clears the single-dialog guard first, so the prompt can open again even after a No; a No
        /// then returns without saving.
        /// </summary>
        void QsPromptClose()
        {
            _keyboard = null;
            if (KeyboardDialogViewModel.Instance.ModalButton == DialogButtons.No)
            {
                return;
            }

            PerformQuickSave();
        }
        /// <summary>
        /// Switches to the screen of the chosen mode view model. The sequencer is paused for the
        /// switch. If the base call already made this the active mode, the sequencer resumes and
        /// nothing more happens. Otherwise the old mode stops updating (sequencer off), and the
        /// view manager's active view is set inside a _screenSwitching window.
        /// </summary>
        public override void UserRequestChangeActiveMode(ModeViewModel modeViewModel)
        {
            if (ActiveMode == modeViewModel || _applicationContainer.ApplicationChangeInProcess)
            {
                return;
            }

            if (_sequencerState)
            {
                _sequencer.Pause();
            }

            base.UserRequestChangeActiveMode(modeViewModel);
            // The base call may already have made this the active mode; in that case there is no
            // view switch to perform, and the paused sequencer is resumed.
            if (ActiveMode == modeViewModel)
            {
                if (_sequencerState)
                {
                    _sequencer.Resume();
                }
                return;
            }


            if (ActiveMode != null && !_sequencerState)
            {
                ((ModeViewModelBaseEx)ActiveMode).StopUpdate();
            }

            // The flag is raised around the ActiveView assignment, so the change and load handlers
            // that run during it take the screen-switch path.
            _screenSwitching = true;

            if (_modeVmVirtualViews.ContainsKey(modeViewModel))
            {
                ((VirtualViewManager)_virtualViewManager).ActiveView = _modeVmVirtualViews[modeViewModel];
            }

            _screenSwitching = false;

            if (_sequencerState)
            {
                _sequencer.Resume();
            }
        }

        /// <summary>
        /// Activates a screen by name, trying custom names before default names; an unknown name
        /// changes nothing, but the sequencer is still paused and resumed.
        /// </summary>
        internal void ChangeActiveMode(string Name)
        {
            _screenSwitching = true;
            _modeMeasLoadingFlags_IsEdit = false;

            if (_sequencerState)
            {
                _sequencer.Pause();
            }

            IVirtualView vv = _virtualViewManager.GetViewByCustomName(Name);
            if (vv == null)
            {
                vv = _virtualViewManager.GetView(Name);
            }
            if (vv != null)
            {
                ((VirtualViewManager)_virtualViewManager).ActiveView = vv;
            }

            _screenSwitching = false;

            if (_sequencerState)
            {
                _sequencer.Resume();
            }
        }

        /// <summary>
        /// Loads the given application's view model as an in-place edit, running on the dispatcher
        /// either directly or through a synchronous Invoke.
        /// </summary>
        internal void ShowActiveMode(IApplicationInfo info)
        {
            Action showAction = new Action(() =>
            {
                _modeMeasLoadingFlags_IsEdit = true;
                _screenSwitching = false;
                LoadApplicationViewModel(info);
            });
            if (Dispatcher.CheckAccess())
            {
                showAction();
            }
            else
            {
                Dispatcher.Invoke(showAction);
            }
        }

        /// <summary>
        /// Removes the active view inside a _screenSwitching window, with editing off, so the view
        /// handlers that run during removal do not treat it as a mode edit.
        /// </summary>
        internal void DeleteActiveView()
        {
            _screenSwitching = true;
            _modeMeasLoadingFlags_IsEdit = false;

            _virtualViewManager.RemoveView(_virtualViewManager.ActiveView.Id);

            _screenSwitching = false;
        }

        /// <summary>
        /// Same window and flags as DeleteActiveView, for removing every view except the active
        /// one.
        /// </summary>
        internal void DeleteAllButThis()
        {
            _screenSwitching = true;
            _modeMeasLoadingFlags_IsEdit = false;

            _virtualViewManager.RemoveAllButActiveView();

            _screenSwitching = false;
        }

        /// <summary>
        /// Forwards the save-or-reset choice for a dirty layout to the active measurement view
        /// model, when both it and its mode exist.
        /// </summary>
        internal void SaveOrResetDirtyLayout(bool yesNo)
        {
            // this only happens when current mode/meas switch is performed before VVM update
            if (ActiveMode != null && ActiveMode.ActiveMeasurement != null)
                (ActiveMode.ActiveMeasurement as MeasurementViewModelBaseEx).SaveOrResetDirtyLayout(yesNo);
        }


        /// <summary>
        /// Ignored while the container is changing applications; otherwise the selector opens in
        /// edit mode and commits through CommitModeMeasEdit.
        /// </summary>
        public override void UserRequestEditActiveMode()
        {
            if (_applicationContainer.ApplicationChangeInProcess)
            {
                return;
            }

            base.UserRequestEditActiveMode();
            ShowSelector(true, CommitModeMeasEdit);
        }

        /// <summary>
        /// Adds a screen by cloning the active view. It is refused once the mapped view count
        /// equals MAX_SCREEN_COUNT (16) or while an application change is in progress. The clone
        /// runs on the dispatcher.
        /// </summary>
        public override void UserRequestAddMode()
        {
            if (_modeVmVirtualViews.Count == MAX_SCREEN_COUNT || _applicationContainer.ApplicationChangeInProcess)
            {
                return;
            }
            Action ms = () =>
                {
                    if (ActiveMode != null && !_sequencerState)
                    {
                        ((ModeViewModelBaseEx)ActiveMode).StopUpdate();
                    }
                    CloneMode();
                };
	        if (Dispatcher.CheckAccess())
	        {
                ms();
	        }
	        else
	        {
                Dispatcher.Invoke(ms);
	        }    
            
        }

        /// <summary>
        /// Editing is cleared before Clone, so the LoadModeViewModel run by OnActiveViewCloned adds
        /// a new child instead of replacing the current view model.
        /// </summary>
        void CloneMode()
        {
            _modeMeasLoadingFlags_IsEdit = false;
            _screenSwitching = false;
            _virtualViewManager.Clone();
            Tracing.WriteLine("UserRequestAddMode: Clone completed");
        }

        /// <summary>
        /// Provides this UI to the external entities that need to know whether the given thread  
        /// is a thread in which this UI operates mainly.
        /// </summary>
        /// <returns>
        /// True if the current thread is the thread in which this UI operates mainly in. 
        /// False otherwise, i.e. the current threas is NOT this Ui thread.
        /// </returns>
        public bool IsUIThread()
        {
            // Same test the host uses everywhere before choosing direct execution or dispatcher
            // marshalling.
            return Dispatcher.CheckAccess();
        }
        

        /// <summary>
        /// Selector callback: marks the coming load as an in-place edit, then applies the chosen
        /// mode, measurement and view.
        /// </summary>
        protected void CommitModeMeasEdit(IApplicationInfo selectedInfo, bool clone)
        {
            _modeMeasLoadingFlags_IsEdit = true;

            ApplyModeMeasViewChanges(selectedInfo);
        }

        /// <summary>
        /// The selector is built on first use, and the callback passed at that time is kept. Later
        /// calls only refresh its content from the active view and show it, and only if it is not
        /// already open.
        /// </summary>
        void ShowSelector(bool editCurrentMode, Action<IApplicationInfo, bool> selectAction)
        {
            if (modeMeasSelector == null)
            {
                modeMeasSelector = new ModeMeasurementSelectorViewModel(selectAction, this, ViewLocator.CreateChild("ModeMeasViewSelector"), ServiceContext);
            }
            if (!modeMeasSelector.IsOpen)
            {
                this.CloseDialogs();
                modeMeasSelector.UpdateContent(_virtualViewManager.ActiveView);
                DialogService.ShowDialog(modeMeasSelector, this, null);
            }
        }


        /// <summary>
        /// Applies a selector choice in a background task. It loads the application if it differs
        /// (only when a measurement is chosen), selects the measurement, recorded as an undoable
        /// change when the name differs, then sets ActiveViewName. The sequencer is paused for the
        /// whole sequence. Nothing runs while the display is off.
        /// </summary>
        void ApplyModeMeasViewChanges(IApplicationInfo selectedAppInfo)
        {
            if (!_displayEnable)
            {
                return;
            }
            // The chosen view is read before the task starts, on the calling thread.
            IViewInfo activeViewInfo = selectedAppInfo.ActiveMeasurement != null ? selectedAppInfo.ActiveMeasurement.ActiveViewInfo : null;
            _modeMeasLoadingFlags_ModeAndMeasBothChanging = false;
            Task.Factory.StartNew(() =>
            {
                bool modeChange = false;
                if (_sequencerState)
                {
                    _sequencer.Pause();
                }
                if (selectedAppInfo != _applicationContainer.CurrentApplicationInfo)
                {
                    if (selectedAppInfo.ActiveMeasurement != null)
                    {
                        // LoadApplication sets off the container events that load the new view
                        // model; modeChange records that this happened, for the flag set below.
                        _applicationContainer.LoadApplication(selectedAppInfo.Name, selectedAppInfo.ActiveMeasurement.Name);
                        modeChange = true;
                    }
                }

                IApplication app = _applicationContainer.CurrentApplication as IApplication;

                IMeasurementInfo selectedMeasInfo = selectedAppInfo.ActiveMeasurement;
                IViewInfo selectedViewInfo = activeViewInfo;
                if (app != null)
                {
                    if (selectedMeasInfo != null)
                    {
                        // Only a real measurement change is recorded as an undoable transaction;
                        // reselecting the same name calls SelectMeasurement directly.
                        if (app.CurrentMeasurement.Name != selectedMeasInfo.Name)
                        {
                            _undoRedoManager.TransactChange(SoftpanelResources.Methods.MeasSwitch, () => { app.SelectMeasurement(selectedMeasInfo); });
                        }
                        else
                        {
                            app.SelectMeasurement(selectedMeasInfo);
                        }
                        _modeMeasLoadingFlags_ModeAndMeasBothChanging = modeChange;
                    }
                    if (selectedViewInfo != null)
                    {
                        // The view is chosen by writing its name to the measurement's
                        // ActiveViewName parameter; if that parameter is missing or not a string
                        // parameter, the view is left as is.
                        IStringParameter param = app.CurrentMeasurement.DataDictionary["ActiveViewName"] as IStringParameter;
                        if (param != null)
                        {
                            param.Value = selectedViewInfo.Name;
                        }
                    }
                }

                if (_sequencerState)
                {
                    _sequencer.Resume();
                } 
            });
        }

        /// <summary>
        /// Re-reads SequencerState (a missing parameter counts as off) and then starts or stops
        /// updates on every view except the active one, so hidden screens run only while the
        /// sequencer is on. The work runs directly on the dispatcher or is queued there without
        /// waiting.
        /// </summary>
        void OnSequencerStateChanged(object sender, EventArgs e)
        {
            IBooleanParameter seqState = InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary["SequencerState"] as IBooleanParameter;
            _sequencerState = seqState != null && seqState.Value;

            Action action = () =>
            {
                if (_sequencerState)
                {
                    foreach (IVirtualView vv in _virtualViewManager.Views)
                    {
                        if (vv != _virtualViewManager.ActiveView)
                        {
                            ModeViewModelBaseEx modeVm = GetModeVM(vv);
                            if (modeVm != null)
                            {
                                modeVm.StartUpdate();
                            }
                        }
                    }
                }
                else
                {
                    foreach (IVirtualView vv in _virtualViewManager.Views)
                    {
                        if (vv != _virtualViewManager.ActiveView)
                        {
                            ModeViewModelBaseEx modeVm = GetModeVM(vv);
                            if (modeVm != null)
                            {
                                modeVm.StopUpdate();
                            }
                        }
                    }
                }
            };

            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// The sender is the view being removed. Its view model is detached synchronously on the
        /// dispatcher, so tabs and views stay aligned.
        /// </summary>
        void OnVirtualViewRemoved(object sender, EventArgs e)
        {
            IVirtualView vv = sender as VirtualView;
            if (vv == null)
            {
                return;
            }

            // To process required VVM removal on IACUI thread
            //  in time for the UI to keep view/tab aligned
            if (Dispatcher.CheckAccess())
            {
                RemoveVirtualView(vv);
            }
            else
            {
                Dispatcher.Invoke(new Action<IVirtualView>(RemoveVirtualView), vv);
            }
        }

        /// <summary>
        /// Unmaps the view model, stops its updates unless the sequencer is on, removes it from the
        /// children and parks it in the MRU cache for possible reuse. A view with no mapped view
        /// model is ignored.
        /// </summary>
        void RemoveVirtualView(IVirtualView vv)
        {
            ModeViewModelBaseEx modeVm = GetModeVM(vv);
            if (modeVm == null)
            {
                return;
            }
            _modeVmVirtualViews.Remove(modeVm);
            if (!_sequencerState)
            {
                modeVm.StopUpdate();
            }
            RemoveChild(modeVm, false, false);
            _modeViewModelCache.Add(modeVm);
        }

        /// <summary>
        /// Runs before the active view changes, synchronously on the dispatcher, so the outgoing
        /// view model is released before the new one is activated.
        /// </summary>
        void OnActiveViewChanging(object sender, EventArgs e)
        {
            IVirtualView vv = sender as IVirtualView;
            if (vv == null)
            {
                return;
            }
            // to process required VVM active changeover on the UI thread
            // in time for the UI to keep tab and active screen aligned
            if (Dispatcher.CheckAccess())
            {
                ViewChanging(vv);
            }
            else
            {
                Dispatcher.Invoke(
                    new Action<IVirtualView>(ViewChanging), vv);
            }
        }

        /// <summary>
        /// Unselects the outgoing view model, stops it when the sequencer is off, disconnects its
        /// adapters and stops listening for its view's renames. ViewChanged later undoes each step
        /// for the incoming view.
        /// </summary>
        void ViewChanging(IVirtualView vv)
        {
            ModeViewModelBaseEx modeVm = GetModeVM(vv);
            if (modeVm != null)
            {
                modeVm.ModeUnselected();
                if (!_sequencerState)
                {
                    modeVm.StopUpdate();
                }

                modeVm.DisconnectViewAdapters();
                ((VirtualView)vv).ViewNameChanged -= OnViewNameChanged;
            }
        }

        /// <summary>
        /// Runs after the active view has changed, synchronously on the dispatcher.
        /// </summary>
        void OnActiveViewChanged(object sender, EventArgs e)
        {
            IVirtualView vv = sender as IVirtualView;
            if (vv == null)
            {
                return;
            }
            // to process required VVM active changeover on the UI thread
            // in time for the UI to keep tab and active screen aligned
            if (Dispatcher.CheckAccess())
            {
                ViewChanged(vv);
            }
            else
            {
                Dispatcher.Invoke(
                  new Action<IVirtualView>(ViewChanged), vv);
            }
        }

        /// <summary>
        /// Activates the view model already mapped to the new view: it swaps user menus, repoints
        /// _activeApplication, refreshes the user-view state, reconnects adapters, starts updates
        /// and listens for renames. A view with no mapped view model is ignored; LoadModeViewModel
        /// handles such views on application events.
        /// </summary>
        void ViewChanged(IVirtualView vv)
        {
            ModeViewModelBaseEx modeVm = GetModeVM(vv);
            if (modeVm != null)
            {
                _userMenuController.StoreUserMenu(ActiveMode); //store current user menu
                ActiveMode = modeVm;
                _userMenuController.RestoreUserMenu(ActiveMode); //restore new user menu
                _activeApplication = _applicationContainer.GetApplication(modeVm.ApplicationInfo.Name) as IApplication;
                (ActiveMode.ActiveMeasurement as MeasurementViewModelBaseEx).UpdateUserViewState();
                modeVm.ConnectViewAdapters();
                modeVm.StartUpdate();
                ((VirtualView)vv).ViewNameChanged += OnViewNameChanged;
                
                // With the sequencer on, the state handler is run again so that every view that is
                // no longer active, including the one just left, gets StartUpdate.
                if (_sequencerState)
                {
                    OnSequencerStateChanged(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Raised by the view manager with the single view left after a preset; the sender is that
        /// view.
        /// </summary>
        void OnAllViewsRemovedForPreset(object sender, EventArgs e)
        {
            IVirtualView vv = sender as IVirtualView;
            if (vv == null)
            {
                return;
            }

            // To process required VVM removal on IACUI thread
            //  in time for the UI to keep view/tab aligned
            if (Dispatcher.CheckAccess())
            {
                AllViewsRemovedForPreset(vv);
            }
            else
            {
                Dispatcher.Invoke(new Action<IVirtualView>(AllViewsRemovedForPreset), vv);
            }
        }

        /// <summary>
        /// Reloads the preset view's application as an in-place edit, then clears the flag so later
        /// loads start in add mode.
        /// </summary>
        void AllViewsRemovedForPreset(IVirtualView newView)
        {
            _modeMeasLoadingFlags_IsEdit = true;
            LoadApplicationViewModel(newView.ApplicationInfo);
            _modeMeasLoadingFlags_IsEdit = false;
        }

        /// <summary>
        /// Marshals the full teardown synchronously onto the dispatcher.
        /// </summary>
        void OnRemoveAllViews(object sender, EventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                RemoveAllViews();
            }
            else
            {
                Dispatcher.Invoke(new Action(RemoveAllViews));
            }
        }

        /// <summary>
        /// Detaches measurement events, unselects and stops every mapped view model and removes it
        /// from the children, then empties both the view map and the cache. Clear runs after the
        /// loop, so the dictionary is not changed while it is enumerated.
        /// </summary>
        void RemoveAllViews()
        {
            UnSubscribeMeasurementEvents(_applicationContainer.CurrentApplication as IApplication);

            foreach (KeyValuePair<IViewModel, IVirtualView> entry in _modeVmVirtualViews)
            {
                ModeViewModelBaseEx modeVm = entry.Key as ModeViewModelBaseEx;
                modeVm.ModeUnselected();
                modeVm.StopUpdate();

                RemoveChild(modeVm, false, true);
            }

            _modeVmVirtualViews.Clear();
            _modeViewModelCache.Clear();
        }

        /// <summary>
        /// A cloned view has no view model yet, so one is loaded for it. CloneMode clears editing
        /// first, so the load adds a child.
        /// </summary>
        void OnActiveViewCloned(object sender, EventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                LoadModeViewModel();
            }
            else
            {
                Dispatcher.Invoke(new Action (LoadModeViewModel));
            }
        }

        /// <summary>
        /// Refreshes the active tab name (custom name first) and notifies screen listeners; off the
        /// UI thread it is queued at Send priority without waiting.
        /// </summary>
        void OnViewNameChanged(object sender, EventArgs e)
        {
            Action action = () =>
                {
                    if (ActiveMode != null)
                    {
                        ActiveMode.TabName.Value = string.IsNullOrEmpty(_virtualViewManager.ActiveView.CustomName) ? _virtualViewManager.ActiveView.Name : _virtualViewManager.ActiveView.CustomName;
                    }
                    Screens.FireScreensChanged();
                };
            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Send, action);
            }
        }

        /// <summary>
        /// Reverse lookup from view to view model by linear search. A default pair (no match) gives
        /// null, and so does an entry whose key is not a ModeViewModelBaseEx. Null input or an
        /// empty map also return null.
        /// </summary>
        ModeViewModelBaseEx GetModeVM(IVirtualView vv)
        {
            if (vv == null || _modeVmVirtualViews.Count == 0)
            {
                return null;
            }
            KeyValuePair<IViewModel, IVirtualView> entry = _modeVmVirtualViews.FirstOrDefault(entry1 => entry1.Value == vv);
            return (entry.Equals(default(KeyValuePair<IViewModel, IVirtualView>)) ? null : entry.Key) as ModeViewModelBaseEx;
        }

        /// <summary>
        /// Unsubscribes before releasing owned objects. The cache is cleared here too, which, like
        /// any eviction, goes through CacheItemRemoved.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                UnSubscribe();
                Application.Current.DispatcherUnhandledException -= DispatcherUnhandledExceptionCatcher;
                if (LicenseUtil.IsDiskAccessAllowed)
                {
                    _userMenuController.Save();
                }
                _saveRecallService.Dispose();
                if (_busyIndicator != null)
                {
                    _busyIndicator.Dispose();
                }

                if (_presetPanelViewModel != null)
                {
                    _presetPanelViewModel.Dispose();
                    _presetPanelViewModel = null;
                }
                _modeViewModelCache.Clear();

                if (StatusSettings != null)
                {
                    StatusSettings.Dispose();
                    StatusSettings = null;
                }

                if (StatusIndicatorSettings != null)
                {
                    StatusIndicatorSettings.Dispose();
                    StatusIndicatorSettings = null;
                }
            }
            base.Dispose(isDisposing);
        }

        #region IPopupEventHandlers Members

        /// <summary>
        /// Forwards to the trigger message handler created by PrepareTriggerMessageHandler during
        /// Initialize.
        /// </summary>
        public bool WaitingForTriggerPopupEnabled
        {
            get { return _triggerMessageHandler.WaitingForTriggerEnabled; }
            set { _triggerMessageHandler.WaitingForTriggerEnabled = value; }
        }

        /// <summary>
        /// Intentionally empty; no ERC popup is shown by this host.
        /// </summary>
        public void ClearERCPopup(object sender, EventArgs e)
        {
        }

        public void ClearSourceWaitingForTriggerPopup(object sender, EventArgs e)
        {
            _triggerMessageHandler.ClearSourceWaitingForTrigger(sender, e);
        }

        public void ClearWaitingForTriggerPopup(object sender, EventArgs e)
        {
            _triggerMessageHandler.ClearWaitingForTrigger(sender, e);
        }

        public void ShowERCPopup(object sender, EventArgs e)
        {
        }

        public void ShowSourceWaitingForTriggerPopup(object sender, EventArgs e)
        {
            _triggerMessageHandler.SourceWaitingForTrigger(sender, e);
        }

        public void ShowWaitingForTriggerPopup(object sender, EventArgs e)
        {
            _triggerMessageHandler.ShowWaitingForTrigger(sender, e);
        }

        /// <summary>
        /// True when the requested application is the active mode's application and its current
        /// measurement is the one the active measurement view model wraps. In that case measurement
        /// events are re-attached here, because LoadApplicationViewModel returns early and skips
        /// its own subscribe step.
        /// </summary>
        bool LoadingModeMeasAreSameAsCurrent(IApplicationInfo loadingMode)
        {
            if (loadingMode == null)
            {
                return false;
            }
            if (ActiveMode != null)
            {
                ModeViewModelBaseEx activeMode = (ModeViewModelBaseEx)ActiveMode;

                IApplication loadingApp = _applicationContainer.GetApplication(loadingMode.Name) as IApplication;
                IApplication activeApp = _applicationContainer.GetApplication(activeMode.ApplicationInfo.Name) as IApplication;
                IMeasurement activeMeas = (activeMode.ActiveMeasurement as MeasurementViewModelBaseEx).Measurement as IMeasurement;
                if (loadingApp == activeApp && loadingApp.CurrentMeasurement == activeMeas)
                {
                    SubscribeMeasurementEvents(loadingApp);
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// A single status banner is reused for all message-service popups. Each message sets its
        /// text and a style chosen by entry type (error, warning or status); any other type keeps
        /// the style last used. The box is shown only if it is not already open.
        /// </summary>
        void OnMessageShowPopupMessage(object sender, EventArgs e)
        {
            if (_msgServiceMessage == null)
            {
                _msgServiceMessage = new XMessageBox()
                {
                    Style = MessageBoxStyle.StatusLine,
                    Placement = Placement.BottomCenter,
                    Buttons = DialogButtons.None,
                    IsModal = true
                };
            }

            MessageLineEventArgs ml = e as MessageLineEventArgs;
            Action msgAction =
                () =>
                {
                    _msgServiceMessage.Message = ml.m_messageStr;
                    switch (ml.m_type)
                    {

                        case StatusEntryType.Error:
                            _msgServiceMessage.Style = MessageBoxStyle.ErrorBanner;
                            break;
                        case StatusEntryType.Warning:
                            _msgServiceMessage.Style = MessageBoxStyle.WarningBanner;
                            break;
                        case StatusEntryType.Status:
                            _msgServiceMessage.Style = MessageBoxStyle.StatusBanner;
                            break;
                    }
                    if (!_msgServiceMessage.IsOpen)
                    {
                        DialogService.Show(_msgServiceMessage);
                    }
                };

            if (Dispatcher.CheckAccess())
            {
                msgAction();
            }
            else
            {
                Dispatcher.BeginInvoke((Action)(() => msgAction()));
            }
        }

        /// <summary>
        /// Closes the banner if it was ever created, clearing its text first, on the UI thread.
        /// </summary>
        void OnMessageClearPopupMessage(object sender, EventArgs e)
        {
            if (_msgServiceMessage == null) return;
            if (Dispatcher.CheckAccess())
            {
                _msgServiceMessage.Message = "";
                _msgServiceMessage.Close();
            }
            else
            {
                Dispatcher.BeginInvoke((Action)(() =>
                    {
                        _msgServiceMessage.Message = "";
                        _msgServiceMessage.Close();
                    }));
            }
        }

        void OnMessageShowProgressBar(object sender, EventArgs e)
        {
        }

        void OnMessageClearProgressBar(object sender, EventArgs e)
        {
            
        }
        #endregion

        /// <summary>
        /// Queued body for ShowPreloadingMessage when called off the UI thread; it creates a new
        /// message board each time.
        /// </summary>
        void OpenPreloadingMessage()
        {
            _preloadingMessage = new MessageBoardViewModel(ServiceContext);
            DialogService.Show(_preloadingMessage, this, null, true, Placement.NoModalCenter, null);
        }

        /// <summary>
        /// Shows a new non-modal, centred message board; the caption argument is not passed to it.
        /// </summary>
        internal void ShowPreloadingMessage(string caption)
        {
            if (Dispatcher.CheckAccess())
            {
                _preloadingMessage = new MessageBoardViewModel(ServiceContext);
                DialogService.Show(_preloadingMessage, this, null, true, Placement.NoModalCenter, null);
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(OpenPreloadingMessage));
            }
        }

        /// <summary>
        /// Closes and disposes the board and drops the reference, so PostPreloadingMessage becomes
        /// a no-op afterwards.
        /// </summary>
        internal void ClosePreloadingMessage()
        {
            if (Dispatcher.CheckAccess())
            {
                if (_preloadingMessage != null)
                {
                    _preloadingMessage.Close();
                    _preloadingMessage.Dispose();
                    _preloadingMessage = null;
                }
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (_preloadingMessage != null)
                        {
                            _preloadingMessage.Close();
                            _preloadingMessage.Dispose();
                            _preloadingMessage = null;
                        }
                    }));
            }
        }

        /// <summary>
        /// Appends the text on a new line to the open board; if there is no board, nothing happens.
        /// </summary>
        internal void PostPreloadingMessage(string message)
        {
            if (Dispatcher.CheckAccess())
            {
                if (_preloadingMessage != null)
                {
                    _preloadingMessage.Message += Environment.NewLine + message;
                }
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (_preloadingMessage != null)
                    {
                        _preloadingMessage.Message += Environment.NewLine + message;
                    }
                }));
            }
        }


        /// <summary>
        /// Shows the modal bottom status line telling the user how to return to local control. The
        /// box is built once, so durationInSecond takes effect only on the first call; later calls
        /// reuse the same box and auto-close time.
        /// </summary>
        internal void ShowRemoteMessage(int durationInSecond)
        {
            Action remAction = () =>
                {
                    if (_remoteMessage == null)
                    {
                        _remoteMessage = new XMessageBox();
                        _remoteMessage.Style = MessageBoxStyle.StatusLine;
                        _remoteMessage.SecondsUntilAutoClose = durationInSecond;
                        _remoteMessage.Placement = Placement.BottomCenter;
                        _remoteMessage.Buttons = DialogButtons.None;
                        _remoteMessage.IsModal = true;
    
                        // The resource text is split on both real and literal line-break sequences
                        // and joined with real newlines, so either form ends up as separate lines.
                        string pressEscReturnLocal = ApplicationResourceHelper.GetMessage(CommonResources.MsgRemoteMessage);
                        string[] remReturnMsg = pressEscReturnLocal.Split(LabelLineSeparators, StringSplitOptions.None);
                        _remoteMessage.Message = SetMultiLineText(remReturnMsg);
                    }
                    DialogService.Show(_remoteMessage, this);
                };

            if (Dispatcher.CheckAccess())
            {
                remAction();
            }
            else
            {
                Dispatcher.BeginInvoke(remAction);
            }
        }

        /// <summary>
        /// Joins the parts with Environment.NewLine and no trailing break; for example, ["a", "b"]
        /// gives "a" + NewLine + "b", and an empty array gives "".
        /// </summary>
        string SetMultiLineText(string[] strList)
        {
            StringBuilder retStr = new StringBuilder();
            for (int i = 0; i < strList.Length; i++)
            {
                if (i > 0) { retStr.Append(Environment.NewLine); }
                retStr.Append(strList[i]);
            }
            return (retStr.ToString());
        }

        /// <summary>
        /// Closes the remote message only when it exists and is open; otherwise nothing happens.
        /// </summary>
        internal void ClearRemoteMessage()
        {
            Action remAction = () =>
            {
                if (_remoteMessage != null && _remoteMessage.IsOpen)
                {
                    _remoteMessage.Close();
                }
            };
            if (Dispatcher.CheckAccess())
            {
                remAction();
            }
            else
            {
                Dispatcher.BeginInvoke(remAction);
            }
        }
        
        /// <summary>
        /// Updates the key-lock mirror and re-evaluates suspension synchronously on the dispatcher
        /// at Render priority.
        /// </summary>
        void OnKeyLockValueChanged(object sender, EventArgs e)
        {
            IBooleanParameter keyb = sender as IBooleanParameter;
            if (keyb != null)
            {
                _keyLock = keyb.Value;
            }

            Dispatcher.Invoke(Suspend, DispatcherPriority.Render);
        }

        /// <summary>
        /// Only tracks the backlight state; UpdateBacklight acts on it when a key is pressed.
        /// </summary>
        void OnBackLightValueChanged(object sender, EventArgs e)
        {
            IEnumParameter back = sender as IEnumParameter;
            if (back != null)
            {
                _backLight = (BacklightState)back.Value;
            }
        }

        /// <summary>
        /// A key press while the backlight is in Save state switches it back to On; any other state
        /// is left as it is.
        /// </summary>
        void UpdateBacklight()
        {
            ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();
            if (_backLight == BacklightState.Save && sysData != null)
            {
                IEnumParameter back = sysData["Backlight"] as IEnumParameter;
                back.Value = BacklightState.On;
            }
        }

        /// <summary>
        /// Pre-handles PC keyboard keys. Most keys wake the display if it is disabled and restore
        /// the backlight; Escape also leaves remote, and Ctrl+Shift+M, Ctrl+Shift+F8 and Ctrl+Q are
        /// shortcuts.
        /// </summary>
        public override void KeyUpPreview(System.Windows.Input.KeyEventArgs e)
        {
            Action wakeUp = () =>
            {
                if (!_displayEnable && _displayEnableParam != null)
                {
                    _displayEnableParam.Value = true;
                }
            };

            UpdateBacklight();
            switch (e.Key)
            {
                // Escape returns the instrument to local unless local lockout is on, in which case
                // the key is swallowed and any running alignment is left alone. After switching to
                // local, suspension is re-evaluated and the remote message is closed.
                case System.Windows.Input.Key.Escape:
                    wakeUp();
                    IGpibService gpibService = InstrumentServiceProvider.GetService<IGpibService>();

                    if (gpibService != null)
                    {
                        if (gpibService.IsLocalLockout)
                        {
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            gpibService.IsRemote = false;
                            Suspend();
                            ClearRemoteMessage();
                        }
                    }
                    AlignmentEvents.CancelAlignment();
                    break;
                // Ctrl+Shift+M behaves like the Mode key: blocked for a remote VSA measurement,
                // sent to the background for a local one, otherwise it opens the selector. Any M
                // key, with or without modifiers, wakes the display.
                case System.Windows.Input.Key.M:
                    if (IsCtrlShiftPressed())
                    {
                        if (IsVsaRemoteConnected())
                        {
                            break;
                        }
                        else if (IsVsaLocalActive())
                        {
                            NotifyVsaLocal();
                        }
                        else
                        {
                            ShowSelector(true, CommitModeMeasEdit);
                        }
                        e.Handled = true;
                    }
                    wakeUp();
                    break;
                // F5 to F7 do nothing here and, unlike the default case, do not wake the display.
                case System.Windows.Input.Key.F5:
                    break;
                case System.Windows.Input.Key.F6:
                    break;
                case System.Windows.Input.Key.F7:
                    break;
                case System.Windows.Input.Key.F8:
                    // Ctrl+Shift+F8 records graph annotation data for the UI tester.
                    if (IsCtrlShiftPressed())
                    {
                        WpfUITester.RecordGraphAnnotationInfo();
                    }
                    break;
                // Ctrl+Q is quick save, following the prompt setting; Q without Ctrl does not wake
                // the display.
                case System.Windows.Input.Key.Q:
                    if (IsCtrlPressed)
                    {
                        QuickSaveWithPromptCheck();
                    }
                    break;
                default:
                    wakeUp();
                    break;
            }
        }

        /// <summary>
        /// Key events are forwarded to the active mode, if there is one.
        /// </summary>
        public override void KeyUp(System.Windows.Input.KeyEventArgs e)
        {
            if (ActiveMode != null)
            {
                ActiveMode.KeyUp(e);
            }
        }


        public override void KeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (ActiveMode != null)
            {
                ActiveMode.KeyDown(e);
            }
        }

        /// <summary>
        /// True when either Ctrl key is down at the moment of the call.
        /// </summary>
        bool IsCtrlPressed
        {
            get { return System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl); }
        }

        /// <summary>
        /// Requires both a Ctrl key and a Shift key, on either side.
        /// </summary>
        static bool IsCtrlShiftPressed()
        {
            return (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                && (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift));
        }

        /// <summary>
        /// Dispatches front-panel keys through a fixed chain of filters: releases are ignored, then
        /// VSA remote and local states, remote or lockout, key lock, and a disabled display (the
        /// press only wakes it). Only then is the key routed to the host or the active mode.
        /// </summary>
        public override void FrontPanelKeyPress(FrontPanelKeyPressEventArgs args)
        {
            Tracing.WriteLine(args.Key);
            base.FrontPanelKeyPress(args);

            // 20150330: key stuck issue - ignore to avoid pressed keys
            if (!args.Pressed)
            {
                return;
            }

            // The raw key is mapped to a logical key first, because the VSA checks below depend on
            // whether it is the Mode key.
            FpKeyType key = _fpHandler.TransformKey(args.Key);
            if (key == FpKeyType.Mode && IsVsaRemoteConnected())
            {
                return;
            }
            else if (key != FpKeyType.Mode && IsVsaLocalActive())
            {
                return;
            }
            // In remote, a key press shows the return-to-local hint for 5 seconds, unless local
            // lockout is on, in which case the key is ignored silently.
            IGpibService gpibService = InstrumentServiceProvider.GetService<IGpibService>();
            if (gpibService != null && gpibService.IsRemote)
            {
                if (gpibService.IsLocalLockout)
                {
                    return;
                }
                else
                {
                    ShowRemoteMessage(5);
                    return;
                }
            }

            if (_keyLock)
            {
                return;
            }

            // A disabled display is re-enabled by setting the parameter, and the press is
            // consumed; the next press acts normally.
            UpdateBacklight();
            if (!_displayEnable && _displayEnableParam != null)
            {
                _displayEnableParam.Value = true;
                return;
            }
            if (ActiveMode == null)
            {
                return;
            }
            // Marked handled up front; only the default case clears it for keys this host does not
            // know.
            args.Handled = true;

            IApplication app = (IApplication)_applicationContainer.CurrentApplication;
            switch (key)
            {
                // Measurement-setup keys go straight to the active mode.
                case FpKeyType.Span:
                case FpKeyType.Amplitude:
                case FpKeyType.BW:
                case FpKeyType.Trig:
                case FpKeyType.Sweep:
                case FpKeyType.InstState:
                case FpKeyType.Marker:
                case FpKeyType.MarkerFunction:
                case FpKeyType.UpperControls:
                case FpKeyType.PageUp:
                case FpKeyType.PageDown:
                case FpKeyType.Horizontal:
                case FpKeyType.Vertical:
                    ActiveMode.FrontPanelKeyPress(args);
                    break;
                // With the sequencer on, the Active key toggles sequence mode instead of going to
                // the mode.
                case FpKeyType.Active:
                    if (_sequencerState)
                    {
                        ToggleSequenceMode();
                    }
                    else
                    {
                        ActiveMode.FrontPanelKeyPress(args);
                    }
                    break;
                case FpKeyType.Save:
                    ShowSaveSettings(new ViewModelActivationInfo());
                    break;
                case FpKeyType.Recall:
                    ShowRecallSettings(new ViewModelActivationInfo());
                    break;
                // Preset needs disk access; when it is blocked, an error is posted and the press
                // does nothing.
                case FpKeyType.Preset:
                    if (IsDiskAccessBlocked())
                    {
                        return;
                    }
                    ((ISaveRecall)_stateManager).Preset(PresetType.UserpresetOff);
                    break;
                // Restart applies only with the sequencer off; in sequence mode the key is
                // consumed without a restart.
                case FpKeyType.Restart:
                    if (!_sequencerState)
                    {
                        app.RestartMeas();
                    }
                    // in seq mode, the MeasUIInfo changed event is ignored for now
                    // so we don't need to do redundant update
                    break;
                case FpKeyType.QuickSave:
                    QuickSaveWithPromptCheck();
                    break;
                // Without disk access, the factory preset runs directly. With disk access it runs
                // inside an undo transaction that records the application and its current
                // measurement, so it can be undone.
                case FpKeyType.Presets:
                    if (!LicenseUtil.IsDiskAccessAllowed)
                    {
                        ((ISaveRecall)_stateManager).Preset(PresetType.Factory);
                    }
                    else
                    {
                        IUndoRedoManager undoRedoMan = InstrumentServiceProvider.GetService<IUndoRedoManager>();
                        Action presetAction = () =>
                            {
                                ((ISaveRecall)_stateManager).Preset(PresetType.Factory);
                            };
                        IMeasurement activeMeas = app.CurrentMeasurement;
                        undoRedoMan.TransactChange(new PresetUndoRedoItem(app, activeMeas, SoftpanelResources.Methods.ModePreset, presetAction), presetAction);
                    }
                    break;
                case FpKeyType.System:
                    SystemSettings.Activate(new ViewModelActivationInfo());
                    break;
                case FpKeyType.Mode:
                    if (IsVsaRemoteConnected())
                    {
                        args.Handled = true;
                        return;
                    }
                    else if (IsVsaLocalActive())
                    {
                        NotifyVsaLocal();
                        return;
                    }
                    else
                    {
                        ShowSelector(true, CommitModeMeasEdit);
                    }
                    break;
                // Flips TouchScreenState, then suspends touch input when the new value is off, and
                // shows a short on/off popup. If no input manager exists, the parameter has
                // already flipped but touch input is left as is.
                case FpKeyType.TouchDisable:
                    IBooleanParameter touchstate = _sysData.DataDictionary.SafeGet<IBooleanParameter>("TouchScreenState");
                    touchstate.Value = !touchstate.Value;
                    IInputManager imgr = GetService<IInputManager>();
                    if (imgr == null) return;
                    imgr.SuspendTouchInput(!touchstate.Value);
                    if (touchstate.Value)
                    {
                        ShowPopupMessage(MessageResource.MsgTouchscreenOn);
                    }
                    else
                    {
                        ShowPopupMessage(MessageResource.MsgTouchscreenOff);
                    }
                    args.Handled = true;
                    break;
                case FpKeyType.Undo:
                    _undoRedoManager.Undo();
                    args.Handled = true;
                    break;
                case FpKeyType.Redo:
                    _undoRedoManager.Redo();
                    args.Handled = true;
                    break;
                // Unknown keys are handed back to the caller as not handled.
                default:
                    args.Handled = false;
                    break;
            }
        }

        /// <summary>
        /// Toggles the SequenceMode parameter between On and Off; any value other than On becomes
        /// On.
        /// </summary>
        static void ToggleSequenceMode()
        {
            ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();
            if (sysData == null)
            {
                return;
            }

            EnumParameter seqList = sysData["SequenceMode"] as EnumParameter;
            if (seqList != null)
            {
                if ((SequenceMode)seqList.Value == SequenceMode.On)
                {
                    seqList.Value = SequenceMode.Off;
                }
                else
                {
                    seqList.Value = SequenceMode.On;
                }
            }
        }

        /// <summary>
        /// Replaces any open popup with a new 2-second, modal, top-right message box that clears
        /// its own field when it closes. A null message shows nothing.
        /// </summary>
        void ShowPopupMessage(string message)
        {
            if (message != null)
            {
                if ((_popupMessage != null && _popupMessage.IsOpen))
                {
                    _popupMessage.Close();
                }
                    
                _popupMessage = new XMessageBox
                {
                    TitleVisible = false,
                    Message = message,
                    DescriptionMessage = null,
                    Icon = MessageBoxIcon.None,
                    SecondsUntilAutoClose = 2,
                    Buttons = DialogButtons.None,
                    IsModal = true,
                    Placement = Placement.TopRight,
                    CloseAction = () => { _popupMessage = null; }
                };
                DialogService.Show(_popupMessage);
            }
        }

        /// <summary>
        /// Returns true, after posting the "not available" error, when the license forbids disk
        /// access; callers simply return on true.
        /// </summary>
        public static bool IsDiskAccessBlocked()
        {
            if (!LicenseUtil.IsDiskAccessAllowed)
            {
                IMessageService msgService = InstrumentServiceProvider.GetService<IMessageService>();
                msgService.PostErrorMsg(ScpiStatusNumber.CommandError_SpaceOutOfRange_InvalidKeywordWithSuggestion, ApplicationResourceHelper.GetResourceManager(CommonResources.NotAvailableMsg), CommonResources.NotAvailableMsg, "SF2");
                return true;
            }
            return false;
        }

        /// <summary>
        /// check whether the VSA measurement in 89601/89600 application is in remote mode
        /// </summary>
        /// <returns>true if VSA in remote mode else false</returns>
        bool IsVsaRemoteConnected()
        {
            // Remote VSA is detected by name only: the application name contains either of the two
            // numeric markers and the current measurement name contains "REM".
            IApplication app = _applicationContainer.CurrentApplication as IApplication;
            if (app != null)
            {
                if (app.Name.Contains("89601") || app.Name.Contains("89600"))
                {
                    if (app.CurrentMeasurement.Name.Contains("REM"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Notifies the VSA Local that the front panel Mode key has been pressed.
        /// This should only be sent when the current Measurement is the VSA Local Measurement.
        /// </summary>
        void NotifyVsaLocal()
        {
            // Sends the local VSA measurement to the background. It uses the same name test as
            // IsVsaLocalActive and casts the measurement to ILocalVsa.
            IApplication app = _applicationContainer.CurrentApplication as IApplication;
            if (app != null)
            {
                if (app.Name.Contains("89601") || app.Name.Contains("89600"))
                {
                    if (app.CurrentMeasurement.Name.Contains("LOC"))
                    {
                        ILocalVsa lvsa = app.CurrentMeasurement as ILocalVsa;
                        lvsa.Background();
                    }
                }
            }
        }
        /// <summary>
        /// check whether the VSA measurement in 89601/89600 application is in local mode
        /// </summary>
        /// <returns>true if VSA in local mode else false</returns>
        bool IsVsaLocalActive()
        {
            // Same name test as IsVsaRemoteConnected, but looks for "LOC" in the measurement name.
            IApplication app = _applicationContainer.CurrentApplication as IApplication;
            if (app != null)
            {
                if (app.Name.Contains("89601") || app.Name.Contains("89600"))
                {
                    if (app.CurrentMeasurement.Name.Contains("LOC"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Removing each handler before adding it keeps exactly one subscription per application,
        /// so repeated calls for the same application do not stack handlers.
        /// </summary>
        void SubscribeMeasurementEvents(IApplication app)
        {
            if (app != null)
            {
                app.PreMeasurementSwitch -= PreMeasurementSwitchHandler;
                app.PreMeasurementSwitch += PreMeasurementSwitchHandler;

                app.MeasurementSwappedEvent -= MeasurementSwappedHandler;
                app.MeasurementSwappedEvent += MeasurementSwappedHandler;
            }
        }
        /// <summary>
        /// Safe to call with null, which is what happens on the first load, when _activeApplication
        /// is still unset.
        /// </summary>
        void UnSubscribeMeasurementEvents(IApplication app)
        {
            if (app != null)
            {
                app.MeasurementSwappedEvent -= MeasurementSwappedHandler;
                app.PreMeasurementSwitch -= PreMeasurementSwitchHandler;
            }
        }

        /// <summary>
        /// The preset panel is created once and reused; Dispose releases it.
        /// </summary>
        public override void ShowPreset(object animationOrigin)
        {
            if (_presetPanelViewModel == null)
            {
                _presetPanelViewModel = new PresetPanelViewModel(ServiceContext);
            }
            DialogService.Show(_presetPanelViewModel, animationOrigin);
        }

        /// <summary>
        /// Reads FullScreen on the calling thread (missing counts as false) and copies it into the
        /// IsFullScreen view value on the UI thread.
        /// </summary>
        void OnFullScreen()
        {
            IBooleanParameter p = InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary["FullScreen"] as IBooleanParameter;
            bool fullValue = p != null && p.Value;
            // force this to be in UI thread
            Action uiAction = () =>
            {
                LocalBoolValue fsv = this.Values["IsFullScreen"] as LocalBoolValue;
                if (fsv != null)
                {
                    fsv.Value = fullValue;
                }
            };
            if (Dispatcher.CheckAccess())
            {
                uiAction();
            }
            else
            {
                Dispatcher.Invoke(uiAction);
            }
        }

        /// <summary>
        /// Stops updates on every mapped mode view model; called before an application switch.
        /// </summary>
        internal void StopDisplayUpdates()
        {
            foreach (IViewModel vm in _modeVmVirtualViews.Keys)
            {
                if (vm is ModeViewModelBaseEx)
                {
                    ModeViewModelBaseEx mvm = vm as ModeViewModelBaseEx;
                    mvm.StopUpdate();
                }
            }
        }


        /// <summary>
        /// Handler response for the Duncatched exception in Dispatcher thread.
        /// All available infos will be written on the diagnostics file by calling ErrorReporter
        /// Here, main thinking is that we don't want to abruptly terminate the UI with the exception thrown 
        /// at the Dispatcher thread where almost no controlability is available at the level. 
        /// Rather, the exception will be reported through the diagnostics UI.
        /// This will catch only the exceptions thrown in Dispatcher thread. 
        /// </summary>
        /// <param name="sender">The source of error thrown</param>
        /// <param name="e">The arguments - including exception information</param>
        void DispatcherUnhandledExceptionCatcher(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // general error report
            MessageLogger._errGenReport = true;
            MessageLogger.Instance.PublishException("Exception caught by DispatcherUnhandledExceptionCatcher", e.Exception);

            // The published exception is included in the report that the error reporter UI shows,
            // and marking the event handled keeps the dispatcher running.
            string diagReport = MessageLogger.CreateReport();

            // launch the error reporter UI
            ErrorReporter.LaunchErrorReporter(diagReport, e.Exception);
            e.Handled = true;
        }

        /// <summary>
        /// Applies a DisplayEnable change on the dispatcher. On enable, the thread named "IacUI"
        /// gets a higher priority, and the active mode either re-attaches its values (same
        /// application and measurement) or is reloaded in place. On disable, that thread drops to
        /// lowest priority and the mode stops attaching values. Both paths end by re-evaluating
        /// suspension.
        /// </summary>
        void OnDisplayEnableToggle()
        {
            if (_displayEnable)
            {
                // set the IACUI thread to default priority when it is running again
                if (Thread.CurrentThread.Name == "IacUI")
                {
                    // Only the thread named "IacUI" has its priority changed; on any other thread
                    // the priority is left alone.
                    Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
                }

                IApplication app = (IApplication)_applicationContainer.CurrentApplication;
                if (app == null)
                {
                    return;
                }
                if (ActiveMode != null)
                {
                    ModeViewModelBaseEx curMode = (ModeViewModelBaseEx)ActiveMode;
                    MeasurementViewModelBaseEx curMeas = (MeasurementViewModelBaseEx)curMode.ActiveMeasurement;
                    // If the application or measurement changed while the display was off, the
                    // loads that were skipped then are made up now by an in-place reload.
                    if (curMode.ApplicationInfo == app.ApplicationInfo && curMeas.Measurement == app.CurrentMeasurement)
                    {
                        ((IViewModelHierarchalNavigation)curMode).OverrideAttachValues(true);
                    }
                    else
                    {
                        _modeMeasLoadingFlags_IsEdit = true;
                        LoadApplicationViewModel(app.ApplicationInfo);
                    }
                }
                else
                {
                    _modeMeasLoadingFlags_IsEdit = true;
                    LoadApplicationViewModel(app.ApplicationInfo);
                }
            }
            else
            {
                // reset IACUI thread to base priority before ceasing the display updates
                if (Thread.CurrentThread.Name == "IacUI")
                {
                    Thread.CurrentThread.Priority = ThreadPriority.Lowest;
                }

                if (ActiveMode != null)
                {
                    ((IViewModelHierarchalNavigation)ActiveMode).OverrideAttachValues(false);
                }
            }

            // The Display flag in Suspend follows _displayEnable, so enabling or disabling the
            // display changes the overlay.
            Suspend();
        }
        
        /// <summary>
        /// Captures the screen and writes it to a file, returning the exception from the capture or
        /// the save, or null on success. Off the UI thread it calls itself through a synchronous
        /// Invoke, because the capture must run on the dispatcher.
        /// </summary>
        internal System.Exception SaveScreenImage(string path)
        {
            Exception capture;

            if (Dispatcher.CheckAccess())
            {
                BitmapFrame bmp = CaptureScreenImage(out capture);
                if (bmp != null)
                {
                    try
                    {
                        ISaveRecallService srManager = InstrumentServiceProvider.GetService<ISaveRecallService>();
                        ISaveRecallServiceWpf srManagerWpf = srManager as ISaveRecallServiceWpf;
                        if (srManagerWpf == null)
                        {
                            throw new NullReferenceException("Could not find ISaveRecallServiceWpf");
                        }

                        // path is passed by reference, so the save service may change it; the
                        // change is not returned to the caller.
                        srManagerWpf.SaveScreenImageToFile(bmp, ref path, true, out capture);
                    }
                    catch (Exception e)
                    {
                        capture = e;
                    }
                }
            }
            else
            {
                capture = Dispatcher.Invoke(new Func<Exception>(() => { return SaveScreenImage(path); }));
            }
            return capture;
        }

        /// <summary>
        /// Same flow as the path overload, but the image is written to the given stream.
        /// </summary>
        internal System.Exception SaveScreenImage(Stream strm)
        {
            Exception capture;

            if (Dispatcher.CheckAccess())
            {
                BitmapFrame bmp = CaptureScreenImage(out capture);
                if (bmp != null)
                {
                    try
                    {
                        ISaveRecallService srManager = InstrumentServiceProvider.GetService<ISaveRecallService>();
                        ISaveRecallServiceWpf srManagerWpf = srManager as ISaveRecallServiceWpf;
                        if (srManagerWpf == null)
                        {
                            throw new NullReferenceException("Could not find ISaveRecallServiceWpf");
                        }

                        srManagerWpf.SaveScreenImageToStream(bmp, strm, out capture);
                    }
                    catch (Exception e)
                    {
                        capture = e;
                    }
                }
            }
            else
            {
                capture = Dispatcher.Invoke(new Func<Exception>(() => { return SaveScreenImage(strm); }));
            }
            return capture;
        }

        /// <summary>
        /// Captures the screen in the ScreenImageTheme skin, telling the service the current Themes
        /// skin, and returns null with the reason in exception when the service is missing, the
        /// call is off the dispatcher, or the capture throws. Dark is used for both skins when no
        /// system data is available.
        /// </summary>
        BitmapFrame CaptureScreenImage(out Exception exception)
        {
            BitmapFrame bitmapFrame = null;
            exception = null;

            var captureService = GetService<ScreenCaptureManager>();
            if (captureService == null)
            {
                exception = new NullReferenceException("Internal screen capture service not available");
                return null;
            }

            if (!Dispatcher.CheckAccess())
            {
                AssertUtil.DebugAssert(GetType().Name + ".CaptureScreenImage()",
                    false, "Must be invoked on the Dispatcher thread!");
                exception = new MemberAccessException(
                    GetType().Name + ".CaptureScreenImage() Must be invoked on the Dispatcher thread!");
                return null;
            }

            try
            {
                SkinColor captureSkin = SkinColor.Dark;
                SkinColor currentSkin = SkinColor.Dark;

                ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();
                if (sysData != null)
                {
                    IUiThemeParameter captureThemeParam = sysData.DataDictionary.SafeGet<IUiThemeParameter>("ScreenImageTheme");
                    captureSkin = ThemeToSkinColorConverter.ConvertTheme(captureThemeParam.Value);

                    IUiThemeParameter themeParam = sysData.DataDictionary.SafeGet<IUiThemeParameter>("Themes");
                    currentSkin = ThemeToSkinColorConverter.ConvertTheme(themeParam.Value);
                }

                // The service's capture skin is restored in finally, so a failed capture does not
                // leave the service set to the image theme.
                SkinColor origCaptureSkin = captureService.CaptureSkin;

                captureService.CaptureSkin = captureSkin;
                captureService.CurrentSkin = currentSkin;

                try
                {
                    captureService.CaptureScreen();
                }
                finally
                {
                    captureService.CaptureSkin = origCaptureSkin;
                }

                bitmapFrame = captureService.CapturedBitmap;
            }
            catch (Exception exp)
            {
                exception = exp;
            }

            return bitmapFrame;
        }



        #region GPIB/LAN Remote/Local status related
        /// <summary>
        /// GPIB status changes arrive in bursts; the compressor waits 150 ms and runs Suspend once
        /// on the dispatcher.
        /// </summary>
        void OnGpibStatusChanged(object sender, EventArgs e)
        {
            if (_remoteLocalEvents == null)
            {
                _remoteLocalEvents = new EventCompressor(Dispatcher, new TimeSpan(0, 0, 0, 0, 150), Suspend);
            }

            _remoteLocalEvents.Start();
        }

        /// <summary>
        /// Works out the combined suspend state and applies it to the input manager. It returns
        /// early without a GPIB service, when a local VSA measurement is active under remote, or
        /// when the state is unchanged. Input is first unsuspended, then suspended again with the
        /// message and behaviour that fit the new state.
        /// </summary>
        void Suspend()
        {
            IGpibService gpibService = InstrumentServiceProvider.GetService<IGpibService>();
            if (gpibService == null)
            {
                return;
            }

            // Only the transition into remote aborts gestures in progress, so an ongoing drag does
            // not keep running once remote control takes over.
            if (gpibService.IsRemote && !_previouslyRemote)
            {
                ServiceContext.Get<XGestureAbortControlManager>()?.ForceAbortAllGustureAction();
            }
            _previouslyRemote = gpibService.IsRemote;

            if (gpibService.IsRemote && IsVsaLocalActive())
            {
                return;
            }

            SuspendType type = SuspendType.None;
            if (gpibService.IsRemote)
            {
                type |= SuspendType.Remote;
            }
            if (gpibService.IsLocalLockout)
            {
                type |= SuspendType.LocalLockout;
            }
            if (_keyLock)
            {
                type |= SuspendType.KeyLock;
            }
            if (!_displayEnable)
            {
                type |= SuspendType.Display;
            }

            // Unchanged state does nothing, which keeps repeated notifications from re-showing the
            // overlay.
            if (type == _suspendType)
            {
                return;
            }

            _suspendType = type;

            IInputManager inputManager = GetService<IInputManager>();
            if (inputManager == null)
            {
                return;
            }

            // Every change starts from an unsuspended state; None, and remote when
            // _neverSuspendInRemote is set, then return and leave input enabled.
            inputManager.SuspendInput(false);

            if (_suspendType == SuspendType.None)
            {
                return;
            }

            if (gpibService.IsRemote && _neverSuspendInRemote)
            {
                return;
            }


            SuspendBehavior sb;
            string sf = string.Format(MessageResource.MsgAnalyzerRemoteEsc, Environment.NewLine);
            string lockMsg = string.Format(MessageResource.MsgLocalLockout, Environment.NewLine);
            // Key lock alone, without lockout or remote, swaps the Esc hint for the plain remote
            // message; for example, KeyLock (0x4) uses MsgAnalyzerRemote, while Remote plus
            // KeyLock (0x6) keeps the Esc text.
            if ((_suspendType & SuspendType.KeyLock) == SuspendType.KeyLock
                && (_suspendType & SuspendType.LocalLockout) != SuspendType.LocalLockout
                && (_suspendType & SuspendType.Remote) != SuspendType.Remote)
            {
                sf = MessageResource.MsgAnalyzerRemote;
            }

            // When lockout or key lock is set, nothing is hidden: local lockout suspends input
            // only when remote is also set, showing the lockout text; key lock without lockout
            // suspends with the chosen message.
            if ((_suspendType & SuspendType.KeyLock) == SuspendType.KeyLock
                || (_suspendType & SuspendType.LocalLockout) == SuspendType.LocalLockout)
            {
                // Show dialog... based on remote or local... or display
                if ((_suspendType & SuspendType.LocalLockout) == SuspendType.LocalLockout)
                {
                    if ((_suspendType & SuspendType.Remote) == SuspendType.Remote)
                    {
                        sf = MessageResource.MsgAnalyzerRemote;
                        inputManager.SuspendInput(true, SuspendBehavior.None, sf, lockMsg);
                    }
                }
                else // KeyLock is on
                {
                    inputManager.SuspendInput(true, SuspendBehavior.None, sf, null);
                }
            }
            else
            {
                // Remote or display-off states hide the component. Display off also blurs it and
                // uses the display message; for example, Remote|Display (0x3) gives
                // HideComponent|Blur with MsgDisplayEnableDisable.
                sb = SuspendBehavior.HideComponent;
                if ((_suspendType & SuspendType.Display) == SuspendType.Display)
                {
                    sb = sb | SuspendBehavior.Blur;
                    sf = string.Format(MessageResource.MsgDisplayEnableDisable, Environment.NewLine);
                }

                inputManager.SuspendInput(true, sb, sf, null);
            }
        }
        #endregion
        #region Skin handling
        /// <summary>
        /// Looked up from the service context on every access.
        /// </summary>
        SkinManager SkinManager { get { return GetService<SkinManager>(); } }
        /// <summary>
        /// Applies the Themes parameter as the normal-size UI skin, moving to the dispatcher
        /// synchronously when needed.
        /// </summary>
        void SyncSkin()
        {
            if (Dispatcher.CheckAccess())
            {
                ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();
                IUiThemeParameter themeParam = sysData.DataDictionary.SafeGetValue<IUiThemeParameter>("Themes");
                SkinColor analyzerSkin = ThemeToSkinColorConverter.ConvertTheme(themeParam.Value);

                SkinManager.SetSkin(SkinSize.Normal, analyzerSkin);
            }
            else
            {
                Dispatcher.Invoke(new Action(SyncSkin));
            }
        }

        /// <summary>
        /// Copies PrintTheme into the printer settings and stores them. The guard flag stops the
        /// settings-changed notification from syncing back into the model while this runs.
        /// </summary>
        void SyncPrinterSkinFromModel()
        {
            if (Dispatcher.CheckAccess())
            {
                if (_printerSyncInProcess)
                {
                    return;
                }

                _printerSyncInProcess = true;

                ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();
                IUiThemeParameter themeParam = sysData.DataDictionary.SafeGetValue<IUiThemeParameter>("PrintTheme");

                ISystemSettingsService service = this.ServiceContext.Get<ISystemSettingsService>();
                XPrinterSettings settings = service.GetSetting<XPrinterSettings>(PrintSettingName, new XPrinterSettings());
                ScreenCaptureTheme modelValue = ThemeToScreenCaptureConverter.ConvertTheme(themeParam.Value);

                if (settings.CaptureSkinColor != modelValue)
                {
                    settings.CaptureSkinColor = modelValue;
                }

                service.SetSetting<XPrinterSettings>(PrintSettingName, settings);

                _printerSyncInProcess = false;
            }
            else
            {
                Dispatcher.Invoke(new Action(SyncPrinterSkinFromModel));
            }
        }

        /// <summary>
        /// The reverse direction: when the stored printer capture skin differs from PrintTheme, the
        /// parameter is set from the settings. The guard stops the resulting PrintTheme change from
        /// writing the settings again.
        /// </summary>
        void SyncModelFromPrinterSkin()
        {
            if (Dispatcher.CheckAccess())
            {
                if (_printerSyncInProcess)
                {
                    return;
                }

                _printerSyncInProcess = true;

                ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();
                IUiThemeParameter themeParam = sysData.DataDictionary.SafeGetValue<IUiThemeParameter>("PrintTheme");

                ISystemSettingsService service = this.ServiceContext.Get<ISystemSettingsService>();
                XPrinterSettings settings = service.GetSetting<XPrinterSettings>(PrintSettingName,  new XPrinterSettings());
                ScreenCaptureTheme serviceValue = ThemeToScreenCaptureConverter.ConvertTheme(themeParam.Value);

                if (settings.CaptureSkinColor != serviceValue)
                {
                    themeParam.Value = ThemeToScreenCaptureConverter.ConvertScreenCapture(settings.CaptureSkinColor);
                }

                _printerSyncInProcess = false;
            }
            else
            {
                Dispatcher.Invoke(new Action(SyncModelFromPrinterSkin));
            }
        }
        #endregion
        /// <summary>
        /// Copies the six display parameters into the matching system settings once; the bindings
        /// in Initialize keep them in step afterwards.
        /// </summary>
        void SyncUiToParamters()
        {
            this.SetSystemSetting<RightLeft>("DisplayMenuPanelPosition", "HKPanelOnLeft");
            this.SetSystemSetting<RightLeft>("DisplayMenuTabPosition", "HKTabsOnLeft"); 
            this.SetSystemSetting<bool>("DisplayNumericEntryAutoOpen", "NumericEntryAutoOpen");
            this.SetSystemSetting<bool>("SystemHints", "HintsVisible");
            this.SetSystemSetting<RightLeft>("DisplayScreenTabPosition", "ScreenTabPosition");
            this.SetSystemSetting<bool>("DisplayScreenTabFullScreen", "ScreenTabFullScreen");
       }

        /// <summary>
        /// The parameter value is cast to T, so the data-dictionary type must match the type
        /// argument exactly, or the cast throws InvalidCastException.
        /// </summary>
        private void SetSystemSetting<T>(string systemKey, string settingName)
        {

            ISystemDataService sysData = InstrumentServiceProvider.GetService<ISystemDataService>();
            T dependencyValue = (T)sysData[systemKey].Value;
            this.GetService<ISystemSettingsService>().SetSetting<T>(settingName, dependencyValue);
        }

        /// <summary>
        /// Opens the FPGA configuration page found under System/PowerOn/FpgaConfiguration, on the
        /// UI thread and without waiting when called from elsewhere; if the page is not found,
        /// nothing happens.
        /// </summary>
        internal void ShowFpgaConfigurationDialog()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(ShowFpgaConfigurationDialog));
            }
            else
            {
                // Get the fpga configuration view hierachy
                Locator p = Locator.Combine(this.ViewLocator, "System");
                Locator poc = Locator.Combine(p, "PowerOn");
                Locator fpgaLocator = Locator.Combine(poc, "FpgaConfiguration");
                IViewModel fpgaView = GetViewModel(fpgaLocator);
                if (fpgaView != null)
                {
                    fpgaView.Activate(null);
                }

            }
        }

        /// <summary>
        /// Split separators for resource text. The verbatim entries match literal backslash
        /// sequences and the others real line breaks. Split matches the first entry that fits at
        /// each position, so the two-character pairs listed before "\n" are taken as one break, not
        /// two.
        /// </summary>
        static readonly string[] LabelLineSeparators = new string[] {Environment.NewLine, @"\r\n", @"\n\r", @"\n", "\r\n", "\n\r", "\n"};
    }
}
