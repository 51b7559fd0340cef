// Stand-in for the UI framework's measurement and result-set view models
// (Keysight.XFramework.Presentation.MeasurementViewModelBase, MeasurementViewModelBaseEx,
// ResultSetViewModelEx): a measurement shown in a mode, its names, its result views and its layout.
namespace Keysight.XFramework.Presentation
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Agilent.SA.Application;
    using Agilent.SA.InstInterfaces;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Common.Infrastructure;

    /// <summary>The names a view model is shown under.</summary>
    public class ViewModelDescription
    {
        public ViewModelDescription(string name, string shortName, string tabName)
        {
            Name = name;
            ShortName = shortName;
            TabName = tabName;
        }

        public string Name { get; private set; }

        public string ShortName { get; private set; }

        public string TabName { get; private set; }
    }

    /// <summary>A measurement's view model; its names start as the last part of its locator.</summary>
    public class MeasurementViewModelBase : ViewModelBase
    {
        public MeasurementViewModelBase(IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            string name = ViewLocator.LeafToken.Name;
            Name = AddName("Name", name);
            ShortName = AddName("ShortName", name);
            TabName = AddName("TabName", name);
            ObjectTracker.Track(this);
            if (GetType() == typeof(MeasurementViewModelBase))
            {
                Initialize();
            }
        }

        public LocalValue<string> Name { get; private set; }

        public LocalValue<string> ShortName { get; private set; }

        public LocalValue<string> TabName { get; private set; }

        public ViewModelDescription Description
        {
            get { return new ViewModelDescription(Name.Value, ShortName.Value, TabName.Value); }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && !IsDisposed)
            {
                ObjectTracker.Disposed(this);
            }
            base.Dispose(isDisposing);
        }

        private LocalValue<string> AddName(string key, string name)
        {
            LocalValue<string> value = new LocalValue<string>(key);
            value.Value = name;
            AddValue(value);
            return value;
        }
    }

    /// <summary>The view model of an instrument measurement, with the result views it shows.</summary>
    public class MeasurementViewModelBaseEx : MeasurementViewModelBase
    {
        private readonly List<IViewModel> m_resultViews = new List<IViewModel>();

        public MeasurementViewModelBaseEx(IMeasurementEx measurement, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            Measurement = measurement;
            if (GetType() == typeof(MeasurementViewModelBaseEx))
            {
                Initialize();
            }
        }

        public IMeasurementEx Measurement { get; private set; }

        public IViewDataEx ViewData { get; set; }

        public ReadOnlyCollection<IViewModel> ResultViews
        {
            get { return m_resultViews.AsReadOnly(); }
        }

        /// <summary>The layout of the result views can be edited when there are result views to arrange.</summary>
        public virtual bool EditModeSupported
        {
            get { return m_resultViews.Count > 0; }
        }

        /// <summary>Set by the view when the user has changed the layout and not yet saved or reset it.</summary>
        public bool LayoutDirty { get; set; }

        /// <summary>True when the measurement shows a view that the user made.</summary>
        public bool IsUserView { get; private set; }

        public void AddResultView(IViewModel resultView)
        {
            if (!m_resultViews.Contains(resultView))
            {
                m_resultViews.Add(resultView);
                AddChild(resultView, true);
                NotifyOfPropertyChange("ResultViews");
            }
        }

        /// <summary>
        /// Ends a layout change: it is kept (<paramref name="save"/>) or the result views go back to
        /// their saved layout, which the view re-reads from ResultViews.
        /// </summary>
        public void SaveOrResetDirtyLayout(bool save)
        {
            if (!LayoutDirty)
            {
                return;
            }
            LayoutDirty = false;
            NotifyOfPropertyChange("LayoutDirty");
            if (!save)
            {
                NotifyOfPropertyChange("ResultViews");
            }
        }

        /// <summary>Reads again whether the measurement's active view is one the user made.</summary>
        public void UpdateUserViewState()
        {
            IMeasurementInfo info = Measurement == null ? null : Measurement.MeasurementInfo;
            bool isUserView = info != null && info.ActiveViewInfo != null && info.ActiveViewInfo.IsUserGen;
            if (IsUserView != isUserView)
            {
                IsUserView = isUserView;
                NotifyOfPropertyChange("IsUserView");
            }
        }
    }

    /// <summary>A result view of a measurement: one named set of its results.</summary>
    public class ResultSetViewModelEx : ViewModelBase
    {
        public ResultSetViewModelEx(IViewDataEx viewData, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            ViewData = viewData;
            ResultSetName = ViewLocator.LeafToken.Name;
            ObjectTracker.Track(this);
            if (GetType() == typeof(ResultSetViewModelEx))
            {
                Initialize();
            }
        }

        public IViewDataEx ViewData { get; private set; }

        public string ResultSetName { get; set; }

        /// <summary>The measurement view model that shows this result set, if the parent is one.</summary>
        public new MeasurementViewModelBase Parent
        {
            get { return base.Parent as MeasurementViewModelBase; }
        }

        /// <summary>The measurement of the nearest measurement view model above this one.</summary>
        public IMeasurement Measurement
        {
            get
            {
                MeasurementViewModelBaseEx owner = GetAncestor<MeasurementViewModelBaseEx>();
                return owner == null ? null : owner.Measurement;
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
    }
}
