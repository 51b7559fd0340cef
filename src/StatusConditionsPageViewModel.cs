/*
 * View model for the "current conditions" status page. While the page is open and DisplayEnable is
 * true, a 400 ms DispatcherTimer rebuilds the Conditions list. Each rebuild reads the system error
 * items and converts them with ErrorsToStatusInfo.ShowErrorItemToStatusInfo using its defaults.
 * Changing DisplayEnable starts or stops both the timer and the message-line subscription. A
 * message-line change restarts the timer if it has stopped. Opening hooks DisplayEnable, applies
 * its current value and refreshes once at once; Closing and Dispose undo these hooks.
 */
using System;

using Keysight.XFramework.Common;
using Keysight.XFramework.Controls;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Presentation.Hosts;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using System.Collections.Generic;
using System.Windows.Threading;
using Agilent.SA.Utils;
using FrameworkCore;
using Keysight.SA.Data;
using Agilent.SA.Instrument.Shared;

namespace Xsa.Presentation.Host
    {
    /// <summary>
    /// View model for Status->Conditions tab of the status page.
    /// </summary>
    public class StatusConditionsPageViewModel : StatusConditionsPageBaseViewModel
        {
        private IMessageService _messageService;
        SingleEventConnectionManager _messageLineEventMgr;
        SingleEventConnectionManager _displayEnableEventMgr;

        RangeObservableCollection<StatusInfo> _statusInfos;
        IBooleanParameter _displayEnable;
        DispatcherTimer _multiMsgTimer;

        #region Constructor

        /// <summary>
        /// Initialize a new instance of the StatusConditionsPageViewModel class
        /// </summary>
        /// <param name="model"></param>
        /// <param name="parent"></param>
        /// <param name="viewLocator"></param>
        /// <param name="serviceContext"></param>
        public StatusConditionsPageViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
            {
            // Initialize runs only for this exact type; for a derived type the constructor skips
            // it.
            if (GetType() == typeof(StatusConditionsPageViewModel))
                {
                Initialize();
                }

            Name.Value = SoftpanelResources.CurrentConditions;
            }
        #endregion

        private void Initialize()
            {
            base.Initialize();
            _messageService = InstrumentServiceProvider.GetService<IMessageService>();
            AssertUtil.DebugAssert("MessageService must not be null!", _messageService != null);
            // Runs OnTimerTick every 400 ms on this view model's dispatcher, so ticks arrive on
            // the UI thread.
            _multiMsgTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(400), DispatcherPriority.Normal, OnTimerTick, Dispatcher);

            var dataDictionary = InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary;
            _displayEnable = dataDictionary.SafeGet<IBooleanParameter>("DisplayEnable");

            // The event wiring is wrapped in connect/disconnect managers, so Opening, Closing and
            // the toggle handler can attach and detach through Connect and Disconnect.
            _displayEnableEventMgr = new SingleEventConnectionManager(
                () => _displayEnable.AfterValueChanged += OnDisplayEnableToggled,
                () => _displayEnable.AfterValueChanged -= OnDisplayEnableToggled);

            _messageLineEventMgr = new SingleEventConnectionManager(
                () => _messageService.MessageLineChanged += OnStatusLineChanged,
                () => _messageService.MessageLineChanged -= OnStatusLineChanged);
            }

        private void OnDisplayEnableToggled(object sender, EventArgs e)
            {
            // Display on: refresh and listen for message-line changes. Display off: stop both, so
            // the list is not rebuilt while the display is disabled.
            if (_displayEnable.Value)
                {
                _multiMsgTimer.Start();
                _messageLineEventMgr.Connect();
                }
            else
                {
                _messageLineEventMgr.Disconnect();
                _multiMsgTimer.Stop();
                }
            }

        private void OnStatusLineChanged(object sender, EventArgs e)
            {
            EnableTimer();
            }

        private void EnableTimer()
            {
            // Restarts only a stopped timer, and only while the display is enabled; the null check
            // covers a call before Initialize.
            if (_displayEnable.Value && _multiMsgTimer != null)
                {
                if (!_multiMsgTimer.IsEnabled)
                    _multiMsgTimer.Start();
                }
            }

        protected void OnTimerTick(object s, EventArgs a)
            {
            Action searchForStatusMessages = () =>
                {
                    SystemErrorsHelper errorsHelper = new SystemErrorsHelper();
                    errorsHelper.UpdateErrorStatusItems();
                    List<ShowErrorsItem> errorItems = errorsHelper.ErrorStatusItems;
                    // A new collection on each tick is handed to Conditions, replacing the shown
                    // list instead of changing it in place.
                    _statusInfos = new RangeObservableCollection<StatusInfo>();
                    var errors = ErrorsToStatusInfo.ShowErrorItemToStatusInfo(errorItems);
                    if (errors != null)
                        {
                        _statusInfos.AddRange(errors);
                        }

                    Conditions.Value = _statusInfos;
                    };

            // On the dispatcher thread the refresh runs inline; from any other thread it is queued
            // to the dispatcher.
            if (Dispatcher.CheckAccess())
                {
                searchForStatusMessages.Invoke();
                }
            else
                {
                Dispatcher.BeginInvoke(searchForStatusMessages);
                }
            }

        public override void Opening()
            {
            // Connecting first means a later toggle is noticed; the direct call then applies the
            // current DisplayEnable value, and the tick fills the page without waiting 400 ms.
            _displayEnableEventMgr.Connect();
            OnDisplayEnableToggled(this, System.EventArgs.Empty);
            OnTimerTick(this, System.EventArgs.Empty);
            base.Opening();
            }

        public override void Closing(DialogButtons result)
            {
            // Both subscriptions are dropped when the page closes, so message-line changes stop
            // restarting the timer.
            _displayEnableEventMgr.Disconnect();
            _messageLineEventMgr.Disconnect();
            base.Closing(result);
            }

        protected override void Dispose(bool isDisposing)
            {
            if (isDisposing)
                {
                _displayEnableEventMgr.Dispose();
                _messageLineEventMgr.Dispose();
                // Stops the timer during disposal so no further ticks rebuild Conditions.
                _multiMsgTimer.Stop();
                }

            base.Dispose(isDisposing);
            }
        }
    }
