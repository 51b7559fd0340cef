// Stand-in for the UI framework's dialog service (Keysight.XFramework.Presentation.IDialogService): it keeps
// what it shows, opens message boxes and dialogs, and forgets them when they close. Nothing is drawn.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Keysight.XFramework.Common;

    public interface IDialogService
    {
        /// <summary>Shows <paramref name="content"/> (a view model or message box) without waiting.</summary>
        void Show(object content, object source = null, object animationOrigin = null, bool animate = false, Placement placement = Placement.Center, object placementTarget = null, bool takeFocus = true);

        /// <summary>Shows <paramref name="content"/> as a modal dialog.</summary>
        void ShowDialog(object content, object source = null, object animationOrigin = null, bool animate = false, Placement placement = Placement.Center, object placementTarget = null, bool takeFocus = true);

        /// <summary>Closes what is shown in <paramref name="view"/> (the popup given to its content, or the content itself).</summary>
        void ClosePopup(object view);

        void CloseAllPopups();
    }

    /// <summary>The popup that a dialog service gives to what it shows, as that content's view.</summary>
    public class PopupView
    {
        internal PopupView(object content, object source, Placement placement, bool isModal)
        {
            Content = content;
            Source = source;
            Placement = placement;
            IsModal = isModal;
        }

        public object Content { get; private set; }

        public object Source { get; private set; }

        public Placement Placement { get; private set; }

        public bool IsModal { get; private set; }
    }

    public class DialogService : IDialogService
    {
        private readonly List<PopupView> m_popups = new List<PopupView>();

        public DialogService(ServiceContext serviceContext)
        {
            ServiceContext = serviceContext;
        }

        public ServiceContext ServiceContext { get; private set; }

        /// <summary>The contents open now, oldest first.</summary>
        public IList<object> Shown
        {
            get { return m_popups.Select(p => p.Content).ToList().AsReadOnly(); }
        }

        /// <summary>The dialog service of <paramref name="serviceContext"/>; a new one is registered in its root when there is none.</summary>
        internal static IDialogService GetOrCreate(ServiceContext serviceContext)
        {
            IDialogService service = serviceContext == null ? null : serviceContext.Get<IDialogService>();
            if (service == null)
            {
                service = new DialogService(serviceContext);
                if (serviceContext != null)
                {
                    serviceContext.RootContext.Add<IDialogService>(service);
                }
            }
            return service;
        }

        public bool IsShowing(object content)
        {
            return m_popups.Any(p => ReferenceEquals(p.Content, content));
        }

        public void Show(object content, object source = null, object animationOrigin = null, bool animate = false, Placement placement = Placement.Center, object placementTarget = null, bool takeFocus = true)
        {
            Open(content, source, placement, false);
        }

        /// <summary>Opens <paramref name="content"/> as modal; it does not wait: the answer comes when the content is closed.</summary>
        public void ShowDialog(object content, object source = null, object animationOrigin = null, bool animate = false, Placement placement = Placement.Center, object placementTarget = null, bool takeFocus = true)
        {
            Open(content, source, placement, true);
        }

        public void ClosePopup(object view)
        {
            PopupView popup = m_popups.FirstOrDefault(p => ReferenceEquals(p, view) || ReferenceEquals(p.Content, view));
            if (popup != null)
            {
                CloseContent(popup.Content);
            }
        }

        public void CloseAllPopups()
        {
            foreach (PopupView popup in m_popups.ToArray())
            {
                CloseContent(popup.Content);
            }
        }

        private void Open(object content, object source, Placement placement, bool isModal)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }
            if (IsShowing(content))
            {
                return;
            }
            XMessageBox box = content as XMessageBox;
            PopupView popup = new PopupView(content, source, box != null ? box.Placement : placement, isModal || (box != null && box.IsModal));
            m_popups.Add(popup);
            ViewModelBase viewModel = content as ViewModelBase;
            if (viewModel != null)
            {
                viewModel.OnShown(this, popup);
            }
        }

        private void CloseContent(object content)
        {
            ViewModelBase viewModel = content as ViewModelBase;
            if (viewModel != null)
            {
                viewModel.OnCloseRequested(this);
            }
            Forget(content);
        }

        /// <summary>Drops <paramref name="content"/> from the open popups once it has closed.</summary>
        internal void Forget(object content)
        {
            m_popups.RemoveAll(p => ReferenceEquals(p.Content, content));
        }
    }
}
