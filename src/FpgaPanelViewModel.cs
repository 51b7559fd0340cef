/*
 * Builds the FPGA configuration dialog page. It shows the power-on FPGA preference, the FPGA
 * requested for this load, the FPGA currently loaded, and a warning when one FPGA is loaded
 * without its license while the other is licensed but not loaded. Initialize reads two enum
 * parameters from the page data and registers the named values the view binds to. While the page
 * is active it listens to the current-request parameter and to the IFpgaData capability event,
 * refreshing the text values and raising property notifications on each change. The load action
 * either records a new request or asks IFpgaData to reload.
 */
namespace Xsa.Presentation.Host
{
    using Agilent.SA.Application.ResourceCatalog;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Types;
    using Agilent.SA.Utils;
    using Keysight.SA.Data;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using System;
    using System.Text;

    [View(typeof(FpgaPanelView))]
    internal class FpgaPanelViewModel : DialogPageViewModelEx
    {
        #region fields
        /// <summary>
        /// Guards Subscribe and Unsubscribe so handlers are attached at most once and detached only
        /// if attached, since both Deactivated and Dispose call Unsubscribe.
        /// </summary>
        private bool _subscribed = false;
        /// <summary>
        /// Power-on preference parameter; its enum members are what GetChoicesHelpText lists.
        /// </summary>
        private IEnumParameter<FpgaLoadingChoices> _preference;
        private LocalStringValue _fpgaPreferenceHelp;
        /// <summary>
        /// Kept as a field so UpdateValues can rewrite its text after a capability change.
        /// </summary>
        private LocalStringValue _wrongFpgaMessage;
        /// <summary>
        /// Kept as a field so UpdateValues can rewrite its text after a capability change.
        /// </summary>
        private LocalStringValue _currentlyLoadedFpga;
        private EnumParamValue<FpgaLoadingChoices> _fpgaPrefValue;
        /// <summary>
        /// FPGA chosen for the current load; compared with FpgaUtil.CurrentlyLoaded here and with
        /// PowerOnFpgaLastRequested in LoadFpga.
        /// </summary>
        private IEnumParameter<FpgaLoadingChoices> _loadThisTime;
        #endregion

        public FpgaPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Only the exact type runs Initialize here; a derived type skips this call, so its own
            // construction decides when Initialize runs.
            if (this.GetType() == typeof(FpgaPanelViewModel))
            {
                Initialize();
            }
        }


        /// <summary>
        /// Re-evaluated by the view when FpgaStateChanged or a capability change raises its
        /// notification.
        /// </summary>
        public bool IsPreferredDifferentFromLoaded
        {
            get
            {
                FpgaLoadingChoices requestedFpga = this._loadThisTime.Value;
                FpgaLoadingChoices loadedFpga = FpgaUtil.CurrentlyLoaded;

                return requestedFpga != loadedFpga;
            }
        }

        public bool ShowPreference
        {
            get
            {
                return FpgaUtil.FpgaLicenseConflictExists;
            }
        }


        /// <summary>
        /// Either crossed case shows the warning: one FPGA loaded without its license while the
        /// other is licensed but not loaded.
        /// </summary>
        public bool ShowWrongFpgaMessage
        {
            get
            {
                return Fs2UnlicensedButLoadedAndTdsLicensedButNotLoaded || TdsUnlicensedButLoadedAndFs2LicensedButNotLoaded;
            }
        }

        /// <summary>
        /// ShowLoadFpgaButton and ShowLaunchedMessage are complements, so exactly one of the button
        /// and the launched message is visible.
        /// </summary>
        public bool ShowLoadFpgaButton
        {
            get
            {
                return !FpgaUtil.FpgaUpdateLaunched;
            }
        }

        public bool ShowLaunchedMessage
        {
            get
            {
                return FpgaUtil.FpgaUpdateLaunched;
            }
        }

        public string FpgaLoadPreferenceLabel
        {
            get
            {
                return SoftpanelResources.FpgaLoadPreference;
            }
        }

        public string FpgaLoadLabel
        {
            get
            {
                return SoftpanelResources.FpgaLoad;
            }
        }


