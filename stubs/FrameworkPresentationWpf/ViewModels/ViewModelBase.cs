// Stand-in for the UI framework's view-model base (Keysight.XFramework.Presentation.ViewModelBase): a plain
// class that keeps its parent, locator, services, values and children, and follows activation by a view.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows.Threading;

    using Keysight.XFramework.Common;

    public partial class ViewModelBase : IViewModel, IViewModelHierarchalNavigation
    {
        private readonly List<IViewModel> m_children = new List<IViewModel>();
        private IDialogService m_dialogService;

        public ViewModelBase(ServiceContext serviceContext)
            : this(null, null, serviceContext)
        {
        }

        public ViewModelBase(IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
        {
            Parent = parent;
            ViewLocator = viewLocator ?? (parent != null && parent.ViewLocator != null
                ? parent.ViewLocator.CreateChild(GetType().Name)
                : Locator.CreateRoot(GetType().Name));
            ServiceContext = serviceContext;
            Dispatcher = Dispatcher.CurrentDispatcher;
            if (GetType() == typeof(ViewModelBase))
            {
                Initialize();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Locator ViewLocator { get; private set; }

        public IViewModel Parent { get; private set; }

        public ServiceContext ServiceContext { get; private set; }

        /// <summary>The dispatcher of the thread that built the view model.</summary>
        public Dispatcher Dispatcher { get; private set; }

        /// <summary>The view that shows this view model, while one is attached.</summary>
        public object View { get; set; }

        public bool IsInitialized { get; private set; }

        public bool IsActive { get; private set; }

        public bool IsDisposed { get; private set; }

        /// <summary>The info of the last Activate call.</summary>
        public ViewModelActivationInfo ActivationInfo { get; private set; }

        /// <summary>True while a parent has taken over the values that this view model attaches.</summary>
        public bool AttachValuesOverridden { get; private set; }

        public ReadOnlyCollection<IViewModel> ChildViewModels
        {
            get { return m_children.AsReadOnly(); }
        }

        /// <summary>The context's dialog service; without one, a dialog service is made and registered in the root context.</summary>
        public IDialogService DialogService
        {
            get
            {
                if (m_dialogService == null)
                {
                    m_dialogService = Keysight.XFramework.Presentation.DialogService.GetOrCreate(ServiceContext);
                }
                return m_dialogService;
            }
        }

        protected void Initialize()
        {
            IsInitialized = true;
        }

        public T GetService<T>()
        {
            return ServiceContext == null ? default(T) : ServiceContext.Get<T>();
        }

        /// <summary>The nearest parent (not this one) that is a <typeparamref name="T"/>.</summary>
        public T GetAncestor<T>() where T : class
        {
            for (IViewModel vm = Parent; vm != null; vm = vm.Parent)
            {
                T found = vm as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void AddChild(IViewModel child)
        {
            AddChild(child, true, false);
        }

        public void AddChild(IViewModel child, bool attach)
        {
            AddChild(child, attach, false);
        }

        /// <summary>Adds a child view model; <paramref name="attach"/> makes it part of this one's navigation (a page), <paramref name="activate"/> activates it.</summary>
        public virtual void AddChild(IViewModel child, bool attach, bool activate)
        {
            if (!m_children.Contains(child))
            {
                m_children.Add(child);
                OnChildAdded(child, attach);
            }
            if (activate)
            {
                child.Activate(null);
            }
        }

        /// <summary>Removes a child; <paramref name="dispose"/> disposes it, <paramref name="deactivate"/> detaches it from its view first.</summary>
        public virtual void RemoveChild(IViewModel child, bool dispose, bool deactivate)
        {
            if (!m_children.Remove(child))
            {
                return;
            }
            OnChildRemoved(child);
            ViewModelBase vm = child as ViewModelBase;
            if (deactivate && vm != null)
            {
                vm.Deactivate();
            }
            if (dispose)
            {
                child.Dispose();
            }
        }

        /// <summary>Puts <paramref name="newChild"/> in the place of <paramref name="oldChild"/>.</summary>
        public virtual void ReplaceChild(IViewModel oldChild, IViewModel newChild, bool disposeOld)
        {
            int index = m_children.IndexOf(oldChild);
            if (index < 0)
            {
                AddChild(newChild);
                return;
            }
            m_children[index] = newChild;
            OnChildRemoved(oldChild);
            OnChildAdded(newChild, true);
            ViewModelBase old = oldChild as ViewModelBase;
            if (old != null && old.IsActive)
            {
                object view = old.View;
                old.Deactivate();
                ViewModelBase vm = newChild as ViewModelBase;
                if (vm != null)
                {
                    vm.Attach(view);
                }
            }
            if (disposeOld)
            {
                oldChild.Dispose();
            }
        }

        internal virtual void OnChildAdded(IViewModel child, bool attach)
        {
        }

        internal virtual void OnChildRemoved(IViewModel child)
        {
        }

        /// <summary>Shows the view model: a child asks its parent to bring it forward; a top view model attaches to its view.</summary>
        public virtual void Activate(ViewModelActivationInfo info = null)
        {
            ActivationInfo = info;
            ViewModelBase parent = Parent as ViewModelBase;
            if (parent != null)
            {
                parent.ActivateChild(this, info);
            }
            else if (!IsActive)
            {
                Attach(View);
            }
        }

        internal virtual void ActivateChild(ViewModelBase child, ViewModelActivationInfo info)
        {
            if (!IsActive)
            {
                Activate(info);
            }
            if (!child.IsActive)
            {
                child.Attach(child.View);
            }
        }

        /// <summary>A dialog service has opened this view model in <paramref name="view"/>.</summary>
        internal virtual void OnShown(DialogService service, object view)
        {
            Attach(view);
        }

        /// <summary>The dialog service closes this view model.</summary>
        internal virtual void OnCloseRequested(DialogService service)
        {
            service.Forget(this);
            Deactivate();
        }

        /// <summary>A view starts showing this view model.</summary>
        internal void Attach(object view)
        {
            View = view;
            IsActive = true;
            Activated(view);
        }

        /// <summary>The view stops showing this view model.</summary>
        internal void Deactivate()
        {
            if (IsActive)
            {
                IsActive = false;
                Deactivated(View);
            }
        }

        protected virtual void Activated(object view)
        {
        }

        protected virtual void Deactivated(object view)
        {
        }

        public void OverrideAttachValues(bool overrideValues)
        {
            AttachValuesOverridden = overrideValues;
        }

        public void NotifyOfPropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void NotifyOfPropertyChange<T>(Expression<Func<T>> property)
        {
            MemberExpression member = property.Body as MemberExpression;
            NotifyOfPropertyChange(member != null ? member.Member.Name : null);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Detaches from the view and disposes the children once.</summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            if (isDisposing)
            {
                Deactivate();
                foreach (IViewModel child in m_children.ToArray())
                {
                    child.Dispose();
                }
                m_children.Clear();
            }
        }
    }
}
