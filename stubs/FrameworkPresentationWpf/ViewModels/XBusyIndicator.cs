// Stand-in for the UI framework's busy indicator (Keysight.XFramework.Presentation.XBusyIndicator): shown through
// a dialog service over a view while an action runs, then closed.
namespace Keysight.XFramework.Presentation
{
    using System;

    public class XBusyIndicator : ViewModelBase
    {
        private IDialogService m_service;

        public XBusyIndicator()
            : base(null)
        {
        }

        public bool IsOpen { get; private set; }

        /// <summary>The view that the indicator covers while it is open.</summary>
        public object Target { get; private set; }

        /// <summary>Shows the indicator over <paramref name="view"/>, runs <paramref name="action"/> and closes again.</summary>
        public void Show(object view, IDialogService dialogService, Action action)
        {
            m_service = dialogService;
            Target = view;
            IsOpen = true;
            dialogService.Show(this, view);
            try
            {
                action();
            }
            finally
            {
                Close();
            }
        }

        public void Close()
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;
            Target = null;
            IDialogService service = m_service;
            m_service = null;
            service.ClosePopup(this);
        }

        internal override void OnCloseRequested(DialogService service)
        {
            IsOpen = false;
            Target = null;
            m_service = null;
            base.OnCloseRequested(service);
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
