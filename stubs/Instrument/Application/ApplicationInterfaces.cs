// Stand-in for the instrument core's application and measurement interfaces (Agilent.SA.InstInterfaces, Agilent.SA.Application).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Agilent.SA.Application;

    [Flags]
    public enum ContainerEventType
    {
        ApplicationLoaded = 0x1,
        ApplicationRemoved = 0x2,
        PreApplicationSwitch = 0x4,
        PostApplicationSwitch = 0x8
    }

    public class ContainerEventArgs : EventArgs
    {
        public IApplicationInfo m_applicationInfo;

        public ContainerEventArgs(IApplicationInfo applicationInfo)
        {
            m_applicationInfo = applicationInfo;
        }
    }

    public interface IApplicationContainerEvents
    {
        void OnApplicationLoaded(object sender, ContainerEventArgs args);

        void OnApplicationRemoved(object sender, ContainerEventArgs args);

        void PreApplicationSwitched(object sender, ContainerEventArgs args);

        void PostApplicationSwitched(object sender, ContainerEventArgs args);
    }

    public interface IApplicationContainer
    {
        // Application infos by name.
        Hashtable Catalog { get; }

        // Application infos by their Order.
        SortedList<int, IApplicationInfo> SortedCatalog { get; }

        object CurrentApplication { get; }

        IApplicationInfo CurrentApplicationInfo { get; }

        bool ApplicationChangeInProcess { get; }

        void LoadApplication(string applicationName, string measurementName);

        object GetApplication(string applicationName);

        void Advise(object sink, ContainerEventType events);
    }

    public interface IApplicationWait
    {
        void DisplayWaitSet();

        void DisplaySwitchedWaitSet();
    }

    public interface IApplicationFinder
    {
        // Application infos by name, only those whose licence is granted.
        Hashtable LicensedApplications { get; }
    }

    public interface IApplicationInfo
    {
        string Name { get; }

        string Title { get; }

        string ScpiName { get; }

        string ScpiLongName { get; }

        bool BuiltIn { get; }

        bool AvailableInCurrentUI { get; }

        bool Enabled { get; }

        int Order { get; }

        string ViewAssemblyNameWpf { get; set; }

        string ViewImplementorWpf { get; }

        IList<IMeasurementInfo> MeasurementInfos { get; }

        IMeasurementInfo ActiveMeasurement { get; }

        // Whether the name is this application's SCPI name or long SCPI name (any case).
        bool HasScpiName(string name);
    }

    public interface IMeasurementInfo
    {
        string Name { get; }

        bool Enabled { get; }

        List<IViewInfo> ViewInfos { get; }

        IViewInfo ActiveViewInfo { get; set; }
    }

    public interface IViewInfo
    {
        string Name { get; }

        string Label { get; }

        bool IsSelectable { get; }

        bool IsUserGen { get; }

        bool IsClonedForEdit { get; }
    }

    // The measurement as the framework's measurement view models take it.
    public interface IMeasurementEx : IMeasurement
    {
    }
}

namespace Agilent.SA.Application
{
    using System;
    using System.Collections.Generic;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Serialize;
    using Keysight.SA.Data;

    public interface IApplication
    {
        string Name { get; }

        IApplicationInfo ApplicationInfo { get; }

        IMeasurement CurrentMeasurement { get; set; }

        IList<IMeasurement> DisabledMeasurements { get; }

        event EventHandler PreMeasurementSwitch;

        event EventHandler MeasurementSwappedEvent;

        void SelectMeasurement(IMeasurementInfo measurementInfo);

        void RestartMeas();

        void SaveState(int stateSource, string fileName, FileType fileType);
    }

    public interface IMeasurement
    {
        string Name { get; }

        string DisplayName { get; }

        IMeasurementInfo MeasurementInfo { get; }

        IApplication ParentApplication { get; }

        IDataDictionary DataDictionary { get; }

        bool ShowWaitforTriggerWarning { get; }

        // Seconds before the waiting-for-trigger notice shows.
        int WaitforTriggerWarningDelay { get; }
    }
}

namespace Agilent.SA.Serialize
{
    public enum StateSource
    {
        All
    }

    public enum FileType
    {
        StateDataOnly
    }
}
