// Stand-in for the instrument core's applications (modes) and their measurements (Agilent.SA.Application).
namespace Agilent.SA.Application
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Serialize;
    using Keysight.SA.Data;

    // An application built from its info: one measurement per measurement info, one of them current.
    public class InstrumentApplication : IApplication, IDataContainer
    {
        private readonly Dictionary<IMeasurementInfo, InstrumentMeasurement> _measurements = new Dictionary<IMeasurementInfo, InstrumentMeasurement>();
        private readonly DataDictionary _dataDictionary = new DataDictionary();
        private IMeasurement _currentMeasurement;

        public InstrumentApplication(IApplicationInfo info)
        {
            ApplicationInfo = info;
            DisabledMeasurements = new List<IMeasurement>();
            if (info.ActiveMeasurement != null)
            {
                _currentMeasurement = GetMeasurement(info.ActiveMeasurement);
            }
        }

        public event EventHandler PreMeasurementSwitch;

        public event EventHandler MeasurementSwappedEvent;

        public string Name
        {
            get { return ApplicationInfo.Name; }
        }

        public IApplicationInfo ApplicationInfo { get; private set; }

        public IDataDictionary DataDictionary
        {
            get { return _dataDictionary; }
        }

        public IList<IMeasurement> DisabledMeasurements { get; private set; }

        // Switching raises PreMeasurementSwitch, then MeasurementSwappedEvent once the new one is current.
        public IMeasurement CurrentMeasurement
        {
            get
            {
                return _currentMeasurement;
            }
            set
            {
                if (value == _currentMeasurement)
                {
                    return;
                }

                EventHandler pre = PreMeasurementSwitch;
                if (pre != null)
                {
                    pre(this, EventArgs.Empty);
                }

                _currentMeasurement = value;
                ApplicationInfo appInfo = ApplicationInfo as ApplicationInfo;
                if (appInfo != null && value != null)
                {
                    appInfo.ActiveMeasurement = value.MeasurementInfo;
                }

                EventHandler swapped = MeasurementSwappedEvent;
                if (swapped != null)
                {
                    swapped(this, EventArgs.Empty);
                }
            }
        }

        // The measurement of this application for the info (made on first use).
        public InstrumentMeasurement GetMeasurement(IMeasurementInfo measurementInfo)
        {
            InstrumentMeasurement measurement;
            if (!_measurements.TryGetValue(measurementInfo, out measurement))
            {
                measurement = new InstrumentMeasurement(measurementInfo, this);
                _measurements.Add(measurementInfo, measurement);
            }

            return measurement;
        }

        public void SelectMeasurement(IMeasurementInfo measurementInfo)
        {
            CurrentMeasurement = GetMeasurement(measurementInfo);
        }

        public void RestartMeas()
        {
            InstrumentMeasurement measurement = _currentMeasurement as InstrumentMeasurement;
            if (measurement != null)
            {
                measurement.RestartCount++;
            }
        }

        // Writes the application and its current measurement; StateManager.RecallState reads them back.
        public void SaveState(int stateSource, string fileName, FileType fileType)
        {
            File.WriteAllLines(fileName, new[]
            {
                "Application=" + Name,
                "Measurement=" + (_currentMeasurement != null ? _currentMeasurement.Name : string.Empty)
            });
        }
    }

    public class InstrumentMeasurement : IMeasurementEx, IDataContainer
    {
        private readonly DataDictionary _dataDictionary = new DataDictionary();

        public InstrumentMeasurement(IMeasurementInfo info, IApplication parent)
        {
            MeasurementInfo = info;
            ParentApplication = parent;
            DisplayName = info.Name;

            // Setting "ActiveViewName" selects that view of the measurement.
            IViewInfo activeView = info.ActiveViewInfo;
            StringParameter activeViewName = _dataDictionary.Add(new StringParameter("ActiveViewName", activeView != null ? activeView.Name : string.Empty));
            activeViewName.AfterValueChanged += (sender, e) =>
            {
                IViewInfo view = info.ViewInfos.Find(v => v.Name == activeViewName.Value);
                if (view != null)
                {
                    info.ActiveViewInfo = view;
                }
            };
        }

        public string Name
        {
            get { return MeasurementInfo.Name; }
        }

        public string DisplayName { get; set; }

        public IMeasurementInfo MeasurementInfo { get; private set; }

        public IApplication ParentApplication { get; private set; }

        public IDataDictionary DataDictionary
        {
            get { return _dataDictionary; }
        }

        public bool ShowWaitforTriggerWarning { get; set; }

        public int WaitforTriggerWarningDelay { get; set; }

        // How many times RestartMeas restarted this measurement.
        public int RestartCount { get; set; }
    }
}
