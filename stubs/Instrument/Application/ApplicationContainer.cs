// Stand-in for the instrument core's application container (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Agilent.SA.Application;
    using Agilent.SA.LicenseHandlerInterfaces;
    using Agilent.SA.LogicalLicenseInterfaces;

    // Keeps the application infos it is given (the catalog), the applications loaded from them and
    // the current one, and tells the advised sinks when applications load and switch.
    public class ApplicationContainer : IApplicationContainer, IApplicationWait, IApplicationFinder
    {
        private readonly Hashtable _catalog = new Hashtable();
        private readonly SortedList<int, IApplicationInfo> _sortedCatalog = new SortedList<int, IApplicationInfo>();
        private readonly Dictionary<string, IApplication> _applications = new Dictionary<string, IApplication>();
        private readonly List<KeyValuePair<IApplicationContainerEvents, ContainerEventType>> _sinks = new List<KeyValuePair<IApplicationContainerEvents, ContainerEventType>>();
        private IApplication _currentApplication;

        public Hashtable Catalog
        {
            get { return _catalog; }
        }

        public SortedList<int, IApplicationInfo> SortedCatalog
        {
            get { return _sortedCatalog; }
        }

        public object CurrentApplication
        {
            get { return _currentApplication; }
        }

        public IApplicationInfo CurrentApplicationInfo
        {
            get { return _currentApplication != null ? _currentApplication.ApplicationInfo : null; }
        }

        public bool ApplicationChangeInProcess { get; private set; }

        // Only the catalog's applications whose licence the licence handler grants.
        public Hashtable LicensedApplications
        {
            get
            {
                Hashtable licensed = new Hashtable();
                ILicenseHandler handler = LicenseHandlerHelper.GetLicenseHandler();
                foreach (DictionaryEntry entry in _catalog)
                {
                    ILogicalLicenseInfo licence = handler != null ? handler.GetLicenseInfo((string)entry.Key) : null;
                    if (licence != null && licence.State)
                    {
                        licensed.Add(entry.Key, entry.Value);
                    }
                }

                return licensed;
            }
        }

        // Puts an application into the catalog (keyed by name and by Order; an Order must be unique).
        public void Add(IApplicationInfo info)
        {
            _sortedCatalog.Add(info.Order, info);
            _catalog[info.Name] = info;
        }

        // Puts an application that is already made into the catalog and the loaded applications.
        public void Add(IApplication application)
        {
            Add(application.ApplicationInfo);
            _applications[application.Name] = application;
        }

        public object GetApplication(string applicationName)
        {
            IApplication application;
            _applications.TryGetValue(applicationName, out application);
            return application;
        }

        // Makes the named application current (loading it on first use) and selects the named measurement;
        // a name that is not in the catalog changes nothing.
        // Sinks hear PreApplicationSwitch when another application was current, then ApplicationLoaded
        // for a first load or PostApplicationSwitch for an application loaded before.
        public void LoadApplication(string applicationName, string measurementName)
        {
            IApplicationInfo info = applicationName != null ? _catalog[applicationName] as IApplicationInfo : null;
            if (info == null)
            {
                return;
            }

            ApplicationChangeInProcess = true;
            try
            {
                bool switching = _currentApplication != null && _currentApplication.Name != applicationName;
                if (switching)
                {
                    Raise(ContainerEventType.PreApplicationSwitch, info);
                }

                IApplication application;
                bool firstLoad = !_applications.TryGetValue(applicationName, out application);
                if (firstLoad)
                {
                    application = new InstrumentApplication(info);
                    _applications.Add(applicationName, application);
                }

                IMeasurementInfo measurementInfo = info.MeasurementInfos.FirstOrDefault(m => m.Name == measurementName);
                if (measurementInfo != null)
                {
                    application.SelectMeasurement(measurementInfo);
                }

                _currentApplication = application;
                if (firstLoad)
                {
                    Raise(ContainerEventType.ApplicationLoaded, info);
                }
                else if (switching)
                {
                    Raise(ContainerEventType.PostApplicationSwitch, info);
                }
            }
            finally
            {
                ApplicationChangeInProcess = false;
            }
        }

        public void Advise(object sink, ContainerEventType events)
        {
            IApplicationContainerEvents eventSink = sink as IApplicationContainerEvents;
            if (eventSink != null)
            {
                _sinks.Add(new KeyValuePair<IApplicationContainerEvents, ContainerEventType>(eventSink, events));
            }
        }

        // The host has shown the loaded (DisplayWaitSet) or switched (DisplaySwitchedWaitSet)
        // application; the core waits for nothing here.
        public void DisplayWaitSet()
        {
        }

        public void DisplaySwitchedWaitSet()
        {
        }

        private void Raise(ContainerEventType eventType, IApplicationInfo info)
        {
            ContainerEventArgs args = new ContainerEventArgs(info);
            foreach (KeyValuePair<IApplicationContainerEvents, ContainerEventType> sink in _sinks.ToList())
            {
                if ((sink.Value & eventType) == 0)
                {
                    continue;
                }

                switch (eventType)
                {
                    case ContainerEventType.ApplicationLoaded:
                        sink.Key.OnApplicationLoaded(this, args);
                        break;
                    case ContainerEventType.PreApplicationSwitch:
                        sink.Key.PreApplicationSwitched(this, args);
                        break;
                    case ContainerEventType.PostApplicationSwitch:
                        sink.Key.PostApplicationSwitched(this, args);
                        break;
                }
            }
        }
    }
}
