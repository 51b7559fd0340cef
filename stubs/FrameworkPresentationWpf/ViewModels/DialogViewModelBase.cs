// Stand-in for the UI framework's dialog view-model base (Keysight.XFramework.Presentation.DialogViewModelBase):
// a view model that a dialog service opens and closes, holding pages of which one is current.
namespace Keysight.XFramework.Presentation
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Keysight.XFramework.Common;

    /// <summary>What a dialog asks of its pages.</summary>
    internal interface IDialogPage
    {
        void Opening();

        void LeavePage();

        void Closing(DialogButtons result);

        void OnSelected();
    }

    public class DialogViewModelBase : ViewModelBase
    {
        private readonly List<IViewModel> m_pages = new List<IViewModel>();
        private readonly List<IDialogPage> m_openedPages = new List<IDialogPage>();
        private IViewModel m_pendingPage;
        private DialogService m_service;

        public DialogViewModelBase(ServiceContext serviceContext)
            : this(null, null, serviceContext)
        {
        }

        public DialogViewModelBase(IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(DialogViewModelBase))
            {
                Initialize();
            }
        }

        public bool IsOpen { get; private set; }

        /// <summary>The button that closed the dialog last; None when it closed without an answer.</summary>
        public DialogButtons Result { get; private set; }

        /// <summary>The children added as pages, in order.</summary>
        public ReadOnlyCollection<IViewModel> Pages
        {
            get { return m_pages.AsReadOnly(); }
        }

        public IViewModel CurrentPage { get; private set; }

        /// <summary>Opens the dialog through the dialog service.</summary>
        public override void Activate(ViewModelActivationInfo info = null)
        {
            if (!IsOpen)
            {
                DialogService.Show(this, null, info == null ? null : info.AnimationOrigin);
            }
        }

        /// <summary>The user answered the dialog with <paramref name="result"/>: the dialog closes with it.</summary>
        public virtual void ModalResult(DialogButtons result)
        {
            Close(result);
        }

        public void Close()
        {
            Close(DialogButtons.None);
        }

        private void Close(DialogButtons result)
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;
            Result = result;
            m_pendingPage = null;
            foreach (IDialogPage page in m_openedPages.ToArray())
            {
                page.Closing(result);
                ViewModelBase vm = page as ViewModelBase;
                if (vm != null)
                {
                    vm.Deactivate();
                }
            }
            m_openedPages.Clear();
            if (m_service != null)
            {
                m_service.Forget(this);
                m_service = null;
            }
            Deactivate();
            NotifyOfPropertyChange("IsOpen");
            OnClosed();
        }

        /// <summary>The dialog has closed; Result holds the answer.</summary>
        internal virtual void OnClosed()
        {
        }

        /// <summary>Makes <paramref name="page"/> the current page once the current page agrees to be left.</summary>
        public void SwitchPage(IViewModel page)
        {
            if (page == null || ReferenceEquals(page, CurrentPage))
            {
                return;
            }
            m_pendingPage = page;
            IDialogPage current = CurrentPage as IDialogPage;
            if (current != null && IsOpen)
            {
                // The page's LeavePage completes the switch (DialogPageViewModelEx.LeavePage) or keeps the user on it.
                current.LeavePage();
            }
            else
            {
                CompletePageSwitch();
            }
        }

        internal void CompletePageSwitch()
        {
            IViewModel page = m_pendingPage;
            if (page == null)
            {
                return;
            }
            m_pendingPage = null;
            ViewModelBase old = CurrentPage as ViewModelBase;
            if (old != null)
            {
                old.Deactivate();
            }
            CurrentPage = page;
            NotifyOfPropertyChange("CurrentPage");
            if (IsOpen)
            {
                OpenPage(page);
            }
        }

        private void OpenPage(IViewModel page)
        {
            IDialogPage dialogPage = page as IDialogPage;
            if (dialogPage != null && !m_openedPages.Contains(dialogPage))
            {
                m_openedPages.Add(dialogPage);
                dialogPage.Opening();
            }
            page.Activate(ActivationInfo);
            if (dialogPage != null)
            {
                dialogPage.OnSelected();
            }
        }

        internal override void ActivateChild(ViewModelBase child, ViewModelActivationInfo info)
        {
            SwitchPage(child);
            if (!IsOpen)
            {
                Activate(info);
            }
            else if (ReferenceEquals(child, CurrentPage) && !child.IsActive)
            {
                child.Attach(child.View);
            }
        }

        internal override void OnChildAdded(IViewModel child, bool attach)
        {
            if (attach)
            {
                m_pages.Add(child);
            }
        }

        internal override void OnChildRemoved(IViewModel child)
        {
            m_pages.Remove(child);
            if (ReferenceEquals(CurrentPage, child))
            {
                CurrentPage = null;
            }
        }

        internal override void OnShown(DialogService service, object view)
        {
            m_service = service;
            IsOpen = true;
            Result = DialogButtons.None;
            Attach(view);
            if (CurrentPage == null && m_pages.Count > 0)
            {
                m_pendingPage = m_pages[0];
                CompletePageSwitch();
            }
            else if (CurrentPage != null)
            {
                OpenPage(CurrentPage);
            }
            NotifyOfPropertyChange("IsOpen");
        }

        internal override void OnCloseRequested(DialogService service)
        {
            Close();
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
