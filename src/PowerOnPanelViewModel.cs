/*
 * View model for the power-on settings dialog page, which lists the applications that are built
 * in, licensed and enabled, and binds the chosen one to the system's power-on mode.
 * AddApplications fills a dictionary keyed by license display name. That dictionary feeds the
 * ApplicationList value and GetPowerOnMode, and ApplicationInfoConverter uses it to turn display
 * names into application info objects and back. Activation refreshes the FPGA visibility and text
 * and then subscribes to FPGA capability changes; deactivation and disposal unsubscribe. A change
 * to "PowerOn Mode" re-fires "SelectedApplication" so the displayed application follows the
 * parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Xsa.Presentation.Host.Popup;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.SystemInternal;
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    [View(typeof(PowerOnPanelView))]
    class PowerOnPanelViewModel : DialogPageViewModelEx
    {
        #region Private Members

        private IApplicationContainer _appContainer;
        /// <summary>
        /// Keys are each license's DisplayFeature with semicolons replaced by whitespace. The
        /// converter holds this same instance, so both always see the same entries. Adding a second
        /// application with an equal key throws.
        /// </summary>
        private readonly Dictionary<string, IApplicationInfo> _licenseNameToAppInfo = new Dictionary<string, IApplicationInfo>();
        private ILicenseHandler _licenseHandler;
        private IStateManager _stateManager;
        /// <summary>
        /// Records whether the handler is attached, so repeated Activated, Deactivated and Dispose
        /// calls neither attach it twice nor detach it when it is not attached.
        /// </summary>
        private bool _subscribed;
        private EnumParamValue<FpgaLoadingChoices> _fpgaPrefValue;
        private LocalStringValue _currentlyLoadedFpga;

        #endregion

        #region Constructors

        public PowerOnPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext) :
            base(model, parent, viewLocator, serviceContext)
        {
            // For a derived type the constructor skips Initialize, so that type's own code has to
            // call it.
            if (GetType() == typeof(PowerOnPanelViewModel))
            {
                Initialize();
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Get/set the FPGA panel
        /// </summary>
        private FpgaPanelViewModel FpgaPanel { get; set; } 

        #endregion

        #region Protected Members

        protected void Initialize()
        {
            base.Initialize();

            // These services are fetched before AddApplications because it reads both
            // _appContainer and _licenseHandler.
            _appContainer = InstrumentServiceProvider.GetService<IApplicationContainer>();
            _stateManager = InstrumentServiceProvider.GetService<IStateManager>();
            _licenseHandler = LicenseHandlerHelper.GetLicenseHandler();
            AddApplications();

            // -------------------
            //   PowerOn Type
            // -------------------
            AddValue(ViewData["PowerOn Type"]);

            // add the FPGA configuration pages
            AddChild(FpgaPanel = new FpgaPanelViewModel(ViewData, this, ViewLocator.CreateChild("FpgaConfiguration"), ServiceContext), true, false);

            LocalStringValue sf2Msg = new LocalStringValue("SF2InstalledMessage") { Value = SoftpanelResources.Methods.SF2InstalledMessage() };
            AddValue(sf2Msg);

            // -------------------
            //   Actions
            // -------------------
            ActionValue restoreButton = new ActionValue("RestoreDefaults") { LabelFunc = SoftpanelResources.Methods.RestorePowerOnDefaults1, Action = () =>
            {
                // The newline is passed as a format argument to the warning text, and the
                // confirmation question is appended on its own line.
                string msg = string.Format(MessageResource.MsgRestorePonWarn, Environment.NewLine) + Environment.NewLine + MessageResource.MsgAreYouSure;
                Action warnDlgOKAction = delegate
                {
                    // The system preset runs only from this delegate, which WarnDlgThenAction
                    // receives as the action for the dialog's OK.
                    _stateManager.Preset(PresetType.System);
                };
                WarnBeforeActionPopup.WarnDlgThenAction(DialogService, msg, warnDlgOKAction);
            } };
            AddValue(restoreButton);

            // The values are read on each get. Dictionary enumeration order is not guaranteed to
            // match the SortedCatalog order used to fill it.
            AddValue(new TransformedValue<IEnumerable<IApplicationInfo>>("ApplicationList")
            {
                GetFunction = () => _licenseNameToAppInfo.Values
            });

            // -------------------
            //   PowerOn Mode
            // -------------------
            var appValue = new EnumParamValue(Data, "PowerOn Mode") { OnChange = OnPowerOnModeChanged };
            // Its OnChange hook makes every change of the mode parameter refresh
            // "SelectedApplication".
            AddValue(appValue);

            // The getter maps the current SCPI mode name to an application, and the setter writes
            // the chosen application back as the power-on mode. The converter translates between
            // display-name keys and application objects.
            var appInfoValue = new TransformedValue<IApplicationInfo>("SelectedApplication")
            {
                LabelFunc = SoftpanelResources.Methods.PowerOnApplication1,
                Converter = new ApplicationInfoConverter(_licenseNameToAppInfo),
                GetFunction = GetPowerOnMode,
                SetFunction = info =>
                {
                    SetPowerOnMode(info);
                }
            };
            AddValue(appInfoValue);

            // --------------
            // FPGA controls
            // ---------------
            AddValue(new LocalStringValue("FpgaMessage") { Value = SoftpanelResources.FpgaLimitedSummary });
            // Kept in a field so OnFpgaCapabilitiesAvailableChanged can replace its text later.
            _currentlyLoadedFpga = new LocalStringValue("FpgaCurrent")
            {
                Value = GetCurrentlyLoadedText()
            };
            AddValue(_currentlyLoadedFpga);

            // Kept in a field so its NotifyChange can be raised when FPGA capabilities change.
            _fpgaPrefValue = new EnumParamValue<FpgaLoadingChoices>(this.Data, "PowerOnFpgaPreference")
            {
                IsReadOnly = true
            };
            AddValue(_fpgaPrefValue);

            ActionValue fpgaButton = new ActionValue("FpgaAction") { LabelFunc = SoftpanelResources.Methods.FpgaConfigurationTitle, Action = OnFpgaAction };
            AddValue(fpgaButton);

            // set the name getter so that automation is aware of the PowerOn AnnunciatorPanel
            Name.GetFunction = () => SoftpanelResources.PowerOn;
        }

        #endregion

        #region Command Handlers

        private void OnFpgaAction()
        {
            // Switches the dialog to the FPGA child page added in Initialize.
            SwitchPage(FpgaPanel);
        }

        #endregion

        #region Visibility Controls
        /// <summary>
        /// Get whether the controls are visible
        /// </summary>
        public bool ShouldShowControls
        {
            get { return LicenseUtil.IsDiskAccessAllowed; }
        }

        /// <summary>
        /// Get whether the SF2 Installed warning message is visible
        /// </summary>
        public bool ShouldShowSf2Msg
        {
            // Exactly the complement of ShouldShowControls, so either the controls or the SF2
            // message is shown, never both.
            get { return ! ShouldShowControls; }
        }

        /// <summary>
        /// Get whether the FPGA controls are visible
        /// </summary>
        public bool ShouldShowFpga
        {
            get
            {
                IFpgaData fpgaData = InstrumentServiceProvider.GetService<IFpgaData>();

                // With no FPGA data service, the FPGA controls stay hidden.
                if (fpgaData == null)
                {
                    return false;
                }

                // True when there is a license conflict or when any licensed FPGA is not loaded.
                return fpgaData.FpgaLicenseConflictExists || fpgaData.IsAnyFpgaLicensedButNotLoaded;
            }
        }

        #endregion
        #region Private Members

        private IApplicationInfo GetPowerOnMode()
        {
            // Relies on the EnumParamValue registered under this key in Initialize.
            EnumParamValue paramValue = Values["PowerOn Mode"] as EnumParamValue;
            string scpiName = paramValue.Value.ToString();

            // SingleOrDefault throws if more than one application reports the SCPI name. With no
            // match it returns the default pair.
            var item = _licenseNameToAppInfo.SingleOrDefault(item1 => item1.Value.HasScpiName(scpiName));

            // The default pair has a null key and a null value, so equality with it means no
            // application matched.
            if (!item.Equals(default(KeyValuePair<string, IApplicationInfo>)))
            {
                return item.Value;
            }

            return null;
        }

        private void SetPowerOnMode(IApplicationInfo info)
        {
            // A null arrives when the converter finds no entry for the text, and the current mode
            // is then left unchanged.
            if (info == null) return;

            var app = InstrumentServiceProvider.GetService<ISystemApplication>();
            // The long SCPI name is used when present; otherwise the short name is used.
            if (!String.IsNullOrEmpty(info.ScpiLongName))
            {
                app.PowerOnMode = info.ScpiLongName;
            }
            else
            {
                app.PowerOnMode = info.ScpiName;
            }
        }
        private void OnPowerOnModeChanged()
        {
            // Firing the change makes bindings re-read GetPowerOnMode after the mode parameter
            // changes.
            var powerOnApp = Values["SelectedApplication"] as TransformedValue<IApplicationInfo>;
            powerOnApp.FireChanged();
        }

        #region AddApplications
        private void AddApplications()
        {
            SortedList<int, IApplicationInfo> sortedItems = null;

            if (_appContainer != null)
            {
                //GET ComboBox appInfo Items
                Hashtable itemsList = _appContainer.Catalog;
                sortedItems = _appContainer.SortedCatalog;

            }
            else
            {
                // Without the container, sortedItems stays null and no applications are listed.
                MessageLogger.Instance.PublishData("ModeMeasurementSelectorViewModel.AddApplications() - Failed to get IAC reference.", EventLogEntryType.Error);
            }
            //Populate the ComboBox with our list of apps
            if (sortedItems != null)
            {
                var enumerator = sortedItems.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    IApplicationInfo appInfo = enumerator.Current.Value;
                    // An application qualifies only if it is built in, is available in the current
                    // UI and has a WPF view assembly and implementor. Its name must not contain
                    // "89601", its view assembly must not be HostPresentationWpf.dll, and a
                    // license handler must exist.
                    if (appInfo.BuiltIn && appInfo.AvailableInCurrentUI && !String.IsNullOrEmpty(appInfo.ViewAssemblyNameWpf) && !String.IsNullOrEmpty(appInfo.ViewImplementorWpf) && !appInfo.Name.Contains("89601") &&
                        appInfo.ViewAssemblyNameWpf != "HostPresentationWpf.dll" &&
                        _licenseHandler != null)
                    {
                        ILogicalLicenseInfo licenseInfo = _licenseHandler.GetLicenseInfo(appInfo.Name);
                        // It also needs license info whose State is true and must be enabled.
                        if (licenseInfo != null && licenseInfo.State && appInfo.Enabled)
                            _licenseNameToAppInfo.Add(licenseInfo.DisplayFeature.Replace(SAStrings.SEMICOLON, SAStrings.WHITE_SPACE), appInfo);
                    }
                }
            }
        }
        #endregion
        #endregion
        #region OnPowerOnAppChanged

        public string PowerOnApplicationLabel
        {
            get { return SoftpanelResources.PowerOnApplication; }
        }

        protected override void Activated(object view)
        {

            base.Activated(view);

            // The FPGA state is refreshed before subscribing, so the page is current even if no
            // change event ever arrives.
            OnFpgaCapabilitiesAvailableChanged();

            Subscribe();
        }

        protected override void Deactivated(object view)
        {
            // Unsubscribing is a no-op when not subscribed, so the calls from Deactivated and then
            // Dispose do not conflict.
            Unsubscribe();
            base.Deactivated(view);
        }

        protected override void Dispose(bool isDisposing)
        {
            Unsubscribe();
            base.Dispose(isDisposing);
        }
        #endregion

        #region FPGA information

        private void Subscribe()
        {
            if (!_subscribed)
            {
                IFpgaData fpgaData = InstrumentServiceProvider.GetService<IFpgaData>();

                if (fpgaData != null)
                {
                    // The flag is set only when the service exists, so a later activation retries
                    // the subscription.
                    fpgaData.FpgaCapabilitiesAvailableChanged += OnFpgaCapabilitiesAvailableChanged;
                    _subscribed = true;
                }
            }
        }

        private void Unsubscribe()
        {
            if (_subscribed)
            {
                IFpgaData fpgaData = InstrumentServiceProvider.GetService<IFpgaData>();

                if (fpgaData != null)
                {
                    fpgaData.FpgaCapabilitiesAvailableChanged -= OnFpgaCapabilitiesAvailableChanged;
                }

                // The flag is cleared even when the service can no longer be found.
                _subscribed = false;
            }
        }

        private void OnFpgaCapabilitiesAvailableChanged()
        {
            // The event may be raised off the UI thread. In that case the method queues itself on
            // the dispatcher and returns, and the queued call does the update.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(OnFpgaCapabilitiesAvailableChanged));
                return;
            }

            this.NotifyOfPropertyChange("ShouldShowFpga");

            // to update the enabled state of the PowerOn FPGA preference
            _fpgaPrefValue.NotifyChange();
            // Recomputed here because the loaded FPGA can change along with its capabilities.
            _currentlyLoadedFpga.Value = GetCurrentlyLoadedText();
        }

        /// <summary>
        /// assemble the text showing which FPGA is currently loaded
        /// </summary>
        /// <returns>
        /// localized text that represents the currently loaded FPGA
        /// </returns>
        private string GetCurrentlyLoadedText()
        {
            // The result is the localized caption, then ": ", then the long label of
            // FpgaUtil.CurrentlyLoaded.
            return SoftpanelResources.FpgaCurrentlyLoaded + ": " +
                EnumUtils.GetPanelViewLongLabel(FpgaUtil.CurrentlyLoaded);
        }
        #endregion


    }

    /// <summary>
    /// Converts between the display-name keys of the view model's dictionary and the application
    /// info objects stored under them.
    /// </summary>
    public class ApplicationInfoConverter : ValueConverter
    {
        private Dictionary<string, IApplicationInfo> _licenseNameToAppInfo;
        public ApplicationInfoConverter(Dictionary<string, IApplicationInfo> licenseNameToAppInfo)
        {
            _licenseNameToAppInfo = licenseNameToAppInfo;
        }

        public object ConvertFromString(string value, Type type, ValueConverterCulture culture = ValueConverterCulture.Local, object parameter = null)
        {
            // A name that is not in the dictionary yields null, which SetPowerOnMode ignores.
            if (_licenseNameToAppInfo.ContainsKey(value))
            {
                return _licenseNameToAppInfo[value];
            }
            return null;
        }

        public string ConvertToString(object value, ValueConverterCulture culture = ValueConverterCulture.Local, object parameter = null)
        {
            string convertedValue = string.Empty;
            if (value is IApplicationInfo)
            {
                // The lookup compares by reference, so only an object stored in the dictionary is
                // found.
                var match = _licenseNameToAppInfo.FirstOrDefault(item => item.Value == value);
                if (!match.Equals(default(KeyValuePair<string, IApplicationInfo>)))
                {
                    convertedValue = match.Key;
                }
            }
            // Non-application input, and applications not in the dictionary, convert to the empty
            // string.
            return convertedValue;
        }
    }
}
