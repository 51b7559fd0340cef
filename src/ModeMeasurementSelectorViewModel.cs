using System;
using System.Collections.Generic;
using Agilent.SA.InstInterfaces;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Common;
using Agilent.SA.Utils;
using System.Linq;
using System.Collections;
using Agilent.SA.Application;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.BaseInst;
using Keysight.XFramework.Presentation.Hosts;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.MessageCatalog;
using Agilent.SA.SystemInternal;
using Keysight.SA.InstConfInterfaces;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// View Model supporting the mode meas view selector and graphical navigation for measurements 
    /// </summary> 
    [ViewAttribute(typeof(ModeMeasurementSelectorView))]
    public class ModeMeasurementSelectorViewModel : DialogViewModelBase
    {
        private HostViewModel Host { get; set; }

        SortedList<string, IApplicationInfo> _installedApps;
        ObservableCollectionEx<IApplicationInfo> _licensedApps;
        IApplicationContainer _appContainer;
        ILicenseHandler _licenseHandler;
        Action<IApplicationInfo, bool> _selectionCallback = null;
        IVirtualView _virtualView = null;
        IVirtualViewManager _vvm;
        ActionValue _deleteScreenName;
        LocalValue<string> _activeScreenName;
        ActionValue _presetScreens;
        XMessageBox _msgBox = null;

        // Holds our mode selection, this allows us to save these settings before we change the mode
        private IApplicationInfo _selectedApplication;

        // Flag to suspend some action from order of operations. 
        private bool _init = false;

        public ModeMeasurementSelectorViewModel(Action<IApplicationInfo, bool> callback, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            _selectionCallback = callback;
            // Initialize runs here only for this exact type, so a subclass must call Initialize
            // itself once its own constructor has run; otherwise the values and services below
            // never get set up.
            if (this.GetType() == typeof(ModeMeasurementSelectorViewModel))
            {
                // Have to do this extra initialization in subclass if present
                Initialize();
            }

            // Host is assigned after Initialize, so nothing reached from Initialize may touch
            // Host. The cast throws if the parent is not a HostViewModel.
            Host = (HostViewModel)parent;
        }

        // Don't want to override the ViewModelBase constructor because then for proper initialization. (passing base dependencies explicitly). need to initialize after that 
        // work is done.
        protected void Initialize()
        {
            // Initialize the base
            base.Initialize();

            _installedApps = new SortedList<string, IApplicationInfo>();
            _licensedApps = new ObservableCollectionEx<IApplicationInfo>();

            // Initialize Application container to read catalog used to in proper UI ordering
            _appContainer = InstrumentServiceProvider.GetService<IApplicationContainer>();

            // Get Licensing info
            _licenseHandler = LicenseHandlerHelper.GetLicenseHandler();
            Name.GetFunction = () => { return Agilent.SA.Application.ResourceCatalog.SoftpanelResources.ModeMeasView; };
            _vvm = InstrumentServiceProvider.GetService<IVirtualViewManager>();

            // This captures the view that is active when the dialog is built. Activated later
            // reads it to restore the selections.
            _virtualView = _vvm.ActiveView;

            // The view manager is the service we need when we save/load a view
            _activeScreenName = new LocalValue<string>("ActiveScreenName")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.ScreenName,
                Value = string.IsNullOrEmpty(_vvm.ActiveView.CustomName) ? _vvm.ActiveView.Name : _vvm.ActiveView.CustomName,
                OnChange = SetDisplayName
            };
            AddValue(_activeScreenName);
            _deleteScreenName = new ActionValue("DeleteScreenName")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.DeleteThisScreen,
                Action = OnDeleteScreen,
                IsReadOnly = (_vvm.Views.Count == 1)
            };
            AddValue(_deleteScreenName);
            _presetScreens = new ActionValue("RemoveAllButActiveView")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.DeleteAllButThisScreen,
                Action = OnDeleteAllButThisScreen,
                IsReadOnly = (_vvm.Views.Count == 1)
            };
            AddValue(_presetScreens);
            // Set up the VSA action item
            ActionValue vsa89601 = new ActionValue("Vsa89601")
            {
                LabelFunc = () => { return "89600 VSA"; },
                Action = () =>
                {
                    // The dialog closes right after asking the container to load the application
                    // with measurement "LOC". IsVsaLocalConnected later treats a current
                    // measurement containing "LOC" as this local connection.
                    _appContainer.LoadApplication("89601 VSA", "LOC");
                    this.Close();
                },
                IsVisible = (LicenseUtil.InstrumentProductFamily != ProductFamilyEnum.TDSA)
            };
            AddValue(vsa89601);

            var modeMeasViewSelector = new LocalStringValue("ModeMeasViewSelector")
                { LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.ModeMeasViewSelector };
            AddValue(modeMeasViewSelector);

            var vsaMessage = new LocalStringValue("VsaMessage") { Value = MessageResource.MsgVsaLaunch, 
                IsVisible = (LicenseUtil.InstrumentProductFamily != ProductFamilyEnum.TDSA) };
            AddValue(vsaMessage);

            // The value key is nameof(UserViewsVisibility), so it has to match the string that the
            // UserViewsVisibility property looks up in Values.
            var userViewsVis = new LocalBoolValue(nameof(UserViewsVisibility)) { Value = false, Default = false };
            AddValue(userViewsVis);

            // This one message box is shared by both delete actions. Each action replaces Message
            // and CloseAction before it is shown.
            _msgBox = new XMessageBox { Buttons = DialogButtons.OKCancel, Icon = MessageBoxIcon.Information,
                 Placement = Placement.CenterOnScreen, TakeFocus = true };            
        }

        protected override void Activated(object view)
        {
            base.Activated(view);

            // Temporarily save the virtual view before we add applications to the applications list, 
            // because that will cause the default list selection event to reset the view.
            IVirtualView viewBeforeSuspend = _virtualView;

            // Add applications in order of their catalog placement
            AddApplications();

            // A null view is treated as a screen reset, so the current application is highlighted
            // instead.
            if (viewBeforeSuspend != null)
            {
                // Set based on the virtual view
                // Select the appropriate options based on active state
                UpdateContent(viewBeforeSuspend);
            }
            else
            {
                // If the activeView is not found then it is a ResetScreen, we highlight the current application
                SelectedApplication = _appContainer.CurrentApplicationInfo;
                this.OnChanged(nameof(SelectedApplication));
            }
        }

        #region Action methods for delete screens
        private void OnDeleteAllButThisScreen()
        {
            _msgBox.Message = string.Format(MessageResource.MsgDeleteAllButOneScreen, Environment.NewLine);
            _msgBox.CloseAction = () =>
            {
                if (_msgBox.Result == DialogButtons.OK)
                {
                    // The dialog closes before the views are deleted. Deleting then runs with the
                    // selector already gone.
                    this.Close();
                    IVirtualViewPresentation virtualViewPresentation = InstrumentServiceProvider.GetService<IVirtualViewPresentation>();
                    virtualViewPresentation.DeleteAllButThis();
                }
            };
            DialogService.Show(_msgBox);
        }

        private void OnDeleteScreen()
        {
            _msgBox.Message = string.Format(MessageResource.MsgDeleteScreen, Environment.NewLine);
            _msgBox.CloseAction = () =>
            {
                if (_msgBox.Result == DialogButtons.OK)
                {
                    this.Close();
                    
                    IVirtualViewPresentation virtualViewPresentation = InstrumentServiceProvider.GetService<IVirtualViewPresentation>();
                    virtualViewPresentation.DeleteActiveView();
                }
            };
            DialogService.Show(_msgBox);
        }
        #endregion

        #region Help and Screen naming

        [Binding]
        public void Help_Click()
        {
            var helpService = GetService<IHelpService>();
            if (Host.ActiveMode != null && Host.ActiveMode.ActiveMeasurement != null)
            {
                helpService.ShowHelp(Host.ActiveMode.ActiveMeasurement);
            }
            else
            {
                helpService.ShowHelp();
            }
            this.Close();
        }

        private void SetDisplayName(string val)
        {
            // _init is set while UpdateContent writes the name programmatically, so that write is
            // not treated as a rename.
            if (_init)
                return;

            if (!ValidateName(val))
            {
                // Report error and revert to previous value
                XMessageBox tempDialog = new XMessageBox { Buttons = DialogButtons.OK,
                    Icon = MessageBoxIcon.Alert,
                    Placement = Placement.CenterOnScreen, TakeFocus = true, IsModal = true };
                if (val.Length == 0)
                    tempDialog.Message = MessageResource.MsgScreenNameCannotbeEmpty;
                else
                    tempDialog.Message = MessageResource.MsgScreenNameInUse;
                DialogService.Show(tempDialog);
                // OnChange is detached while the old name is restored, so the restore does not
                // call SetDisplayName again.
                _activeScreenName.OnChange = null;
                _activeScreenName.Value = string.IsNullOrEmpty(_vvm.ActiveView.CustomName) ? _vvm.ActiveView.Name : _vvm.ActiveView.CustomName;
                _activeScreenName.OnChange = SetDisplayName;
                return;
            }

            // Typing the built-in name clears CustomName, so the view goes back to its default
            // naming rather than storing a duplicate.
            if (val == _vvm.ActiveView.Name)
                _vvm.ActiveView.CustomName = "";
            else
                _vvm.ActiveView.CustomName = val;

            // An empty value shows the built-in name again, although CustomName has already been
            // set to the empty string.
            if (string.IsNullOrEmpty(val))
                _activeScreenName.Value = _vvm.ActiveView.Name;
        }

        bool ValidateName(string val)
        {
            bool result = true;

            foreach (IVirtualView view in _vvm.Views)
            {
                // && binds tighter than ||. A name is taken if it equals a built-in name that has
                // no custom name, or equals any custom name. The view being renamed is included in
                // this check, so renaming it to its own current custom name fails.
                if (view.Name == val && view.CustomName == string.Empty || view.CustomName == val)
                    result = false;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// This method construct the ApplicationInfo list by combining data from Licensing and the catalog
        /// </summary>
        void AddApplications()
        {
            // Get full list of supported applications and their measurements
            SortedList<int, IApplicationInfo> catalog = null;
  
            IApplicationContainer container = _appContainer;
            if (container != null)
            {
                System.Collections.Hashtable hashTable = container.Catalog;
                catalog = container.SortedCatalog;
            }
            else
            {
                // Attempt to pull up app container only failed because it shouldn't. Something wrong with container, most likely.
                MessageLogger.Instance.PublishData("ModeMeasurementSelectorViewModel.AddApplications() - Failed to get IAC reference.",
                    System.Diagnostics.EventLogEntryType.Error);
            }

            if (catalog != null)
            {
                // Get current application
                IApplicationInfo currentApp = _appContainer.CurrentApplicationInfo;

                // Order is from Model file,
                foreach (KeyValuePair<int, IApplicationInfo> keyVal in catalog)
                {
                    IApplicationInfo appInfo = keyVal.Value;
                    // Only built-in applications are listed. The application whose name contains
                    // "89601" is left out, because it is reached through the separate Vsa89601
                    // action.
                    if (!appInfo.BuiltIn)
                        continue; // viewer apps do not deserve display

                    // exclude 89600 VSA from the list
                    if (appInfo.Name.Contains("89601"))
                        continue;

                    // determine if we have this app in our collection
                    // remove any apps that belong to other UIs, or if they are unavailable
                    if ((currentApp != null && currentApp.Name != appInfo.Name) &&
                        (appInfo.AvailableInCurrentUI == false || String.IsNullOrEmpty(appInfo.ViewAssemblyNameWpf)
                        || String.IsNullOrEmpty(appInfo.ViewImplementorWpf) || appInfo.ViewAssemblyNameWpf == "HostPresentationWpf.dll" ))
                    {
                        // If an application was added on an earlier activation and is now
                        // filtered, it is removed from both collections.
                        if (_installedApps.ContainsKey(appInfo.Name))
                        {
                            _installedApps.Remove(appInfo.Name);
                            _licensedApps.Remove(appInfo);
                        }
                        continue;
                    }

                    if (_licenseHandler != null)
                    {
                        //check license data
                        ILogicalLicenseInfo licInfo = _licenseHandler.GetLicenseInfo(appInfo.Name);

                        if (licInfo != null)
                        {
                            // only lic+idle apps in the ui selection
                            if (!_installedApps.ContainsKey(appInfo.Name))
                            {
                                if (licInfo.State && appInfo.Enabled)
                                {
                                    // Filter out 8880x app for the 8880x UI
                                    if (LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.F8880x)
                                    {
                                        // mode ids that should be displayed in the 8880x filtered UI.
                                        string[] validModeId = { "LTEADVFDD", "LTEADVTDD", "WCDMA", "VMA", "ADEMOD", "Bluetooth", "GSM", "ZigBee" };

                                        if (Array.Exists(validModeId, element => element.ToLowerInvariant() == appInfo.Name.ToLowerInvariant() ))
                                            _licensedApps.Add(appInfo);
                                    }
                                    else
                                        _licensedApps.Add(appInfo);
                                }

                                // An application is recorded as installed even when its license
                                // state or the Enabled flag keeps it out of the displayed list.
                                _installedApps.Add(appInfo.Name, appInfo);
                            }
                        }
                    }
                }

                // check if order occurs correctly
                var ordered = _licensedApps.OrderBy(o => o.Order).ToList();
                for (int i = 0; i < ordered.Count; i++)
                {
                    _licensedApps.Move(_licensedApps.IndexOf(ordered[i]), i);
                }
            }
        }

        #region Databinding Members
        /// <summary>
        /// A sorted list of IApplicationInfo created from the strawman apps list that are supported
        /// in the current UI for which the licensing is valid and the app is enabled.
        /// </summary>
        public ObservableCollectionEx<IApplicationInfo> Applications
        {
            get
            {
                return _licensedApps;
            }
        }

        /// <summary>
        /// A list of IMeasurementInfo constructed based on currently selected IApplicationInfo
        /// </summary>
        public List<IMeasurementInfo> MeasurementList
        {
            get
            {
                return Measurements;
            }
        }
        /// <summary>
        /// A list of IMeasurementInfo constructed based on currently selected IApplicationInfo
        /// </summary>
        public List<IMeasurementInfo> Measurements
        {
            get
            {
                List<IMeasurementInfo> list = new List<IMeasurementInfo>();
                if (_selectedApplication != null)
                {
                    // add standard measurements
                    if (_selectedApplication.MeasurementInfos != null)
                        list = _selectedApplication.MeasurementInfos.ToList();

                    // validate that this app is enabled
                    if (_selectedApplication != null)
                    {
                        // Reading this getter overwrites _selectedMeasurement with the
                        // application's active measurement, bypassing the SelectedMeasurement
                        // setter and its notifications.
                        _selectedMeasurement = _selectedApplication.ActiveMeasurement;
                    }

                    // remove any apps that are disabled in Measurement Options/Configurator
                    IApplication app = _appContainer.GetApplication(_selectedApplication.Name) as IApplication;
                    if (app != null)
                    {
                        foreach (IMeasurement measurement in app.DisabledMeasurements)
                        {
                            if (list.Contains(measurement.MeasurementInfo))
                                list.Remove(measurement.MeasurementInfo);
                        }
                    }

                    // add only enabled measurements in the collection
                    return list.Where(measInfo => measInfo.Enabled == true).ToList();                    
                }

                return list;
            }
        }
        /// <summary>
        /// A list of IViewInfo constructed from selected IMeasurementInfo
        /// </summary>
        public List<IViewInfo> ViewsList
        {
            get
            {
                return GetViews(_selectedMeasurement);
            }
        }

        public List<IViewInfo> UserViewsList
        {
            get
            {
                List<IViewInfo> userViewInfos = GetViews(_selectedMeasurement, true);
                // Reading the user views list also sets UserViewsVisibility, so the section hides
                // whenever the list is empty.
                UserViewsVisibility.Value = userViewInfos.Count != 0;
                return userViewInfos;
            }
        }

        public List<IViewInfo> GetViews(IMeasurementInfo measInfo, bool user = false)
        {
            List<IViewInfo> viewInfos = new List<IViewInfo>();
            if (measInfo != null)
            {
                // add standard measurements
                if (measInfo.ViewInfos != null)
                    viewInfos = measInfo.ViewInfos.FindAll(item => item.IsSelectable && item.IsUserGen == user);

                // Set selected view as active if active view is selectable
                if (measInfo.ActiveViewInfo != null)
                {
                    // GetViews has a side effect: it sets _selectedView to the measurement's
                    // active view, or to null when that view is not selectable.
                    _selectedView = measInfo.ActiveViewInfo.IsSelectable ? measInfo.ActiveViewInfo : null;
                }
            }
            return viewInfos;
        }

        IViewInfo _selectedView;
        /// <summary>
        /// IApplicationInfo of the currently selected application
        /// </summary>
        public IApplicationInfo SelectedApplication
        {
            get
            {
                if (_selectedApplication == null)
                {
                    // Until a selection is made, the getter falls back to the container's current
                    // application.
                    return _appContainer.CurrentApplicationInfo;
                }
                else
                {
                    return _selectedApplication;
                }
            }
            set
            {
                if (_selectedApplication == value)
                    return;

                _selectedApplication = value;
                if (_selectedApplication != null)
                {
                    SelectedMeasurement = _selectedApplication.ActiveMeasurement;
                }

                this.OnChanged();
            }
        }

        IMeasurementInfo _selectedMeasurement;
        /// <summary>
        /// IMeasurementInfo of currently selected measurement of selected application
        /// </summary>
        public IMeasurementInfo SelectedMeasurement
        {
            get
            {
                if (_selectedMeasurement == null)
                {
                    // handle initial startup state where active app and initial apps match
                    // retain this behavior
                    IApplication app = _appContainer.CurrentApplication as IApplication;

                    // With no application selected (UpdateContent returns early while the local VSA
                    // measurement runs) there is no measurement either.
                    if (app != null && app.ApplicationInfo == _selectedApplication)
                        return app.CurrentMeasurement.MeasurementInfo;
                    else
                        return _selectedApplication != null ? _selectedApplication.ActiveMeasurement : null;
                }
                else
                {
                    return _selectedMeasurement;
                }
            }
            set
            {
                if (_selectedMeasurement == value)
                    return;

                _selectedMeasurement = value;

                // set the app container's selected measurement to default (nothing)?
                if (_selectedMeasurement == null)
                {
                    IApplication app = _appContainer.CurrentApplication as IApplication;
                    // Setting null on the application that is currently running falls back to its
                    // live current measurement.
                    if (app != null && app.ApplicationInfo == _selectedApplication)
                        _selectedMeasurement = app.CurrentMeasurement.MeasurementInfo;
                }

                // Begin design to get active view from measurement and set it as selected

                if (_selectedMeasurement != null)
                {
                    // ActiveViewInfo is dereferenced with no null check, so every measurement
                    // assigned here needs one.
                    IViewInfo activeView = _selectedMeasurement.ActiveViewInfo.IsSelectable ? _selectedMeasurement.ActiveViewInfo : null;
                    if (activeView != null)
                    {
                        if (activeView.IsUserGen)
                        {
                            SelectedUserView = activeView;
                        }
                        else if (!activeView.IsUserGen)
                        {
                            SelectedStdView = activeView;
                        }
                    }
                    else
                    {
                        // activeView is null here, so both the standard and the user selection are
                        // cleared.
                        SelectedStdView = activeView;
                        SelectedUserView = activeView;
                    }

                }
                ((ApplicationInfo)_selectedApplication).ActiveMeasurement = _selectedMeasurement;

                this.OnChanged(nameof(SelectedMeasurement));
                this.OnChanged(nameof(ViewsList));
                this.OnChanged(nameof(UserViewsList));
            }
        }

        public IViewInfo SelectedStdView
        {
            get 
            {
                IViewInfo retVal = SelectedView;
                // The standard and user getters split the single SelectedView by IsUserGen, so at
                // most one of them is non-null at any time.
                if ((retVal != null) && (retVal.IsUserGen == false)) //IsUserGen property is always false for a viewInfo if the view is a default/standard VSA display (view) app.
                    return retVal;
                else
                    return null;
            }
            set
            {
                SelectedView = value;
                OnChanged(nameof(SelectedStdView));
                OnChanged(nameof(SelectedUserView));
            }
        }

        public IViewInfo SelectedUserView
        {
            get
            {
                IViewInfo retVal = SelectedView;
                if ((retVal != null) && (retVal.IsUserGen == true)) //IsUserGen property is always false for a viewInfo if the view is a default/standard VSA display (view) app.
                    return retVal;
                else
                    return null;
            }
            set
            {
                SelectedView = value;
                OnChanged(nameof(SelectedStdView));
                OnChanged(nameof(SelectedUserView));
            }
        }

        public IViewInfo SelectedView
        {
            get
            {
                if (_selectedView == null)
                {
                    // While nothing is chosen explicitly, the measurement's active view is
                    // reported if it is selectable.
                    if (_selectedMeasurement != null && _selectedMeasurement.ActiveViewInfo.IsSelectable)
                    {
                        return _selectedMeasurement.ActiveViewInfo;
                    }
                    else
                        return null;
                }
                else
                {
                    return _selectedView;
                }
            }
            set
            {
                if (_selectedView == value)
                    return;

                if (value == null)
                {
                    // nothing was selected as view, check for the active view of the selected measurement
                    if (_selectedMeasurement != null && _selectedMeasurement.ActiveViewInfo.IsSelectable)
                    {
                        _selectedView = _selectedMeasurement.ActiveViewInfo;
                    }
                    else
                    {
                        // no view is selected and no active view
                        _selectedView = null;
                    }
                }
                else
                {
                    _selectedView = value;
                    // An explicit view choice is written back to the measurement as its
                    // ActiveViewInfo.
                    if (_selectedMeasurement.ActiveViewInfo != _selectedView)
                    {
                        _selectedMeasurement.ActiveViewInfo = _selectedView;
                    }
                }

                OnChanged(nameof(SelectedView));
            }
        }
        #endregion      

        /// <summary>
        /// Updates the selections and screen settings of the dialog from the given virtual view
        /// </summary>
        /// <param name="activeView"></param>
        internal void UpdateContent(IVirtualView activeView)
        {
            // Nothing is updated while the local VSA measurement is running.
            if (activeView == null || IsVsaLocalConnected())
                return;

            _virtualView = activeView;
            // The application is set before the measurement, because the SelectedMeasurement
            // setter casts and writes into _selectedApplication.
            SelectedApplication = activeView.ApplicationInfo;
            SelectedMeasurement = activeView.MeasurementInfo;
            // Set selected view as active if active view is selectable
            IViewInfo activeViewInfo = SelectedMeasurement.ActiveViewInfo.IsSelectable ? SelectedMeasurement.ActiveViewInfo : null;
            if (activeViewInfo != null)
            {
                if (activeViewInfo.IsUserGen)
                {
                    SelectedUserView = activeViewInfo;
                }
                else if (!activeViewInfo.IsUserGen)
                {
                    SelectedStdView = activeViewInfo;
                }
            }
            else
            {
                SelectedStdView = activeViewInfo;
                SelectedUserView = activeViewInfo;
            }

            _deleteScreenName.IsReadOnly = (_vvm.Views.Count == 1);
            _presetScreens.IsReadOnly = (_vvm.Views.Count == 1);
            // The flag is raised around this assignment so that OnChange leaves CustomName
            // untouched.
            _init = true;
            _activeScreenName.Value = string.IsNullOrEmpty(activeView.CustomName) ? activeView.Name : activeView.CustomName;
            _init = false;

            // tell the UI I made changes
            OnChanged();
        }

        private bool IsVsaLocalConnected()
        {
            // Only called from Update content part of Ok button press to process
            IApplication curApp = _appContainer.CurrentApplication as IApplication;
            if (curApp != null)
            {
                if (curApp.Name.Contains("89601") || curApp.Name.Contains("89600"))
                {
                    if (curApp.CurrentMeasurement.Name.Contains("LOC"))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Identifies changes on APPs/MEASs and notifies UI
        /// </summary>
        /// <param name="changedProperty">String representing APPs or MEASs fileds</param>
        void OnChanged(string changedProperty = null)
        {
            if (changedProperty == null)
            {
                // A null property name tells bindings that all properties changed.
                this.NotifyOfPropertyChange(null);
            }
            else
            {
                this.NotifyOfPropertyChange(changedProperty);
            }         
        }

        /// <summary>
        /// OnModalResult(OK) -handles changes on the dialog
        /// OnGraphicalSelection(OK) -handles changes to VSA across the board
        /// </summary>
        /// <param name="result"></param>
        public override void ModalResult(DialogButtons result)
        {
            if (result == DialogButtons.OK)
            {
                // On OK, the dialog closes through the callback path, possibly after the save
                // prompt. Every other result closes it at once.
                CheckClonedForEdit();
                return;
            }

            this.Close();
        }

        private void CheckClonedForEdit()
        {
            bool commitChanges = true;
            bool dirtyLayoutFound = false;
           
            // Get the virtual view presentation to call the DiscardButtonDialog.
            IVirtualViewPresentation vvp = InstrumentServiceProvider.GetService<IVirtualViewPresentation>();

            IApplication curApp = _appContainer.CurrentApplication as IApplication;
            if (curApp == null)
                return;

            // Both the standard and the user views of the running measurement are checked for a
            // layout that was cloned for edit.
            List<IViewInfo> viewInfos = GetViews(curApp.CurrentMeasurement.MeasurementInfo, false);
            viewInfos.AddRange(GetViews(curApp.CurrentMeasurement.MeasurementInfo, true));
            //Iterate through all viewInfos and check if atleast one is dirty
            foreach (IViewInfo view in viewInfos)
            {
                if (view.IsClonedForEdit)
                {
                    dirtyLayoutFound = true;
                }
            }
            if (dirtyLayoutFound)
            {
                // Reset the flag to show the dialog only once
                commitChanges = false;

                XMessageBox msgBox = new XMessageBox
                {
                    Buttons = DialogButtons.SaveCancel,
                    Icon = MessageBoxIcon.Information,
                    Placement = Placement.CenterOnScreen,
                    TakeFocus = true,
                    IsModal = true
                };

                msgBox.Message = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.UserViewDirtyMessage;
                msgBox.CloseAction = delegate
                {
                    // Any result other than Save resets the edited layout.
                    bool saveLayout = (msgBox.Result == DialogButtons.Save);
                    vvp.SaveOrResetDirtyLayout(saveLayout);

                    // Clone logic is done, now process the user settings.
                    ProcessCallback();
                };

                DialogService.Show(msgBox);
            }

            // Going ahead without any user confirmation, ok button action after clone logic.
            if (commitChanges)
            {
                ProcessCallback();
            }
        }

        private void ProcessCallback()
        {
            // The dialog stays open when there is no callback.
            if (_selectionCallback != null)
            {
                // _selectedApplication is passed through, and it stays null if the user never
                // selected anything.
                _selectionCallback(_selectedApplication, true);
                this.Close();
            }
        }

        public ActionValue Vsa89601
        {
            get
            {
                // These properties cast entries that Initialize registered under the same keys.
                // They throw if a key changes in only one place.
                return (ActionValue)Values["Vsa89601"];
            }
        }

        public LocalStringValue ModeMeasViewSelector
        {
            get
            {
                return (LocalStringValue)Values["ModeMeasViewSelector"];
            }
        }

        public LocalStringValue VsaMessage
        {
            get
            {
                return (LocalStringValue)Values["VsaMessage"];
            }
        }

        public LocalBoolValue UserViewsVisibility
        {
            get
            {
                return (LocalBoolValue)Values["UserViewsVisibility"];
            }
        }
    }
}