        protected void Initialize()
        {
            base.Initialize();

            Name.Value = SoftpanelResources.FpgaConfigurationTitle;

            // Both parameters must be fetched before the values below are built, since
            // GetChoicesHelpText and the FpgaLoadThisTime value read them.
            this._preference = Data.SafeGet<IEnumParameter<FpgaLoadingChoices>>("PowerOnFpgaPreference");
            this._loadThisTime = Data.SafeGet<IEnumParameter<FpgaLoadingChoices>>("PonFpgaCurrentRequest");

            var limitedFpgaMessage = new LocalStringValue("LimitedFpgaMessage") { Value = SoftpanelResources.FpgaLimitedSpace };
            AddValue(limitedFpgaMessage);

            // Text computed once here; UpdateValues recomputes it on each capability change.
            this._wrongFpgaMessage = new LocalStringValue("WrongFpgaMessage")
            {
                Value = this.GetFpgaUnlicensedLoaded()
            };
            AddValue(this._wrongFpgaMessage);

            this._currentlyLoadedFpga = new LocalStringValue("CurrentFPGA")
            {
                Value = this.GetCurrentlyLoadedText()
            };
            AddValue(this._currentlyLoadedFpga);

            this._fpgaPrefValue = new EnumParamValue<FpgaLoadingChoices>(Data, "PowerOnFpgaPreference");
            AddValue(this._fpgaPrefValue);

            this._fpgaPreferenceHelp = new LocalStringValue("FpgaPreferenceHelp")
            {
                Value = this.GetChoicesHelpText()
            };
            AddValue(this._fpgaPreferenceHelp);

            var loadFpgaHelp = new LocalStringValue("LoadFpgaHelp")
            {
                Value = SoftpanelResources.FpgaLoadExplanation
            };
            AddValue(loadFpgaHelp);

            // Wraps the request parameter under its own key, FpgaLoadThisTime, with a label from
            // the resources.
            var loadThisTime = new EnumParamValue<FpgaLoadingChoices>(this._loadThisTime, "FpgaLoadThisTime")
            {
                LabelFunc = SoftpanelResources.Methods.FpgaSelected
            };
            AddValue(loadThisTime);

            var loadFpga = new ActionValue("LoadFpga")
            {
                LabelFunc = SoftpanelResources.Methods.FpgaLoad,
                Action = this.LoadFpga
            };
            AddValue(loadFpga);

            var fpgaLaunched = new LocalStringValue("FpgaUpdateLaunched") { Value = SoftpanelResources.FpgaUpdateUtilityLaunched };
            AddValue(fpgaLaunched);
        }

        /// <summary>
        /// Returns false when no IFpgaData service is registered, so the warning stays hidden
        /// instead of failing.
        /// </summary>
        private bool Fs2UnlicensedButLoadedAndTdsLicensedButNotLoaded
        {
            get
            {
                var fpgaData = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IFpgaData>();
                if (fpgaData == null)
                    return false;

                var fs2UnlicensedButLoaded = !fpgaData.FpgaFastSweepIsLicensed && fpgaData.FpgaFastSweepIsLoaded;
                if (fs2UnlicensedButLoaded && fpgaData.TimeDomainScanIsLicensedAndFpgaIsNotLoaded)
                    return true;

                return false;
            }
        }

        private bool TdsUnlicensedButLoadedAndFs2LicensedButNotLoaded
        {
            get
            {
                var fpgaData = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IFpgaData>();
                if (fpgaData == null)
                    return false;

                var tdsUnlicensedButLoaded = !fpgaData.TimeDomainScanIsLicensed && fpgaData.TimeDomainScanFpgaIsLoaded;
                if (tdsUnlicensedButLoaded && fpgaData.FpgaFastSweepIsLicensedAndFpgaIsNotLoaded)
                    return true;

                return false;
            }
        }
        
        /// <summary>
        /// The first format argument gets unlicensedFpga and the second loadedFpga. The initial
        /// values equal the TDS-case values, so when neither case holds the text still names
        /// FastSweep then TimeDomainScan; only the FS2 case swaps the pair.
        /// </summary>
        private string GetFpgaUnlicensedLoaded()
        {
            var unlicensedFpga = FpgaLoadingChoices.FastSweepFPGA;
            var loadedFpga = FpgaLoadingChoices.TimeDomainScanFPGA;

            if (this.TdsUnlicensedButLoadedAndFs2LicensedButNotLoaded)
            {
                unlicensedFpga = FpgaLoadingChoices.FastSweepFPGA;
                loadedFpga = FpgaLoadingChoices.TimeDomainScanFPGA;
            }
            else if (this.Fs2UnlicensedButLoadedAndTdsLicensedButNotLoaded)
            {
                unlicensedFpga = FpgaLoadingChoices.TimeDomainScanFPGA;
                loadedFpga = FpgaLoadingChoices.FastSweepFPGA;
            }

            var fpgaListStr = string.Format(SoftpanelResources.FpgaUnlicensedLoaded,
                unlicensedFpga.GetPanelViewLongLabel(), loadedFpga.GetPanelViewLongLabel());
            return fpgaListStr;
        }

        /// <summary>
        /// Refreshes values and notifications before subscribing, so the page shows current state
        /// even if no event fires while it is open.
        /// </summary>
        protected override void Activated(object view)
        {
            base.Activated(view);
            this.OnFpgaCapabilitiesAvailableChanged();

            this.Subscribe();
        }

        protected override void Deactivated(object view)
        {
            this.Unsubscribe();

            base.Deactivated(view);
        }

        protected override void Dispose(bool isDisposing)
        {
            this.Unsubscribe();

            base.Dispose(isDisposing);
        }

