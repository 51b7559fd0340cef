// Stand-in for the UI framework's mode view models (Keysight.XFramework.Presentation.ModeViewModel and
// ModeViewModelBaseEx): a mode (instrument application) on one screen, its measurement view models and
// the measurement that is shown.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Linq;

    using Agilent.SA.Application;
    using Agilent.SA.InstInterfaces;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Common.Infrastructure;

    public class ModeViewModel : ViewModelBase
    {
        private MeasurementViewModelBase m_activeMeasurement;

        public ModeViewModel(IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            TabName = new LocalValue<string>("TabName");
            TabName.Value = ViewLocator.LeafToken.Name;
            AddValue(TabName);
            ObjectTracker.Track(this);
            if (GetType() == typeof(ModeViewModel))
            {
                Initialize();
            }
        }

        public IApplicationInfo ApplicationInfo { get; protected set; }

        /// <summary>The measurement view model shown in this mode.</summary>
        public MeasurementViewModelBase ActiveMeasurement
        {
            get
            {
                return m_activeMeasurement;
            }

            protected set
            {
                if (!ReferenceEquals(m_activeMeasurement, value))
                {
                    m_activeMeasurement = value;
                    NotifyOfPropertyChange("ActiveMeasurement");
                }
            }
        }

        /// <summary>The name on the mode's screen tab.</summary>
        public LocalValue<string> TabName { get; private set; }

        /// <summary>True while the host shows this mode.</summary>
        public bool IsSelected { get; internal set; }

        // A mode handles no key itself; an instrument's mode overrides these.
        public virtual void KeyUp(EventArgs e)
        {
        }

        public virtual void KeyDown(EventArgs e)
        {
        }

        public virtual void FrontPanelKeyPress(FrontPanelKeyPressEventArgs args)
        {
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && !IsDisposed)
            {
                ObjectTracker.Disposed(this);
            }
            base.Dispose(isDisposing);
        }
    }

    /// <summary>The mode of an instrument application; its tab shows the application's title until the host renames it.</summary>
    public class ModeViewModelBaseEx : ModeViewModel
    {
        public ModeViewModelBaseEx(IApplication application, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            Application = application;
            ApplicationInfo = application.ApplicationInfo;
            if (ApplicationInfo != null && !string.IsNullOrEmpty(ApplicationInfo.Title))
            {
                TabName.Value = ApplicationInfo.Title;
            }
            if (GetType() == typeof(ModeViewModelBaseEx))
            {
                Initialize();
            }
        }

        public IApplication Application { get; private set; }

        /// <summary>True while the mode's results are updated (its screen is visible, or the sequencer runs).</summary>
        public bool IsUpdating { get; private set; }

        public bool ViewAdaptersConnected { get; private set; }

        /// <summary>
        /// Shows <paramref name="measurement"/> with a view model of type <paramref name="viewModelType"/>: the one
        /// this mode already has for it, or a new one built with (measurement, this mode, a child locator named
        /// <paramref name="label"/>, the mode's services).
        /// </summary>
        public MeasurementViewModelBase LoadMeasurement(Type viewModelType, IMeasurement measurement, string label)
        {
            MeasurementViewModelBase viewModel = ChildViewModels.OfType<MeasurementViewModelBaseEx>()
                .FirstOrDefault(vm => vm.GetType() == viewModelType && ReferenceEquals(vm.Measurement, measurement));
            if (viewModel == null)
            {
                viewModel = Reflect.CreateInstance<MeasurementViewModelBase>(viewModelType, new object[] { measurement, this, ViewLocator.CreateChild(label), ServiceContext }, true);
                AddChild(viewModel);
            }
            ActiveMeasurement = viewModel;
            return viewModel;
        }

        /// <summary>The host shows another mode.</summary>
        public virtual void ModeUnselected()
        {
            IsSelected = false;
        }

        public virtual void StartUpdate()
        {
            SetUpdating(true);
        }

        public virtual void StopUpdate()
        {
            SetUpdating(false);
        }

        public virtual void ConnectViewAdapters()
        {
            ViewAdaptersConnected = true;
        }

        public virtual void DisconnectViewAdapters()
        {
            ViewAdaptersConnected = false;
        }

        /// <summary>Makes the application's current measurement the active one in the application's info.</summary>
        public virtual void ConfigureMeasurementInfo()
        {
            Agilent.SA.InstInterfaces.ApplicationInfo info = ApplicationInfo as Agilent.SA.InstInterfaces.ApplicationInfo;
            IMeasurement current = Application.CurrentMeasurement;
            if (info != null && current != null && current.MeasurementInfo != null)
            {
                info.ActiveMeasurement = current.MeasurementInfo;
            }
        }

        /// <summary>Opens the mode's "Save" panel (a child of the mode or of its active measurement), if it has one.</summary>
        public virtual void ShowSaveSettings(object animationOrigin)
        {
            ShowPanel("Save", animationOrigin);
        }

        /// <summary>Opens the mode's "Recall" panel, if it has one.</summary>
        public virtual void ShowRecallSettings(object animationOrigin)
        {
            ShowPanel("Recall", animationOrigin);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && !IsDisposed)
            {
                StopUpdate();
                DisconnectViewAdapters();
            }
            base.Dispose(isDisposing);
        }

        private void SetUpdating(bool updating)
        {
            if (IsUpdating != updating)
            {
                IsUpdating = updating;
                NotifyOfPropertyChange("IsUpdating");
            }
        }

        private void ShowPanel(string name, object animationOrigin)
        {
            IViewModel panel = ChildViewModels.FirstOrDefault(vm => vm.ViewLocator.LeafToken.Name == name);
            if (panel == null && ActiveMeasurement != null)
            {
                panel = ActiveMeasurement.ChildViewModels.FirstOrDefault(vm => vm.ViewLocator.LeafToken.Name == name);
            }
            if (panel != null)
            {
                panel.Activate(new ViewModelActivationInfo { AnimationOrigin = animationOrigin });
            }
        }
    }
}
