// Stand-in for the instrument core's screens (virtual views) and their manager (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Agilent.SA.Application;

    // A screen: the active one shows the container's current application and measurement, the
    // others keep what they showed when they were left.
    public class VirtualView : IVirtualView
    {
        private readonly VirtualViewManager _manager;
        private string _customName = string.Empty;
        private IApplicationInfo _applicationInfo;
        private IMeasurementInfo _measurementInfo;

        internal VirtualView(VirtualViewManager manager, int id, string name)
        {
            _manager = manager;
            Id = id;
            Name = name;
        }

        public event EventHandler ViewNameChanged;

        public int Id { get; private set; }

        public string Name { get; private set; }

        public string CustomName
        {
            get
            {
                return _customName;
            }
            set
            {
                if (_customName == value)
                {
                    return;
                }

                _customName = value;
                EventHandler changed = ViewNameChanged;
                if (changed != null)
                {
                    changed(this, EventArgs.Empty);
                }
            }
        }

        public IApplicationInfo ApplicationInfo
        {
            get { return IsLive ? _manager.CurrentApplicationInfo : _applicationInfo; }
        }

        public IMeasurementInfo MeasurementInfo
        {
            get { return IsLive ? _manager.CurrentMeasurementInfo : _measurementInfo; }
        }

        private bool IsLive
        {
            get { return _manager.ActiveView == this && _manager.Container != null; }
        }

        // Keeps what the screen shows now, for when it is no longer the active one.
        internal void Freeze()
        {
            _applicationInfo = ApplicationInfo;
            _measurementInfo = MeasurementInfo;
        }
    }

    // Keeps the screens ("Screen 1", "Screen 2", ...) and the active one. Making a screen active
    // loads its application and measurement in the container.
    public class VirtualViewManager : IVirtualViewManager
    {
        private readonly List<IVirtualView> _views = new List<IVirtualView>();
        private VirtualView _activeView;
        private int _nextId = 1;

        public VirtualViewManager(IApplicationContainer container)
        {
            Container = container;
            _activeView = NewView();
            _views.Add(_activeView);
        }

        // sender: the screen that stops being active.
        public event EventHandler ChangingActiveView;

        // sender: the screen that became active.
        public event EventHandler ChangedActiveView;

        // sender: the new screen, already active, that copies the one that was active.
        public event EventHandler ClonedActiveView;

        // sender: the screen being removed.
        public event EventHandler RemovingView;

        // sender: this manager; every screen is about to go for a preset.
        public event EventHandler RemoveAllViews;

        // sender: the one screen left after the preset.
        public event EventHandler AllViewsRemovedForPreset;

        public IApplicationContainer Container { get; private set; }

        public IVirtualView ActiveView
        {
            get
            {
                return _activeView;
            }
            set
            {
                VirtualView view = value as VirtualView;
                if (view == null || view == _activeView || !_views.Contains(view))
                {
                    return;
                }

                Raise(ChangingActiveView, _activeView);
                _activeView.Freeze();
                IApplicationInfo info = view.ApplicationInfo;
                IMeasurementInfo measurementInfo = view.MeasurementInfo;
                _activeView = view;
                if (Container != null && info != null)
                {
                    Container.LoadApplication(info.Name, measurementInfo != null ? measurementInfo.Name : null);
                }

                Raise(ChangedActiveView, view);
            }
        }

        public IList<IVirtualView> Views
        {
            get { return _views.AsReadOnly(); }
        }

        internal IApplicationInfo CurrentApplicationInfo
        {
            get { return Container.CurrentApplicationInfo; }
        }

        internal IMeasurementInfo CurrentMeasurementInfo
        {
            get
            {
                IApplication application = Container.CurrentApplication as IApplication;
                if (application != null && application.CurrentMeasurement != null)
                {
                    return application.CurrentMeasurement.MeasurementInfo;
                }

                IApplicationInfo info = Container.CurrentApplicationInfo;
                return info != null ? info.ActiveMeasurement : null;
            }
        }

        public IVirtualView GetView(string name)
        {
            return _views.FirstOrDefault(v => v.Name == name);
        }

        public IVirtualView GetViewByCustomName(string customName)
        {
            return _views.FirstOrDefault(v => !string.IsNullOrEmpty(v.CustomName) && v.CustomName == customName);
        }

        // The last screen is never removed. Removing the active screen first activates its neighbour.
        public void RemoveView(int id)
        {
            IVirtualView view = _views.FirstOrDefault(v => v.Id == id);
            if (view == null || _views.Count == 1)
            {
                return;
            }

            if (view == _activeView)
            {
                int index = _views.IndexOf(view);
                ActiveView = index + 1 < _views.Count ? _views[index + 1] : _views[index - 1];
            }

            Raise(RemovingView, view);
            _views.Remove(view);
        }

        public void RemoveAllButActiveView()
        {
            foreach (IVirtualView view in _views.Where(v => v != _activeView).ToList())
            {
                Raise(RemovingView, view);
                _views.Remove(view);
            }
        }

        // Adds a screen showing what the active one shows and makes it active.
        public void Clone()
        {
            Raise(ChangingActiveView, _activeView);
            _activeView.Freeze();
            VirtualView clone = NewView();
            _views.Add(clone);
            _activeView = clone;
            Raise(ClonedActiveView, clone);
        }

        // Screen preset: every screen goes and one new screen shows the current application.
        public void RemoveAllViewsForPreset()
        {
            Raise(RemoveAllViews, this);
            _views.Clear();
            _nextId = 1;
            _activeView = NewView();
            _views.Add(_activeView);
            Raise(AllViewsRemovedForPreset, _activeView);
        }

        private VirtualView NewView()
        {
            int number = 1;
            while (_views.Any(v => v.Name == "Screen " + number))
            {
                number++;
            }

            return new VirtualView(this, _nextId++, "Screen " + number);
        }

        private static void Raise(EventHandler handler, object sender)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }
    }
}
