/*
 * Keeps the history page's list of status entries in step with the instrument's error history
 * while the display is enabled. Opening subscribes to the DisplayEnable parameter, applies its
 * current value and refreshes once. While the display is on, each message-line change starts a 400
 * ms dispatcher timer, whose tick rebuilds History from SystemErrorsHelper and then disables the
 * timer again. Turning the display off unsubscribes from messages and stops the timer. Closing
 * drops both subscriptions, and Dispose releases the managers, stops the timer and detaches the
 * error queue.
 */
namespace Xsa.Presentation.Host
{
    using Agilent.SA.Application.ResourceCatalog;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Instrument.Shared;
    using Agilent.SA.Utils;
    using FrameworkCore;
    using Keysight.SA.Data;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Controls;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;
    using SAResources;
    using System;
    using System.Collections.Generic;
    using System.Windows.Threading;
    using Xsa.Presentation.Host.Services;

    public class StatusHistoryPageViewModel : StatusHistoryPageBaseViewModel
    {
        #region Fields

        // Service Fields
        private IMessageService _messageService;
        /// <summary>
        /// Holds the add and remove actions for the MessageLineChanged handler. It is connected
        /// when the display turns on, and disconnected when the display turns off and on Closing.
        /// </summary>
        private SingleEventConnectionManager _messageLineEventMgr;
        private SingleEventConnectionManager _displayEnableEventMgr;

        // Other Fields
        private RangeObservableCollection<StatusInfo> _statusInfos;
        private IBooleanParameter _displayEnable;
        private ScpiGuiErrorQueue _guiErrorQ;
        /// <summary>
        /// Coalesces bursts of messages: a message only starts the timer when it is idle, so
        /// messages arriving within 400 ms lead to a single history rebuild on the next tick.
        /// </summary>
        private DispatcherTimer _multiMsgTimer;

        #endregion

        #region Constructors

        public StatusHistoryPageViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Setup runs only when the instance is exactly this class, so a subclass instance
            // skips it here.
            if (this.GetType() == typeof(StatusHistoryPageViewModel))
            {
                this.Initialize();
            }
            this.Name.Value = SoftpanelResources.History;
        }

        #endregion

        #region Methods

        private void Initialize()
        {
            base.Initialize(); //Drill down
            _guiErrorQ = new ScpiGuiErrorQueue();

            _messageService = InstrumentServiceProvider.GetService<IMessageService>();
            AssertUtil.DebugAssert("MessageService must not be null!", _messageService != null);

            // The tick is raised on this view model's Dispatcher, so OnTimerTick normally runs
            // directly and skips its BeginInvoke branch.
            _multiMsgTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(400), DispatcherPriority.Normal, OnTimerTick, this.Dispatcher);

            IDataDictionary dataDictionary = InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary;
            // Both the display-enable subscription and EnableTimer read this parameter, so the
            // page only tracks messages while the display is on.
            _displayEnable = dataDictionary.SafeGet<IBooleanParameter>("DisplayEnable");

            // events listener
            this._displayEnableEventMgr = new SingleEventConnectionManager(() => {
                _displayEnable.AfterValueChanged += this.OnDisplayEnableToggled;
            }, () => {
                _displayEnable.AfterValueChanged -= this.OnDisplayEnableToggled;
            });
            this._messageLineEventMgr = new SingleEventConnectionManager(() => {
                _messageService.MessageLineChanged += this.OnMessageReceived;
            }, () => {
                _messageService.MessageLineChanged -= this.OnMessageReceived;
            });
        }

        /// <summary>
        /// Called from Opening with EventArgs.Empty to apply the current state, and afterwards on
        /// each AfterValueChanged. When the display is on, the timer starts so the next tick
        /// refreshes, and message handling is connected. When it is off, message handling is
        /// disconnected before the timer stops, so no late message restarts it.
        /// </summary>
        private void OnDisplayEnableToggled(object sender, EventArgs e)
        {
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

        private void OnMessageReceived(object sender, EventArgs e)
        {
            this.EnableTimer();
        }

        /// <summary>
        /// Starts the timer only if the display is on and the timer is not already running, so
        /// repeated messages don't extend the wait. For example, messages at 0, 100 and 300 ms
        /// produce one tick near 400 ms.
        /// </summary>
        private void EnableTimer()
        {
            if (_displayEnable.Value &&
                _multiMsgTimer != null &&
                !_multiMsgTimer.IsEnabled)
            {
                _multiMsgTimer.Start();
            }
        }

        /// <summary>
        /// Rebuilds History from a fresh error-history snapshot, always on the Dispatcher thread.
        /// It is also called directly from Opening for an immediate refresh.
        /// </summary>
        protected void OnTimerTick(object s, EventArgs a)
        {
            Action updateAction =
                delegate
                {
                    SystemErrorsHelper errors = new SystemErrorsHelper();
                    errors.UpdateErrorHistoryItems();
                    List<ShowErrorsItem> showErrors = errors.ErrorHistoryItems;

                    // A new collection is built on every tick and assigned to History, instead of
                    // changing the one already bound. A null conversion result leaves it empty.
                    _statusInfos = new RangeObservableCollection<StatusInfo>();
                    List<StatusInfo> retList = ErrorsToStatusInfo.ShowErrorsHistoryList(showErrors);
                    if (retList != null)
                    {
                        _statusInfos.AddRange(retList);
                    }

                    this.History.Value = _statusInfos;

                    // Disabling the timer after the update makes each start produce exactly one
                    // refresh, until the next message enables it again.
                    _multiMsgTimer.IsEnabled = false;
                };

            if (this.Dispatcher.CheckAccess())
            {
                updateAction();//execute without dispatcher
            }
            else
            {
                this.Dispatcher.BeginInvoke(updateAction);
            }
        }

        /// <summary>
        /// Clears the base page's state first, then the message service's show-errors queue when
        /// that service was obtained.
        /// </summary>
        public override void ClearMessage_Click()
        {
            base.ClearMessage_Click();
            if (_messageService != null)
                _messageService.ClearShowErrorsQueue();
        }

        /// <summary>
        /// Order matters: subscribe to display changes, apply the current display state (which may
        /// connect message handling and start the timer), then refresh at once so the page isn't
        /// empty until the first tick.
        /// </summary>
        public override void Opening()
        {
            this._displayEnableEventMgr.Connect();
            this.OnDisplayEnableToggled(this, EventArgs.Empty);

            // update UI
            this.OnTimerTick(this, EventArgs.Empty);

            base.Opening();
        }
        /// <summary>
        /// Drops both subscriptions so no more display or message events reach this page while it
        /// is closed.
        /// </summary>
        public override void Closing(DialogButtons result)
        {
            this._displayEnableEventMgr.Disconnect();
            this._messageLineEventMgr.Disconnect();

            base.Closing(result);
        }
        /// <summary>
        /// Besides releasing both event managers, stops any pending timer so no tick fires after
        /// disposal.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _displayEnableEventMgr.Dispose();
                _messageLineEventMgr.Dispose();
                _multiMsgTimer.Stop();

                _guiErrorQ.Detach();
            }
            base.Dispose(isDisposing);
        }

        #endregion
    }
}
