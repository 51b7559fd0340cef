// Stand-in for the UI framework's instrument host view model (Keysight.XFramework.Presentation.Hosts):
// the host of an instrument's screen, with its panels, status toolbar and key entry points. Its key
// handlers take WPF key events, which are only compiled: the class itself loads under Mono.
namespace Keysight.XFramework.Presentation.Hosts
{
    using System;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Keysight.XFramework.Common;

    public class InstrumentHostViewModel : HostViewModel
    {
        private IFrontPanel m_frontPanel;

        public InstrumentHostViewModel(Locator viewLocator, ServiceContext serviceContext)
            : base(viewLocator, serviceContext)
        {
            StatusToolBarViewModel = new LocalValue<StatusToolBarViewModel>("StatusToolBarViewModel");
            AddValue(StatusToolBarViewModel);
            AddValue(new LocalBoolValue("IsFullScreen"));
            PreferHorizontalSplit = new HostSettingValue<bool>("PreferHorizontalSplit", false, GetService<ISystemSettingsService>());
            AddValue(PreferHorizontalSplit.ViewValue);
            if (GetType() == typeof(InstrumentHostViewModel))
            {
                Initialize();
            }
        }

        public LocalValue<StatusToolBarViewModel> StatusToolBarViewModel { get; private set; }

        /// <summary>Whether two screens are placed side by side rather than one above the other.</summary>
        public HostSettingValue<bool> PreferHorizontalSplit { get; private set; }

        public SystemDialogViewModel SystemSettings { get; set; }

        public StatusBaseViewModel StatusSettings { get; set; }

        public StatusIndicatorBaseViewModel StatusIndicatorSettings { get; set; }

        /// <summary>Keys of the context's front panel come to <see cref="FrontPanelKeyPress"/> on this view model's thread.</summary>
        protected new void Initialize()
        {
            base.Initialize();
            m_frontPanel = GetService<IFrontPanel>();
            if (m_frontPanel != null)
            {
                m_frontPanel.KeyPress += OnFrontPanelKey;
            }
        }

        // The base host has nothing of its own to save, show or change for these requests: it only
        // closes the dialogs that are open; the instrument's host does the rest.
        public virtual void QuickSave()
        {
        }

        public virtual void ShowSaveSettings(object animationOrigin)
        {
            CloseDialogs();
        }

        public virtual void ShowRecallSettings(object animationOrigin)
        {
            CloseDialogs();
        }

        public virtual void ShowStatusSettings(object animationOrigin, object param = null)
        {
            CloseDialogs();
        }

        public virtual void ShowPreset(object animationOrigin)
        {
            CloseDialogs();
        }

        public virtual void UserRequestChangeActiveMode(ModeViewModel modeViewModel)
        {
            CloseDialogs();
        }

        public virtual void UserRequestEditActiveMode()
        {
            CloseDialogs();
        }

        public virtual void UserRequestAddMode()
        {
            CloseDialogs();
        }

        public virtual void KeyUpPreview(KeyEventArgs e)
        {
        }

        public virtual void KeyUp(KeyEventArgs e)
        {
        }

        public virtual void KeyDown(KeyEventArgs e)
        {
        }

        public virtual void FrontPanelKeyPress(FrontPanelKeyPressEventArgs args)
        {
        }

        /// <summary>Closes the host at exit: its dialogs, its active mode, then the host itself.</summary>
        public void DoClose()
        {
            if (IsDisposed)
            {
                return;
            }
            CloseDialogs();
            ActiveMode = null;
            Dispose();
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && m_frontPanel != null)
            {
                m_frontPanel.KeyPress -= OnFrontPanelKey;
                m_frontPanel = null;
            }
            base.Dispose(isDisposing);
        }

        private void OnFrontPanelKey(FPKey key, bool pressed)
        {
            FrontPanelKeyPressEventArgs args = new FrontPanelKeyPressEventArgs(key, pressed);
            if (Dispatcher.CheckAccess())
            {
                FrontPanelKeyPress(args);
            }
            else
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => FrontPanelKeyPress(args)));
            }
        }
    }
}