        private void Subscribe()
        {
            if (!this._subscribed)
            {
                this._loadThisTime.AfterValueChanged += this.FpgaStateChanged;

                var fpgaData = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IFpgaData>();
                if (fpgaData != null)
                    fpgaData.FpgaCapabilitiesAvailableChanged += this.OnFpgaCapabilitiesAvailableChanged;

                this._subscribed = true;
            }
        }


        private void Unsubscribe()
        {
            if (this._subscribed)
            {
                this._loadThisTime.AfterValueChanged -= this.FpgaStateChanged;

                var fpgaData = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IFpgaData>();
                if (fpgaData != null)
                    fpgaData.FpgaCapabilitiesAvailableChanged -= this.OnFpgaCapabilitiesAvailableChanged;

                this._subscribed = false;
            }
        }

        /// <summary>
        /// Only the comparison property depends on the request parameter, so only it is
        /// re-notified.
        /// </summary>
        private void FpgaStateChanged(object sender, EventArgs e)
        {
            this.NotifyOfPropertyChange("IsPreferredDifferentFromLoaded");
        }

        /// <summary>
        /// Called from the IFpgaData event and from Activated. Notifications are raised at once,
        /// even when UpdateValues has only queued its work on the dispatcher.
        /// </summary>
        private void OnFpgaCapabilitiesAvailableChanged()
        {
            this.UpdateValues();

            this.NotifyOfPropertyChange("IsPreferenceEnabled");
            this.NotifyOfPropertyChange("ShowPreference");
            this.NotifyOfPropertyChange("ShowWrongFpgaMessage");
            this.NotifyOfPropertyChange("IsPreferredDifferentFromLoaded");
            this.NotifyOfPropertyChange("ShowLaunchedMessage");
            this.NotifyOfPropertyChange("ShowLoadFpgaButton");
        }

        private void UpdateValues()
        {
            // The event can arrive on another thread; the whole method is re-posted to the
            // dispatcher thread and this call returns, so the value writes below run on the UI
            // thread.
            if (!Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action(this.UpdateValues));
                return;
            }

            this._fpgaPreferenceHelp.Value = this.GetChoicesHelpText();
            this._wrongFpgaMessage.Value = this.GetFpgaUnlicensedLoaded();
            this._currentlyLoadedFpga.Value = this.GetCurrentlyLoadedText();

            // Unlike the string values above, the preference value has no text set here, so its
            // bindings are told to re-read it.
            this._fpgaPrefValue.NotifyChange();
        }

        /// <summary>
        /// Builds one "label: hint" entry per preference member, separated by an empty line. For
        /// members A and B the result is "A: hintA", two line breaks, then "B: hintB". With no
        /// members it returns an empty string.
        /// </summary>
        private string GetChoicesHelpText()
        {
            var sb = new StringBuilder();

            foreach (var em in this._preference.Members.GetEnumMemberInfo())
            {
                var choice = (FpgaLoadingChoices)em.EnumValue;

                // The separator goes before every entry except the first, so there is no trailing
                // blank line.
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                    sb.AppendLine();
                }

                sb.AppendFormat("{0}: {1}", choice.GetPanelViewLongLabel(),
                    choice.GetPanelViewHint());
            }
            
            return sb.ToString();
        }

        private string GetCurrentlyLoadedText()
        {
            // Produces text such as "<FpgaCurrentlyLoaded text>: <long label of the loaded FPGA>".
            return SoftpanelResources.FpgaCurrentlyLoaded + ": " + FpgaUtil.CurrentlyLoaded.GetPanelViewLongLabel();
        }

        private void LoadFpga()
        {
            // Compared below with the current request to tell a new selection from a repeat of the
            // last one.
            var lastRequested = Data.SafeGet<IEnumParameter<FpgaLoadingChoices>>("PowerOnFpgaLastRequested");

            # region FpgaLoaded
            // If the values are not the same, the user has requested a different FPGA.
            // Changing the value makes the FpgaUpdateUtility start asynchronously
            // after the properties notification
            if (lastRequested.Value != this._loadThisTime.Value)
            {
                lastRequested.Value = this._loadThisTime.Value;
                return;
            }

            var fpgaData = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IFpgaData>();
            // If the values are the same, the FpgaData tells whether the FPGA has to be loaded again, for instance
            // after a license was added since the instrument started. If so, the FPGA is reloaded.
            var currentlyLoaded = FpgaLoadingChoices.None;
            // Without an IFpgaData service, currentlyLoaded stays None and no reload is attempted,
            // so fpgaData is never dereferenced while null.
            if (fpgaData != null)
                currentlyLoaded = fpgaData.CurrentlyLoaded;
            // Example: last requested is FastSweep and IFpgaData reports TimeDomainScan loaded, so
            // LoadFpga is called. If it reports FastSweep or None, nothing happens.
            if (currentlyLoaded != FpgaLoadingChoices.None && currentlyLoaded != lastRequested.Value)
                fpgaData.LoadFpga();
            #endregion
        }
    }
}
