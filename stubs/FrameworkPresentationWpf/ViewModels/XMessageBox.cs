// Stand-in for the UI framework's message box (Keysight.XFramework.Presentation.XMessageBox) and its enums:
// a plain view model that a dialog service opens; closing it sets Result and runs CloseAction.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Windows.Threading;

    /// <summary>The buttons a box shows, and (as Result) the one that closed it.</summary>
    public enum DialogButtons
    {
        None,
        Nothing = None,
        OK,
        Ok = OK,
        Cancel,
        OKCancel,
        OkCancel = OKCancel,
        Yes,
        No,
        YesNo,
        Save,
        SaveCancel,
    }

    public enum MessageBoxIcon
    {
        None,
        Information,
        MsgBoxQuestion,
        Alert,
        Exclamation,
        Warning,
        Error,
        Critical,
    }

    public enum Placement
    {
        Center,
        CenterOnParent,
        CenterOnScreen,
        AppCenter,
        NoModalCenter,
        BottomCenter,
        TopRight,
        SideTopOut,
        Relative,
    }

    /// <summary>Look of a message box; the status styles are ordered by severity.</summary>
    public enum MessageBoxStyle
    {
        Normal,
        Standard,
        StatusLine,
        StatusBanner,
        WarningBanner,
        ErrorBanner,
        Info,
        Warning,
        Error,
        Fatal,
    }

    public class XMessageBox : ViewModelBase
    {
        private DispatcherTimer m_autoCloseTimer;

        public XMessageBox()
            : base(null)
        {
            Style = MessageBoxStyle.Normal;
            Buttons = DialogButtons.OK;
            Icon = MessageBoxIcon.None;
            Placement = Placement.Center;
            TakeFocus = true;
            TitleVisible = true;
        }

        public MessageBoxStyle Style { get; set; }

        public DialogButtons Buttons { get; set; }

        public MessageBoxIcon Icon { get; set; }

        public Placement Placement { get; set; }

        public bool TakeFocus { get; set; }

        public bool IsModal { get; set; }

        public string Message { get; set; }

        public string DescriptionMessage { get; set; }

        public string Title { get; set; }

        public bool TitleVisible { get; set; }

        /// <summary>Seconds after showing that the box closes by itself; 0 keeps it open.</summary>
        public double SecondsUntilAutoClose { get; set; }

        /// <summary>Runs once each time the box closes, after Result is set.</summary>
        public Action CloseAction { get; set; }

        /// <summary>The button that closed the box; None when it closed without an answer.</summary>
        public DialogButtons Result { get; private set; }

        public bool IsOpen { get; private set; }

        /// <summary>The service that shows the box, while it is open.</summary>
        internal DialogService Owner { get; private set; }

        public void Close()
        {
            Close(DialogButtons.None);
        }

        /// <summary>Closes the box with <paramref name="result"/> as the user's answer.</summary>
        public void Close(DialogButtons result)
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;
            Result = result;
            StopAutoClose();
            if (Owner != null)
            {
                Owner.Forget(this);
                Owner = null;
            }
            Deactivate();
            NotifyOfPropertyChange("IsOpen");
            Action closeAction = CloseAction;
            if (closeAction != null)
            {
                closeAction();
            }
        }

        internal override void OnShown(DialogService owner, object view)
        {
            Owner = owner;
            Result = DialogButtons.None;
            IsOpen = true;
            NotifyOfPropertyChange("IsOpen");
            if (SecondsUntilAutoClose > 0)
            {
                m_autoCloseTimer = new DispatcherTimer(TimeSpan.FromSeconds(SecondsUntilAutoClose), DispatcherPriority.Normal, (s, e) => Close(), Dispatcher);
                m_autoCloseTimer.Start();
            }
            Attach(view);
        }

        internal override void OnCloseRequested(DialogService service)
        {
            Close();
        }

        private void StopAutoClose()
        {
            if (m_autoCloseTimer != null)
            {
                m_autoCloseTimer.Stop();
                m_autoCloseTimer = null;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                Close();
            }
            base.Dispose(isDisposing);
        }
    }
}
