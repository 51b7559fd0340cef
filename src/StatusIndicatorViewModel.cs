/*
 * Drives the status indicator: it shows the current error-status list and pops up incoming message
 * lines one at a time as status message boxes. While DisplayEnable is true it listens for
 * status-line, message-line and *CLS events and runs a one-second dispatcher timer; turning it off
 * unsubscribes, stops the timer and clears pending messages. Message lines are deduplicated and
 * queued under _messageStateLock. CheckMessageQueue dequeues them one per tick, or at once when
 * idle, and shows each through DoShowMessage on the GUI thread. Status-line changes rebuild
 * StatusCollection. StatusMessageInfo holds each message and StatusDebugUtil writes the trace
 * output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using FrameworkCore;
using Keysight.SA.Data;
using Keysight.XFramework.Common;
using Keysight.XFramework.Controls;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Presentation.Hosts;
using Xsa.Presentation.Host.Services;
using MessageBoxStyle = Keysight.XFramework.Presentation.MessageBoxStyle;

namespace Xsa.Presentation.Host
{
    public class StatusIndicatorViewModel : StatusIndicatorBaseViewModel
    {
        #region Fields

        // Services
        private IMessageService _messageService;
        /// <summary>
        /// Source of the *CLS event, which empties the message queue and closes the open box.
        /// </summary>
        private ISAScpiEvents _scpiEvents;

        // DataDictionary
        IBooleanParameter _displayEnable;

        // Event Managers
        private SingleEventConnectionManager _messageServiceEventsMgr;
        private SingleEventConnectionManager _displayEnableEventMgr;
        /// <summary>
        /// Ties ClearAllMessages to *CLS, but only while the display is enabled.
        /// </summary>
        private SingleEventConnectionManager _clsEventMgr;

        // Other Fields
        private DateTime _timeLastMessageDequeue = DateTime.MinValue;
        /// <summary>
        /// Paces the popups at one dequeue per one-second tick. CheckMessageQueue switches it off
        /// while it runs and turns it back on only when messages remain.
        /// </summary>
        private DispatcherTimer _multiMsgTimer;
        /// <summary>
        /// Messages waiting to be shown; read and changed only under _messageStateLock.
        /// </summary>
        private Queue<StatusMessageInfo> _messageQueue;
        /// <summary>
        /// The box currently on screen, or null when none is. DoShowMessage sets it and
        /// OnMessageBoxClosed clears it, which lets the next message show.
        /// </summary>
        private XStatusMessageBox _messageBox;
        /// <summary>
        /// Most recently enqueued message, used to drop consecutive duplicates. It is cleared when
        /// DoShowMessage finds the queue empty and by ClearAllMessages.
        /// </summary>
        private StatusMessageInfo _lastMessage;
        /// <summary>
        /// Guards the queue, _messageBox, _lastMessage, the last dequeue time and the in-process
        /// flag, which the code reaches both on and off the GUI thread, as its CheckAccess branches
        /// show.
        /// </summary>
        private readonly object _messageStateLock = new object();
        private ScpiGuiErrorQueue _guiErrorQ;
        /// <summary>
        /// Set while CheckMessageQueue runs. It blocks re-entry from a tick or an immediate
        /// dispatch, and stops OnMessageReceived from starting the timer in the meantime.
        /// </summary>
        private bool _messageQueueCheckInProcess;
        /// <summary>
        /// Number of consecutive duplicates discarded, for trace output; reset whenever a message
        /// is accepted.
        /// </summary>
        private int _duplicateCount;
        /// <summary>
        /// Index into StatusList of the collection shown next; it advances after each display and
        /// wraps to 0.
        /// </summary>
        private int _currentStatusEntry;
        private int _maxStatusItemCount;
        private readonly object _syncItems = new object();
        private List<StatusInfo> _statusItems;
        /// <summary>
        /// Holds at most one collection, because UpdateStatus clears it and adds only a non-empty
        /// one.
        /// </summary>
        private List<RangeObservableCollection<StatusInfo>> StatusList;

        #endregion

        #region Constructors

        public StatusIndicatorViewModel(IViewModel parent, ServiceContext serviceContext)
            : base(parent, serviceContext)
        {
            // Setup runs only when the instance is exactly this class, so a subclass instance
            // skips it here.
            if (this.GetType() == typeof(StatusIndicatorViewModel))
            {
                this.Initialize();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The display-enable subscription is connected first. The other two managers and the timer
        /// are created before OnDisplayEnableToggled is called, because that method connects them
        /// and starts the timer. The closing OnStatusReceived call fills the status list at
        /// start-up.
        /// </summary>
        protected void Initialize()
        {
            base.Initialize(); //Drill down.
            _messageQueue = new Queue<StatusMessageInfo>();
            _guiErrorQ = new ScpiGuiErrorQueue();
            StatusList = new List<RangeObservableCollection<StatusInfo>>();
            _messageService = InstrumentServiceProvider.GetService<IMessageService>();
            _scpiEvents = InstrumentServiceProvider.GetService<ISAScpiEvents>();

            IDataDictionary dataDictionary = InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary;
            _displayEnable = dataDictionary.SafeGet<IBooleanParameter>("DisplayEnable");

            // initialize event managers
            _displayEnableEventMgr = new SingleEventConnectionManager(
                () => { _displayEnable.AfterValueChanged += this.OnDisplayEnableToggled; },
                () => { _displayEnable.AfterValueChanged -= this.OnDisplayEnableToggled; });
            _displayEnableEventMgr.Connect();

            _messageServiceEventsMgr = new SingleEventConnectionManager(
                () =>
                {
                    _messageService.StatusLineChanged += this.OnStatusReceived;
                    _messageService.MessageLineChanged += this.OnMessageReceived;
                },
                () =>
                {
                    _messageService.StatusLineChanged -= this.OnStatusReceived;
                    _messageService.MessageLineChanged -= this.OnMessageReceived;
                });

            _clsEventMgr = new SingleEventConnectionManager(
                () => { _scpiEvents.ClsEvent += this.ClearAllMessages; },
                () => { _scpiEvents.ClsEvent -= this.ClearAllMessages; });

            // Created disabled with a one-second interval; each tick tries to show one queued
            // message.
            _multiMsgTimer = new DispatcherTimer();
            _multiMsgTimer.Interval = TimeSpan.FromSeconds(1);
            _multiMsgTimer.IsEnabled = false;
            _multiMsgTimer.Tick += (s, a) => { this.CheckMessageQueue(); };

            OnDisplayEnableToggled(this, EventArgs.Empty);
            OnStatusReceived(this, EventArgs.Empty);
        }

        /// <summary>
        /// Applies DisplayEnable. On: connect the status/message and *CLS handlers and start the
        /// timer. Off: disconnect them, stop the timer, and drop queued messages and any open box.
        /// It runs once from Initialize with EventArgs.Empty and then on each AfterValueChanged.
        /// </summary>
        private void OnDisplayEnableToggled(object sender, EventArgs e)
        {
            if (_displayEnable.Value)
            {
                _messageServiceEventsMgr.Connect();
                _clsEventMgr.Connect();
                _multiMsgTimer.Start();
            }
            else
            {
                _messageServiceEventsMgr.Disconnect();
                _clsEventMgr.Disconnect();
                _multiMsgTimer.Stop();
                ClearAllMessages(sender, e);
            }

        }

        /// <summary>
        /// Under the lock it records counts for tracing, empties the queue, and resets the last
        /// message and the dequeue time. After the reset the next message is not treated as a
        /// duplicate and can show immediately. The box is closed after the lock is released.
        /// Otherwise a caller off the GUI thread would hold the lock while waiting for the GUI
        /// thread's CloseShowingMessage, which needs that same lock.
        /// </summary>
        private void ClearAllMessages(object sender, EventArgs e)
        {
            int queueCount = 0; //clear messageBox state for concurrent/race accesses
            bool msgBoxOpen = false; //clear messageBox state for concurrent/race accesses
            lock (_messageStateLock)
            {
                queueCount = _messageQueue.Count;
                msgBoxOpen = _messageBox != null;
                _messageQueue.Clear();
                _lastMessage = null;
                _timeLastMessageDequeue = DateTime.MinValue;
            }
            if (DebugSwitch.TraceInfo)
            {
                StatusDebugUtil.ReportValues("message queue count", queueCount.ToString(), "message box open", msgBoxOpen ? "Y" : "N", "clearing queue and closing open message box", "*CLS or Display disabled received", "ClearAllMessages()", this.GetType().Name);
            }
            // close open message box
            this.CloseShowingMessage();
        }

        /// <summary>
        /// On the GUI thread, it takes the open box and clears the field through OnMessageBoxClosed
        /// while holding the lock, then aborts the box. Off the GUI thread, it returns at once if
        /// no box is open; otherwise it posts itself to the Dispatcher and waits. Exceptions are
        /// only traced.
        /// </summary>
        private void CloseShowingMessage()
        {
            XStatusMessageBox msgBox = null;
            if (this.Dispatcher.CheckAccess())
            {
                try
                {
                    lock (_messageStateLock)
                    {
                        if (_messageBox == null)
                        {
                            return;
                        }
                        msgBox = _messageBox;
                        OnMessageBoxClosed(); //force null messageBox to allow concurrent/race re-entry
                    }
                    // CloseAction was already cleared by OnMessageBoxClosed, so aborting the box
                    // cannot reach back into this class through that delegate.
                    msgBox.SetAborted();
                    if (DebugSwitch.TraceInfo)
                    {
                        StatusDebugUtil.ReportStatus(msgBox.ToString(), "CloseShowingMessage()", this.GetType().Name);
                    }
                }
                catch (Exception e)
                {
                    StatusDebugUtil.ReportException(e, msgBox == null ? "<null>" : msgBox.ToString(), "CloseShowingMessage()", this.GetType().Name);
                }
            }
            else
            {
                try
                {
                    lock (_messageStateLock)
                    {
                        if (_messageBox == null) //no need to bring Dispatcher over to close a null message box
                        {
                            return;
                        }
                        msgBox = _messageBox;
                    }
                    // Runs this method again on the GUI thread, where the first branch does the
                    // close. The lock is released before waiting so that branch can acquire it.
                    var dispatchResult = this.Dispatcher.BeginInvoke(new Action(this.CloseShowingMessage));
                    dispatchResult.Wait(); //wait for close to complete
                }
                catch (Exception e)
                {
                    StatusDebugUtil.ReportException(e, msgBox == null ? "<null>" : msgBox.ToString(), "CloseShowingMessage()", this.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Serves both as the box's CloseAction and as the step CloseShowingMessage calls.
        /// Whichever comes second finds _messageBox null and returns, so the box is detached only
        /// once.
        /// </summary>
        private void OnMessageBoxClosed()
        {//always executes on the Main (GUI) thread
            XStatusMessageBox msgBox = null;
            int queueCount = 0;
            lock (_messageStateLock)
            {
                if (_messageBox == null) //another thread might have already cleared _messageBox
                {
                    return;
                }
                msgBox = _messageBox;
                queueCount = _messageQueue.Count;
                _messageBox.CloseAction = null;//remove event handler
                _messageBox = null; //force null so CheckMessageQueue can display the next message
            }
            if (DebugSwitch.TraceInfo)
            {
                StatusDebugUtil.ReportValues("Aborted", msgBox.Aborted ? "Y" : "N", "AutoCloseTime", msgBox.AutoCloseTime.ToString("HH:mm:ss.ff"), "closed", msgBox.Info.ToString(), "OnMessageBoxClosed()", this.GetType().Name);
            }
        }

        /// <summary>
        /// Accepts only MessageLineEventArgs with non-empty text. A duplicate of the last message
        /// is counted and dropped; anything else is queued and either shown right away or left for
        /// the timer.
        /// </summary>
        private void OnMessageReceived(object sender, EventArgs e)
        {
            try
            {
                if (!(e is MessageLineEventArgs))
                {
                    return;
                }
                var msgInfo = e as MessageLineEventArgs;
                if (string.IsNullOrEmpty(msgInfo.m_messageStr))
                {
                    return; // ignore empty messages.
                }
                StatusMessageInfo newMsg = new StatusMessageInfo(msgInfo.m_type, msgInfo.m_messageStr);

                if (IsDuplicateMessage(newMsg))
                {
                    // The counter is incremented outside _messageStateLock, so the increment is
                    // atomic.
                    Interlocked.Increment(ref _duplicateCount);
                    if (DebugSwitch.TraceInfo)
                    {
                        StatusDebugUtil.ReportValues("message queue count", _messageQueue.Count.ToString(), "duplicate count", _duplicateCount.ToString(), "discarding duplicate message", newMsg.ToString(), "OnMessageReceived()", this.GetType().Name);
                    }
                    return;
                }
                // Worked example: a message arriving 5 s after the last dequeue, with an empty
                // queue and no check running, gives count 1 and last+1 s < now, so it shows at
                // once. A second message 0.3 s later fails the time test and waits for the timer's
                // next tick.
                bool dequeueImmediately = false;
                int queueCount = 0;
                lock (_messageStateLock)
                {
                    _duplicateCount = 0;
                    _messageQueue.Enqueue(newMsg);
                    queueCount = _messageQueue.Count;
                    _lastMessage = newMsg;
                    //don't wait for the timer if 1) a message about to be dequeued was recently dequeued; and 2) the messageQueueCheck is not already in process
                    dequeueImmediately = queueCount == 1 && _timeLastMessageDequeue.Add(_multiMsgTimer.Interval) < DateTime.Now && !_messageQueueCheckInProcess;
                    // Makes sure the timer will pick the message up, unless a running
                    // CheckMessageQueue will re-enable the timer itself when it finishes.
                    if (!dequeueImmediately && !_multiMsgTimer.IsEnabled && !_messageQueueCheckInProcess)
                    {
                        _multiMsgTimer.Start();
                    }
                }
                if (DebugSwitch.TraceInfo)
                {
                    StatusDebugUtil.ReportValues("message queue count", queueCount.ToString(), "dequeue immediately", dequeueImmediately ? "Y" : "N", "enqueued", newMsg.ToString(), "OnMessageReceived()", this.GetType().Name);
                }
                if (dequeueImmediately)
                {
                    if (this.Dispatcher.CheckAccess()) //don't use the Dispatcher if possible
                    {
                        this.CheckMessageQueue();
                    }
                    else
                    {
                        // Off the GUI thread the check is posted without waiting, so the event
                        // source isn't held up.
                        this.Dispatcher.BeginInvoke(new Action(this.CheckMessageQueue));
                    }
                }
            }
            catch (Exception ex)
            {
                StatusDebugUtil.ReportException(ex, null, "CloseShowingMessage()", this.GetType().Name);
            }
        }

        /// <summary>
        /// Compares with _lastMessage when it is set, otherwise with the info of the box on screen.
        /// Equal means the same Style and the same Message text; with neither present, nothing
        /// counts as a duplicate.
        /// </summary>
        private bool IsDuplicateMessage(StatusMessageInfo newMsg)
        {
            lock (_messageStateLock)
            {
                if (_lastMessage != null)
                {
                    return _lastMessage.CompareTo(newMsg) == 0;
                }
                if (_messageBox != null)
                {
                    return _messageBox.Info.CompareTo(newMsg) == 0;
                }
            }
            return false;
        }

        static TraceSwitch DebugSwitch { get { return StatusDebugUtil.DebugSwitch; } }

        /// <summary>
        /// Shows one message on the GUI thread. It closes any box still open, then records a new
        /// XStatusMessageBox whose CloseAction is OnMessageBoxClosed, and passes it to
        /// DialogService.Show outside the lock. From other threads it calls itself through the
        /// Dispatcher and waits. Errors are only traced.
        /// </summary>
        private void DoShowMessage(StatusMessageInfo item)
        {
            if (this.Dispatcher.CheckAccess()) //don't use the Dispatcher if possible
            {
                try
                {
                    XStatusMessageBox msgBox = null;
                    bool priorMsgCloseReq = false;
                    int queueCount = 0;
                    lock (_messageStateLock)
                    {
                        queueCount = _messageQueue.Count;
                        if (queueCount == 0)
                        {
                            _lastMessage = null;//avoids having old message value interfere with duplication detection
                        }
                        if (_messageBox != null)
                        {
                            priorMsgCloseReq = true;
                            CloseShowingMessage();//no-wait close of the prior message; prefer to show the new message asap
                        }
                        // The new box is stored before it is shown, so IsDuplicateMessage and
                        // CloseShowingMessage already see it.
                        _messageBox = new XStatusMessageBox(item);
                        _messageBox.CloseAction = this.OnMessageBoxClosed;
                        msgBox = _messageBox;//pick up current version of _messageBox
                    }
                    if (DebugSwitch.TraceInfo)
                    {
                        StatusDebugUtil.ReportValues("message queue count", queueCount.ToString(), "prior msg close req'd", priorMsgCloseReq ? "Y" : "N", "show", item.ToString(), "DoShowMessage()", this.GetType().Name);
                    }
                    this.DialogService.Show(msgBox, null, null, true, Placement.Center, null); // show the new status message
                }
                catch (Exception e)
                {
                    StatusDebugUtil.ReportException(e, item.ToString(), "DoShowMessage()", this.GetType().Name);
                }
            }
            else
            {
                try
                {
                    var dispatchResult = this.Dispatcher.BeginInvoke(new Action<StatusMessageInfo>(this.DoShowMessage), new object[] { item });
                    dispatchResult.Wait(); //wait for show to complete
                }
                catch (Exception e)
                {
                    StatusDebugUtil.ReportException(e, item.ToString(), "DoShowMessage()", this.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Skips the rebuild when the new status list has the same count as the stored one and
        /// every history message already appears among the stored items. Example: 3 stored, 3 new,
        /// history A and B both stored gives no update; a history entry C not stored forces one. An
        /// empty history or a null list always updates.
        /// </summary>
        private void OnStatusReceived(object sender, EventArgs e)
        {
            // Status  (3D queue)
            SystemErrorsHelper errors = new SystemErrorsHelper();
            errors.UpdateErrorStatusItems();
            List<ShowErrorsItem> showErrorsStatus = errors.ErrorStatusItems;
            errors.UpdateErrorHistoryItems();
            List<ShowErrorsItem> showErrorsHistory = errors.ErrorHistoryItems;

            List<StatusInfo> retList = ErrorsToStatusInfo.ShowErrorItemToStatusInfo(showErrorsStatus, true, true);
            bool UpdateSI = true;
            if (retList != null)
            {
                if (_statusItems != null)
                if (retList.Count == _statusItems.Count) {
                    foreach (ShowErrorsItem entry in showErrorsHistory)
                    {
                        IEnumerable<StatusInfo> hits = from item in _statusItems
                                                       where item.Message == entry.Item.Message
                                                       select item;
                        if (hits.Count() > 0)
                        {
                            UpdateSI = false;
                        }
                        else
                        {
                            UpdateSI = true;
                            break;
                        }
                    }
                }
            }
            if (!UpdateSI)
                return;

            // The list is swapped under _syncItems because this handler may run off the GUI thread
            // while UpdateStatus reads it.
            lock (this._syncItems)
            {
                this._statusItems = retList;
            }

            if (this.Dispatcher.CheckAccess())
            {
                this.UpdateStatus();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(this.UpdateStatus));
            }
        }

        /// <summary>
        /// Takes the stored list under the lock and copies it into a new collection. When the list
        /// is not null, MessageStatus becomes MessagePresent and the largest count seen is tracked.
        /// A null or empty list yields an empty StatusCollection.
        /// </summary>
        private void UpdateStatus()
        {
            RangeObservableCollection<StatusInfo> newStatusCollection = new RangeObservableCollection<StatusInfo>();
            List<StatusInfo> statusItems = null;
            lock (this._syncItems)
            {
                statusItems = this._statusItems;
            }
            if (statusItems != null)
            {
                if (statusItems.Count > _maxStatusItemCount)
                {
                    _maxStatusItemCount = statusItems.Count;
                    MessageStatus.Value = StatusControl.MessagePresentStatus.MessagePresent;
                }
                newStatusCollection.AddRange(statusItems);
                MessageStatus.Value = StatusControl.MessagePresentStatus.MessagePresent;
            }

            // Update properties
            StatusList.Clear();
            if (newStatusCollection.Count != 0) {
                StatusList.Add(newStatusCollection);
            }

            if (StatusList.Count != 0)
            {
                // With StatusList holding at most one entry, the index stays 0: the test 0 < 1 - 1
                // is false, so it resets to 0.
                StatusCollection.Value = StatusList[_currentStatusEntry];
                _currentStatusEntry = _currentStatusEntry < StatusList.Count() - 1 ? _currentStatusEntry + 1 : 0;
            }
            else
            {
                StatusCollection.Value = new RangeObservableCollection<StatusInfo>();
            }
        }

        /// <summary>
        /// Shows at most one queued message per call. The first lock refuses re-entry and disables
        /// the timer, the second dequeues the head and records the time, and the box is shown
        /// outside the lock. The last lock turns the timer back on only if messages remain, then
        /// clears the flag. Every style but Error marks the indicator MessagePresent.
        /// </summary>
        private void CheckMessageQueue()
        {
            try
            {
                lock (_messageStateLock)
                {
                    if (_messageQueueCheckInProcess)
                    {
                        return; //don't allow reEntrancy
                    }
                    _messageQueueCheckInProcess = true;
                    _multiMsgTimer.IsEnabled = false;
                }
                StatusMessageInfo item = null;
                int queueCount = 0;
                // Used only in trace output; zero until a message has been dequeued since start-up
                // or the last clear.
                TimeSpan timeFromLastMessage = _timeLastMessageDequeue == DateTime.MinValue ? TimeSpan.Zero : DateTime.Now - _timeLastMessageDequeue;
                // The queue is checked under the same lock as the dequeue, so a clear on another
                // thread cannot empty it in between.
                lock (_messageStateLock)
                {
                    if (_messageQueue.Count > 0)
                    {
                        item = _messageQueue.Dequeue(); // Retrieve messages until the queue is empty
                        _timeLastMessageDequeue = DateTime.Now; // Update time of last message.
                        queueCount = _messageQueue.Count;
                    }
                }
                if (item != null)
                {
                    if (DebugSwitch.TraceInfo)
                    {
                        StatusDebugUtil.ReportValues("message queue count", queueCount.ToString(), "sec since last dequeue", timeFromLastMessage.TotalSeconds.ToString("#0.00"), "dequeued", item.ToString(), "CheckMessageQueue()", this.GetType().Name);
                    }
                    if (item.Style != MessageBoxStyle.Error)
                    {
                        MessageStatus.Value = StatusControl.MessagePresentStatus.MessagePresent;
                    }
                    this.DoShowMessage(item);
                }
                lock (_messageStateLock)
                {
                    // Example: with three messages queued, this call shows one and leaves two, so
                    // the timer stays on and the next two ticks show the rest about a second
                    // apart.
                    _multiMsgTimer.IsEnabled = _messageQueue.Count > 0;
                    _messageQueueCheckInProcess = false;
                }
            }
            catch (Exception e)
            {
                StatusDebugUtil.ReportException(e, null, "CheckMessageQueue()", this.GetType().Name);
            }
        }
        /// <summary>
        /// Drops all subscriptions first so no new messages arrive, then detaches the error queue
        /// and closes any open box. The close may wait on the Dispatcher when called off the GUI
        /// thread.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _displayEnableEventMgr.Dispose();   
                _messageServiceEventsMgr.Dispose();
                _clsEventMgr.Dispose();

                _guiErrorQ.Detach();
                // close open message box
                this.CloseShowingMessage();
            }
            base.Dispose(isDisposing);
        }
        #endregion
    }

    /// <summary>
    /// Style-and-text pair for one message line with a per-instance id used in trace output.
    /// Ordering compares Style first and then Message, so two instances compare equal exactly when
    /// both match; a null argument sorts before this instance.
    /// </summary>
    internal class StatusMessageInfo : IComparable<StatusMessageInfo>, IComparable<XStatusMessageBox>
    {
        private static int _nextDebugIdNumber;

        public StatusMessageInfo(MessageBoxStyle style, string message)
        {
            // The shared counter is incremented atomically. When it reaches Int32.MaxValue it is
            // reset to 0, so the next id is 1.
            this.DebugIdNumber = Interlocked.Increment(ref _nextDebugIdNumber);
            Interlocked.CompareExchange(ref _nextDebugIdNumber, 0, Int32.MaxValue); //reset to zero if this overflows Int32
            this.Style = style;
            this.Message = message;
        }


        public StatusMessageInfo(StatusEntryType statusType, string message)
            : this(ToMessageBoxStyle(statusType), message)
        {}

        internal int DebugIdNumber { get; private set; }

        internal string DebugName { get { return $"#{DebugIdNumber} {this.Style}"; } }

        public MessageBoxStyle Style { get; private set; }

        public string Message { get; private set; }

        public int CompareTo(StatusMessageInfo other)
        {
            if (other == null)
            {
                return 1;
            }
            int compareResult = 0;
            compareResult = this.Style.CompareTo(other.Style);
            if (compareResult != 0)
            {
                return compareResult;
            }
            compareResult = this.Message.CompareTo(other.Message);
            return compareResult;
        }

        /// <summary>
        /// Compares against the message the box displays; a null box sorts before this instance.
        /// </summary>
        public int CompareTo(XStatusMessageBox other)
        {
            if (other == null)
            {
                return 1;
            }
            return this.CompareTo(other.Info);
        }


        public string ToShortString()
        {
            return $"{this.Style} - {this.Message}";
        }

        public override string ToString()
        {
            return $"#{this.DebugIdNumber} {this.Style} - {this.Message}";
        }

        /// <summary>
        /// Error is the starting value, so any StatusEntryType other than Error, Warning or Info
        /// maps to Error.
        /// </summary>
        private static MessageBoxStyle ToMessageBoxStyle(StatusEntryType statusType)
        {
            MessageBoxStyle localErrorType = MessageBoxStyle.Error;
            switch (statusType)
            { 
                case StatusEntryType.Error :
                    localErrorType = MessageBoxStyle.Error;
                    break;
                case StatusEntryType.Warning:
                    localErrorType = MessageBoxStyle.Warning;
                    break;
                case StatusEntryType.Info:
                    localErrorType = MessageBoxStyle.Info;
                    break;
            }
            return localErrorType;
        }
    }
    /// <summary>
    /// Trace helpers for the status classes. The "WpfUiStatus" switch sets the level that callers
    /// test through TraceInfo and TraceError.
    /// </summary>
    internal static class StatusDebugUtil
    {
        static TraceSwitch _debugSwitch = new DiagTraceSwitch("WpfUiStatus", "Control debug output verbosity for the WPF status classes", "2");
        internal static TraceSwitch DebugSwitch { get { return _debugSwitch; } }


        /// <summary>
        /// Writes one entry. When the IDiagRuntimeData service exists, it adds a Custom code marker
        /// labelled "class: method"; otherwise it writes to System.Diagnostics.Trace with a
        /// timestamped category. A missing class name falls back to the switch's DisplayName.
        /// </summary>
        internal static void ReportStatus(string message, string fromMethod = null, string fromClass = null)
        {
            if (string.IsNullOrEmpty(fromClass))
            {
                fromClass = _debugSwitch.DisplayName;
            }

            var dataService = InstrumentServiceProvider.GetService<IDiagRuntimeData>();
            if (dataService != null)
            {
                string fromon = string.IsNullOrEmpty(fromMethod) ? fromClass : $"{fromClass}: {fromMethod}";
                dataService.AddCodeMarker(DiagRuntimeCategory.Custom, fromon, message);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine(string.Format("{0} {1}", fromMethod, message),
                                                   string.Format("[{0}] {1}", DateTime.Now.ToString("hh:mm:ss.fff"), fromClass));                
            }


        }

        /// <summary>
        /// Formats three name/value pairs as "a: 1; b: 2; c: 3" and reports them.
        /// </summary>
        internal static void ReportValues(string val1Name, string val1, string val2Name, string val2, string val3Name, string val3, string fromMethod = null, string fromClass = null)
        {
            ReportStatus(string.Format("{0}: {1}; {2}: {3}; {4}: {5}", val1Name, val1, val2Name, val2, val3Name, val3), fromMethod, fromClass);
        }

        /// <summary>
        /// Writes nothing unless the switch enables errors. The text is "Type: message", prefixed
        /// by the caller's context when one is given.
        /// </summary>
        internal static void ReportException(Exception ex, string message = null, string fromMethod = null, string fromClass = null)
        {
            if (!(DebugSwitch.TraceError))
            {
                return;
            }
            string text = string.IsNullOrEmpty(message) ? string.Format("{0}: {1}", ex.GetType().Name, ex.Message) : string.Format("{0}; {1}: {2}", message, ex.GetType().Name, ex.Message);
            ReportStatus(text, fromMethod, fromClass);
        }    
    }
}
