// Stand-in for the instrument core's application, measurement and view descriptions (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using System.Collections.Generic;

    public class ApplicationInfo : IApplicationInfo
    {
        private IMeasurementInfo _activeMeasurement;

        public ApplicationInfo(string name)
        {
            Name = name;
            Title = name;
            ScpiName = name;
            BuiltIn = true;
            AvailableInCurrentUI = true;
            Enabled = true;
            MeasurementInfos = new List<IMeasurementInfo>();
        }

        public string Name { get; set; }

        public string Title { get; set; }

        public string ScpiName { get; set; }

        public string ScpiLongName { get; set; }

        public bool BuiltIn { get; set; }

        public bool AvailableInCurrentUI { get; set; }

        public bool Enabled { get; set; }

        public int Order { get; set; }

        public string ViewAssemblyNameWpf { get; set; }

        public string ViewImplementorWpf { get; set; }

        public IList<IMeasurementInfo> MeasurementInfos { get; private set; }

        // The selected measurement; the first one until another is selected.
        public IMeasurementInfo ActiveMeasurement
        {
            get { return _activeMeasurement ?? (MeasurementInfos.Count > 0 ? MeasurementInfos[0] : null); }
            set { _activeMeasurement = value; }
        }

        public bool HasScpiName(string name)
        {
            return string.Equals(name, ScpiName, StringComparison.OrdinalIgnoreCase)
                || (!string.IsNullOrEmpty(ScpiLongName) && string.Equals(name, ScpiLongName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class MeasurementInfo : IMeasurementInfo
    {
        private IViewInfo _activeViewInfo;

        public MeasurementInfo(string name)
        {
            Name = name;
            Enabled = true;
            ViewInfos = new List<IViewInfo>();
        }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public List<IViewInfo> ViewInfos { get; private set; }

        // The selected view; the first one until another is selected.
        public IViewInfo ActiveViewInfo
        {
            get { return _activeViewInfo ?? (ViewInfos.Count > 0 ? ViewInfos[0] : null); }
            set { _activeViewInfo = value; }
        }

        // Adds the "Normal" view that a measurement without views shows.
        public void AddDefaultView()
        {
            ViewInfos.Add(new ViewInfo("Normal", "Normal"));
        }
    }

    public class ViewInfo : IViewInfo
    {
        public ViewInfo(string name, string label)
        {
            Name = name;
            Label = label;
            IsSelectable = true;
        }

        public string Name { get; set; }

        public string Label { get; set; }

        public bool IsSelectable { get; set; }

        public bool IsUserGen { get; set; }

        public bool IsClonedForEdit { get; set; }
    }
}
