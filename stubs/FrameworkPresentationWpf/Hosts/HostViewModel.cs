// Stand-in for the UI framework's host view models (Keysight.XFramework.Presentation.Hosts): the host
// holds the mode view models as its screens and knows the active one; the instrument host adds the
// panels, the status toolbar and the front-panel and keyboard entry points.
namespace Keysight.XFramework.Presentation.Hosts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Keysight.XFramework.Common;
    using Keysight.XFramework.Common.Infrastructure;
    using Keysight.XFramework.Presentation.Infrastructure;

    public interface IHostViewModel : IViewModel
    {
        ModeViewModel ActiveMode { get; }
    }

    /// <summary>
    /// The root view model. It registers itself as the context's <see cref="IHostViewModel"/> and,
    /// when the context has none, adds the user menu manager that the measurements share.
    /// </summary>
    public class HostViewModel : ViewModelBase, IHostViewModel
    {
        private ModeViewModel m_activeMode;

        public HostViewModel(Locator viewLocator, ServiceContext serviceContext)
            : base(null, viewLocator, serviceContext)
        {
            Screens = new HostScreens(this);
            if (serviceContext != null)
            {
                serviceContext.RootContext.Add<IHostViewModel>(this);
                if (serviceContext.Get<UserMenuManager>() == null)
                {
                    serviceContext.RootContext.Add(new UserMenuManager());
                }
            }
            ObjectTracker.Track(this);
            if (GetType() == typeof(HostViewModel))
            {
                Initialize();
            }
        }

        /// <summary>The mode shown now; the mode left is no longer selected.</summary>
        public ModeViewModel ActiveMode
        {
            get
            {
                return m_activeMode;
            }

            set
            {
                if (ReferenceEquals(m_activeMode, value))
                {
                    return;
                }
                if (m_activeMode != null)
                {
                    m_activeMode.IsSelected = false;
                }
                m_activeMode = value;
                if (value != null)
                {
                    value.IsSelected = true;
                }
                NotifyOfPropertyChange("ActiveMode");
                Screens.FireScreensChanged();
            }
        }

        public HostScreens Screens { get; private set; }

        /// <summary>The view model at <paramref name="locator"/> in this host's tree, or null.</summary>
        public IViewModel GetViewModel(Locator locator)
        {
            return Find(this, locator);
        }

        /// <summary>Closes every dialog and popup that is open.</summary>
        public void CloseDialogs()
        {
            DialogService.CloseAllPopups();
        }

        internal override void OnChildAdded(IViewModel child, bool attach)
        {
            base.OnChildAdded(child, attach);
            if (child is ModeViewModel)
            {
                Screens.FireScreensChanged();
            }
        }

        /// <summary>A mode that leaves the host is no longer the active one.</summary>
        internal override void OnChildRemoved(IViewModel child)
        {
            base.OnChildRemoved(child);
            if (ReferenceEquals(child, m_activeMode))
            {
                ActiveMode = null;
            }
            else if (child is ModeViewModel)
            {
                Screens.FireScreensChanged();
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && !IsDisposed)
            {
                ObjectTracker.Disposed(this);
            }
            base.Dispose(isDisposing);
        }

        private static IViewModel Find(IViewModel viewModel, Locator locator)
        {
            if (viewModel.ViewLocator == locator)
            {
                return viewModel;
            }
            ViewModelBase parent = viewModel as ViewModelBase;
            if (parent == null)
            {
                return null;
            }
            foreach (IViewModel child in parent.ChildViewModels)
            {
                IViewModel found = Find(child, locator);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>The host's screens: its mode view models in the order they were added.</summary>
    public class HostScreens
    {
        private readonly HostViewModel m_host;

        internal HostScreens(HostViewModel host)
        {
            m_host = host;
        }

        public event EventHandler ScreensChanged;

        public IList<ModeViewModel> Items
        {
            get { return m_host.ChildViewModels.OfType<ModeViewModel>().ToList(); }
        }

        /// <summary>The position of the active mode among the screens; -1 when none is active.</summary>
        public int ActiveScreenIndex
        {
            get { return m_host.ActiveMode == null ? -1 : Items.IndexOf(m_host.ActiveMode); }
        }

        public void FireScreensChanged()
        {
            EventHandler handler = ScreensChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>A host setting shown in the views: its value starts from, and is written back to, the system settings.</summary>
    public class HostSettingValue<T>
    {
        public HostSettingValue(string settingName, T defaultValue, ISystemSettingsService settings)
        {
            ViewValue = new LocalValue<T>(settingName);
            ViewValue.Value = settings == null ? defaultValue : settings.GetSetting(settingName, defaultValue);
            ViewValue.OnChange = value =>
            {
                if (settings != null)
                {
                    settings.SetSetting(settingName, value);
                }
            };
        }

        public LocalValue<T> ViewValue { get; private set; }
    }
}
