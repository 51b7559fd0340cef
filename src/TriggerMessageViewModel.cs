using System;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Application.ResourceCatalog.files.Common;
using Agilent.SA.InstInterfaces;
using Keysight.SA.Data;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host {
    /// <summary>
    /// Shows a delayed waiting-for-trigger popup and a source-trigger message box while the
    /// instrument waits, and follows the DisplayEnable parameter to stop listening entirely.
    /// </summary>
    internal class TriggerMessageViewModel : ViewModelBase {
        #region Fields
        private IBooleanParameter _displayEnable;
        private XMessageBox _messageBox;
        private bool _isWaitingForTrigger;
        private DelayPopupInfoWpf _popUp;
        #endregion

        #region Properties
        public bool WaitingForTriggerEnabled {
            get { return _waitingForTriggerEnabled; }
            set {
                // Off the dispatcher thread the assignment is silently dropped, so the flag only
                // changes when set from the UI thread.
                if (Dispatcher.CheckAccess() && _waitingForTriggerEnabled != value) {
                    _waitingForTriggerEnabled = value;
                    // Only a wait already in progress needs the popup shown or cleared; otherwise
                    // the next trigger event reads the flag.
                    if (_isWaitingForTrigger) {
                        // Give the user a chance to see the waiting for trigger message if he just enabled it.
                        if (_waitingForTriggerEnabled) {
                            _popUp.Display();
                        }  // Otherwise we can stop monitoring
                        else {
                            _popUp.ClearPopUp();
                        }
                    }
                }
            }
        }
        private bool _waitingForTriggerEnabled = true;
        #endregion

        #region Constructor
        public TriggerMessageViewModel(IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext) {
            // Derived types skip this call so they can run Initialize themselves once their own
            // construction is done.
            if (GetType() == typeof(TriggerMessageViewModel)) {
                Initialize();
            }
        }
        #endregion

        #region Methods
        protected void Initialize() {
            base.Initialize();

            // The 1000 here is only the starting delay; each measurement replaces it when a wait
            // begins.
            _popUp = new DelayPopupInfoWpf(
                1000,
                ApplicationResourceHelper.GetMessage(CommonResources.WaitingForTrigger),
                DialogService,
                Dispatcher);

            _messageBox = new XMessageBox();
            _messageBox.Style = MessageBoxStyle.Standard;
            _messageBox.Buttons = DialogButtons.OK;
            // Keeps focus where it was so the source-trigger box does not take input from the
            // user.
            _messageBox.TakeFocus = false;

            // To disable trigger message if for security or performance reason we don't want to show it anymore
            IDataDictionary dataDictionary = InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary;
            _displayEnable = dataDictionary.SafeGet<IBooleanParameter>("DisplayEnable");
            // Handlers are attached only while DisplayEnable is on; later toggles connect or
            // disconnect them.
            _displayEnable.AfterValueChanged += OnDisplayEnableToggled;
            OnDisplayEnableToggled(this, EventArgs.Empty);
        }

        private void OnDisplayEnableToggled(object sender, EventArgs e) {
            if (_displayEnable.Value) {
                // Turning display back on adds each handler again, so repeated enables without a
                // disable in between would attach duplicates.
                ConnectEvents();
            } else {
                DisconnectEvents();
            }
        }

        private void ConnectEvents() {
            IPhysicsStatusProvider resaProvider = InstrumentServiceProvider.GetService<IPhysicsStatusProvider>();
            resaProvider.SetWaitForTrigger += ShowWaitingForTrigger;
            resaProvider.ClearWaitForTrigger += ClearWaitingForTrigger;
            resaProvider.SetSourceWaitForTrigger += SourceWaitingForTrigger;
            resaProvider.ClearSourceWaitForTrigger += ClearSourceWaitingForTrigger;
        }

        private void DisconnectEvents() {
            IPhysicsStatusProvider resaProvider = InstrumentServiceProvider.GetService<IPhysicsStatusProvider>();
            // Null is checked here but not in ConnectEvents, so disconnect is tolerated during
            // shutdown when the service may be gone.
            if (resaProvider != null) {
                resaProvider.SetWaitForTrigger -= ShowWaitingForTrigger;
                resaProvider.ClearWaitForTrigger -= ClearWaitingForTrigger;
                resaProvider.SetSourceWaitForTrigger -= SourceWaitingForTrigger;
                resaProvider.ClearSourceWaitForTrigger -= ClearSourceWaitingForTrigger;
            }
        }

        /// <summary>
        ///  Tell the user we are waiting for the end of measurement or trigger event.
        /// </summary>
        internal void ShowWaitingForTrigger(object sender, EventArgs e) {
            // Returns before _isWaitingForTrigger is set, so enabling the notice mid-wait will not
            // show it for this wait.
            if (!_waitingForTriggerEnabled) return;

            IApplicationContainer appContainer = InstrumentServiceProvider.GetService<IApplicationContainer>();
            IApplication application = appContainer.CurrentApplication as IApplication;
            IMeasurement measurement = null;
            if (application == null) return;

            measurement = application.CurrentMeasurement;

            if (measurement == null) return;

            if (measurement.ShowWaitforTriggerWarning) {
                _isWaitingForTrigger = true;
                // The delay comes from the current measurement, so the popup waits as long as that
                // measurement asks before it appears.
                _popUp.Delay = measurement.WaitforTriggerWarningDelay;
                _popUp.Display();
            }
        }

        /// <summary>
        /// Clear the trigger event popup.
        /// </summary>
        internal void ClearWaitingForTrigger(object sender, EventArgs e) {
            // Reset before clearing so a later enable through WaitingForTriggerEnabled does not
            // show a stale popup.
            _isWaitingForTrigger = false;
            _popUp.ClearPopUp();
        }

        /// <summary>
        ///  Tell the user we are waiting for the source trigger.
        /// </summary>
        internal void SourceWaitingForTrigger(object sender, EventArgs e) {
            Action showMessage = () => {
                _messageBox.Message = SoftpanelResources.SourceWaitingForTrigger;
                // A second source-trigger event while the box is open only updates its text
                // instead of opening another.
                if (!_messageBox.IsOpen) {
                    DialogService.Show(_messageBox);
                }

                return;
            };

            // Raised from the instrument side, so the dialog work is queued onto the UI thread.
            Dispatcher.BeginInvoke(showMessage);
        }

        /// <summary>
        /// Clear the trigger event popup.
        /// </summary>
        internal void ClearSourceWaitingForTrigger(object sender, EventArgs e) {
            // The delayed popup is cleared, and the source-trigger message box is closed on the UI
            // thread, where it was opened.
            ClearWaitingForTrigger(sender, e);
            Dispatcher.BeginInvoke(new Action(() => {
                if (_messageBox.IsOpen) {
                    _messageBox.Close();
                }
            }));
        }

        /// <summary>
        /// Perform custom dispose
        /// </summary>
        /// <param name="isDisposing"></param>
        protected override void Dispose(bool isDisposing) {
            // Handlers are removed first so the provider and the parameter no longer call into
            // this object after disposal.
            _displayEnable.AfterValueChanged -= OnDisplayEnableToggled;
            DisconnectEvents();

            base.Dispose(isDisposing);
        }
        #endregion
    }
}
