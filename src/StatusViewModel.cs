/*
 * Provides the Status view model and an auto-closing status message box. StatusViewModel creates
 * the History, Conditions and Settings child pages and turns the Undo and Redo values into inert,
 * read-only actions. It follows the DisplayEnable system parameter: while that is true, it listens
 * to the message service and copies each new status or message line into Status or Message on the
 * dispatcher thread, raising Changed. XStatusMessageBox wraps a StatusMessageInfo, picks an icon
 * by style, renews its auto-close time on every activation, and has an abort flag that closes it
 * at once or on its next activation.
 */
using System;
using System.ComponentModel;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Keysight.SA.Data;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Presentation.Hosts;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// View-model interface for the Status feature.
    /// </summary>
    public class StatusViewModel : StatusBaseViewModel
    {
        /// <summary>
        /// Fetched in Initialize before the first OnDisplayEnableToggled call, which needs it to
        /// attach or detach the line handlers.
        /// </summary>
        private IMessageService _messageService;
        /// <summary>
        /// Read on each toggle to decide whether the message-service handlers are attached; Dispose
        /// also unhooks it.
        /// </summary>
        private IBooleanParameter _displayEnable;
        private LocalActionValue _undo;
        private LocalActionValue _redo;

        /// <summary>
        /// Initializes the view-model interface for the Status feature.
        /// </summary>
        /// <param name="model">The view data.</param>
        /// <param name="parent">The parent view model.</param>
        /// <param name="viewLocator">The view locator for the child.</param>
        /// <param name="serviceContext">The service context.</param>
        public StatusViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Initialize runs here only when the object is exactly this type; for a derived type
            // this constructor skips it.
            if (GetType() == typeof(StatusViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            Name.Value = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Status;

            _messageService = InstrumentServiceProvider.GetService<IMessageService>();

            // The three pages are kept in properties so that ShowPage can switch to them by name.
            HistoryPage = AddChild<StatusHistoryPageViewModel>("History", false);
            ConditionPage = AddChild<StatusConditionsPageViewModel>("Conditions", false);
            SettingPage = AddChild<StatusSettingsPageViewModel>("Settings", false);

            IDataDictionary systemDataDict = InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary;
            _displayEnable = systemDataDict.SafeGet<IBooleanParameter>("DisplayEnable");
            _displayEnable.AfterValueChanged += this.OnDisplayEnableToggled;

            // Add dummy undo/redo
            _undo = Values["Undo"] as LocalActionValue;
            // Undo and Redo are taken from Values, so both entries must already exist there once
            // base.Initialize returns; each gets an empty action and is marked read-only.
            _undo.Action = () => {return;};
            _undo.IsReadOnly = true;
            _redo = Values["Redo"] as LocalActionValue;
            _redo.Action = () => { return; };
            _redo.IsReadOnly = true;

			// Applies the DisplayEnable value present at startup, since the AfterValueChanged
			// subscription above covers only later changes.
			OnDisplayEnableToggled(this, EventArgs.Empty);
        }

        private void OnDisplayEnableToggled(object sender, EventArgs e)
        {
            // True attaches both line handlers and false detaches them, so status and message text
            // reach this model only while the display is enabled.
            if (_displayEnable.Value)
            {
                _messageService.StatusLineChanged += this.OnStatusLineChanged;
                _messageService.MessageLineChanged += this.OnMessageLineChanged;
            }
            else
            {
                _messageService.StatusLineChanged -= this.OnStatusLineChanged;
                _messageService.MessageLineChanged -= this.OnMessageLineChanged;
            }
        }

        public IViewModel ConditionPage
        {
            get;
            set;
        }

        public IViewModel HistoryPage
        {
            get;
            set;
        }

        public IViewModel SettingPage
        {
            get;
            set;
        }

        /// <summary>
        /// Only "Conditions" and "History" switch pages; any other name, including "Settings",
        /// leaves the current page as it is.
        /// </summary>
        internal void ShowPage(string pageName)
        {
            if (pageName == "Conditions")
            {
                SwitchPage(ConditionPage);
            }
            if (pageName == "History")
            {
                SwitchPage(HistoryPage);
            }
        }

        public string Message
        {
            get;
            private set;
        }

        private void OnMessageLineChanged(object sender, EventArgs e)
        {
            // The message service may raise this on any thread. The update runs inline when
            // already on the dispatcher thread and is otherwise queued with BeginInvoke, so
            // Message and the Changed event always change on the dispatcher thread.
            Action OnMessageLineChangedAction = () =>
            {
                MessageLineEventArgs args = e as MessageLineEventArgs;
                Message = args.m_messageStr;
                if (this.Changed != null)
                {
                    this.Changed(this, new PropertyChangedEventArgs("Message"));
                }
            };
            if (Dispatcher.CheckAccess())
            {
                OnMessageLineChangedAction();
            }
            else
            {
                Dispatcher.BeginInvoke(OnMessageLineChangedAction);
            }
        }

        public string Status
        {
            get;
            private set;
        }

        /// <summary>
        /// Uses the same dispatcher hand-off as OnMessageLineChanged, for the status line. When the
        /// update is queued, Status changes only after this method has returned.
        /// </summary>
        private void OnStatusLineChanged(object sender, EventArgs e)
        {
            Action OnStatusLineChangedAction = () =>
            {
                StatusLineEventArgs args = e as StatusLineEventArgs;
                Status = args.m_statusStr;
                if (this.Changed != null)
                {
                    this.Changed(this, new PropertyChangedEventArgs("Status"));
                }
            };
            if (Dispatcher.CheckAccess())
            {
                OnStatusLineChangedAction();
            }
            else
            {
                Dispatcher.BeginInvoke(OnStatusLineChangedAction);
            }
        }

        /// <summary>
        /// Raised with the name "Message" or "Status" after the matching property changes, always
        /// on the dispatcher thread.
        /// </summary>
        public event PropertyChangedEventHandler Changed;

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Both line handlers are removed whatever the current DisplayEnable value, and the
                // toggle handler is detached so the parameter no longer calls into this model.
                _messageService.StatusLineChanged -= this.OnStatusLineChanged;
                _messageService.MessageLineChanged -= this.OnMessageLineChanged;
                _displayEnable.AfterValueChanged -= this.OnDisplayEnableToggled;
            }
            base.Dispose(isDisposing);
        }
    }

    /// <summary>
    /// XStatusMessageBox is an XMessageBox with the additional features needed for StatusSubsystem
    /// </summary>
    /// <remarks> 
    /// these features include:
    /// - display XMessageBox for a configured duration then autoclose
    /// - autoclose timestamp is reset every time the XMessageBox is Activated
    /// - XMessageBox can be flagged as Aborted at any timestamp,
    ///   and will be closed immediately when anyone calls its Activate() method
    /// - small debug facility is available via DebugSwitch, for diagnostic output to the Visual Studio output window.
    /// </remarks>
    internal class XStatusMessageBox : XMessageBox, IComparable<XStatusMessageBox>
    {
        /// <summary>
        /// Set on each activation. DateTime.MinValue means the box has never been activated, which
        /// the debug output reports as a displayed duration of zero seconds.
        /// </summary>
        private DateTime _activatedTimestamp;

        public XStatusMessageBox(StatusMessageInfo info)
        {
            _activatedTimestamp = DateTime.MinValue;
            AssertUtil.DebugAssert("XStatusMessageBox constructor's key cannot be null", info != null);
            if (info != null)
            {
                AssertUtil.DebugAssert("XStatusMessageBox constructor's key.Message cannot be null", info.Message != null);
            }
            Aborted = false;
            // Two seconds normally and six when the status debug switch is at verbose level. The
            // first AutoCloseTime counts from construction and is recounted on each activation.
            SecondsUntilAutoClose = DebugSwitch.TraceVerbose ? 6.0 : 2.0;
            AutoCloseTime = DateTime.Now.AddSeconds(SecondsUntilAutoClose);
            Placement = Placement.SideTopOut;
            Buttons = DialogButtons.None;
            TakeFocus = false;

            Info = info;
            Style = info.Style;
            Message = info.Message;
            // Warning, Error and Fatal map to the Exclamation, Error and Critical icons; every
            // other style gets no icon.
            switch (Style)
            {
                case MessageBoxStyle.Warning:
                    Icon = MessageBoxIcon.Exclamation;
                    break;
                case MessageBoxStyle.Error:
                    Icon = MessageBoxIcon.Error;
                    break;
                case MessageBoxStyle.Fatal:
                    Icon = MessageBoxIcon.Critical;
                    break;
                default:
                    Icon = MessageBoxIcon.None;
                    break;
            }
        }

        public bool Aborted { get; private set; }

        public DateTime AutoCloseTime { get; private set; }

        internal StatusMessageInfo Info { get; private set; }

        private static System.Diagnostics.TraceSwitch DebugSwitch
        {
            get { return StatusDebugUtil.DebugSwitch; }
        }

        /// <summary>
        /// Marks the box aborted and closes it now if it is open or active; if it is not showing,
        /// Activated closes it as soon as it is next activated.
        /// </summary>
        public void SetAborted()
        {
            if (DebugSwitch.TraceInfo)
            {
                StatusDebugUtil.ReportStatus(ToString(), "SetAborted()", GetType().Name);
            }
            Aborted = true;
            CloseIfOpen();
        }
        
        protected override void Activated(object view)
        {
            // The auto-close deadline moves forward on every activation: with the 2 s setting,
            // activation at time t gives t + 2 s.
            AutoCloseTime = DateTime.Now.AddSeconds(SecondsUntilAutoClose);
            _activatedTimestamp = DateTime.Now;
            base.Activated(view);
            if (DebugSwitch.TraceVerbose)
            {
                StatusDebugUtil.ReportValues("Aborted", Aborted ? "Y" : "N", "AutoCloseTime", AutoCloseTime.ToString("HH:mm:ss.ff"), "activated", Info.ToString(), "Activated()", GetType().Name);
            }
            // Checked after base activation, so an aborted box is closed right after it is shown
            // rather than staying up until its auto-close time.
            if (Aborted)
            {
                if (DebugSwitch.TraceVerbose)
                {
                    StatusDebugUtil.ReportStatus("already flagged as Aborted; invoking Close() now: " + ToString(), "Activated()", GetType().Name);
                }
                Close();
            }
        }

        protected override void Deactivated(object view)
        {
            if (DebugSwitch.TraceVerbose)
            {
                var displayedDuration = _activatedTimestamp == DateTime.MinValue ? TimeSpan.Zero : (DateTime.Now - _activatedTimestamp);
                StatusDebugUtil.ReportValues(
                    "displayed duration (sec)", displayedDuration.TotalSeconds.ToString("#0.0"),
                    (Aborted ? "Aborted" : "AutoCloseTime"), (Aborted ? "Y" : AutoCloseTime.ToString("HH:mm:ss.ff")),
                    "deactivated", Info.ToString(), "Deactivated()", GetType().Name);
            }
            base.Deactivated(view);
        }

        /// <summary>
        /// Closes only when the box is active or open; any exception from Close is reported through
        /// StatusDebugUtil and not rethrown.
        /// </summary>
        private void CloseIfOpen()
        {
            try
            {
                if (IsActive || IsOpen)
                {
                    if (DebugSwitch.TraceVerbose)
                    {
                        var displayedDuration = _activatedTimestamp == DateTime.MinValue ? TimeSpan.Zero : (DateTime.Now - _activatedTimestamp);
                        StatusDebugUtil.ReportValues(
                            "displayed duration (sec)", displayedDuration.TotalSeconds.ToString("#0.0"),
                            (Aborted ? "Aborted" : "AutoCloseTime"), (Aborted ? "Y" : AutoCloseTime.ToString("HH:mm:ss.ff")),
                            "closing", Info.ToString(), "CloseIfOpen()", GetType().Name);
                    }
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                StatusDebugUtil.ReportException(ex, "closing active message box", "CloseIfOpen()", GetType().Name);
            }
        }

        /// <summary>
        /// Ordering is delegated entirely to the wrapped StatusMessageInfo's CompareTo.
        /// </summary>
        public int CompareTo(XStatusMessageBox other)
        {
            return Info.CompareTo(other.Info);
        }

        /// <summary>
        /// Produces text shaped like "DebugName; Active=Y; AutoCloseTime=14:02:03.50; Aborted;
        /// Message='text'", with the Aborted part left out when the flag is false.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}; Active={1}; AutoCloseTime={2}{3}; Message='{4}'",
                Info.DebugName,
                IsActive ? "Y" : "N",
                AutoCloseTime.ToString("HH:mm:ss.ff"),
                Aborted ? "; Aborted" : "",
                Message);
        }
    }
}
