// Stand-in for the instrument core's state manager (presets, user preset, quick save, recall) (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Agilent.SA.Application;
    using Agilent.SA.Serialize;
    using Keysight.SA.Data;

    // Works on the services registered with InstrumentServiceProvider: the system data dictionary,
    // the application container and the virtual-view manager. Records what it ran.
    public class StateManager : IStateManager
    {
        private Dictionary<string, object> _userPresetValues;
        private string _userPresetApplication;
        private string _userPresetMeasurement;

        public StateManager()
        {
            Presets = new List<PresetType>();
            QuickSaves = new List<string>();
            RecalledStates = new List<string>();

            // The system parameters that each group preset returns to their defaults.
            string[] powerOn = { "PowerOn Type", "PowerOn Mode" };
            string[] userInterface =
            {
                "Backlight", "DisplayControlSize", "DisplayMenuPanelPosition", "DisplayMenuTabPosition",
                "DisplayNumericEntryAutoOpen", "DisplayScreenTabFullScreen", "DisplayScreenTabPosition", "Locale",
                "Quick Save Prompt", "SystemAnnotations", "SystemHints", "Themes", "TouchScreenState", "TwoScreenOrientation"
            };
            string[] io =
            {
                "GPIB Address", "GPIB Controller Enabled", "SystemIdnType", "ScpiTelnet", "ScpiSocket", "SiclServer", "HiSLIPServer"
            };
            string[] align = { "Auto Align Type", "Auto Align Mode", "Alert Mode" };
            PresetGroups = new Dictionary<PresetType, List<string>>
            {
                { PresetType.System, powerOn.ToList() },
                { PresetType.PowerOn, powerOn.ToList() },
                { PresetType.UserInterface, userInterface.ToList() },
                { PresetType.RestoreAllUIDefaultValues, userInterface.ToList() },
                { PresetType.IOconfiguration, io.ToList() },
                { PresetType.ResetAndClearIOConfig, io.ToList() },
                { PresetType.Alignments, align.ToList() },
                { PresetType.Align, align.ToList() },
                { PresetType.Misc, new List<string>() },
                { PresetType.InputOuptut, new List<string>() },
                { PresetType.InputOutputPreset, new List<string>() }
            };
        }

        public Dictionary<PresetType, List<string>> PresetGroups { get; private set; }

        // Every preset run, in order.
        public List<PresetType> Presets { get; private set; }

        // The files that QuickSave saved to.
        public List<string> QuickSaves { get; private set; }

        public List<string> RecalledStates { get; private set; }

        // All, FullPreset: every system parameter (FullPreset also every mode and the screens).
        // Mode presets: the current application and its measurement. UserPreset: what
        // SaveUserPresetState kept. RestoreScreenDefaults: the screens. Others: their PresetGroups.
        public void Preset(PresetType presetType)
        {
            lock (Presets)
            {
                Presets.Add(presetType);
            }

            IDataDictionary system = SystemDictionary;
            switch (presetType)
            {
                case PresetType.All:
                    Reset(system);
                    break;
                case PresetType.FullPreset:
                    Reset(system);
                    ResetAllApplications();
                    PresetScreens();
                    break;
                case PresetType.ModePreset:
                case PresetType.UserpresetOff:
                case PresetType.Factory:
                case PresetType.RestoreModeDefault:
                    ResetApplication(Container != null ? Container.CurrentApplication as IApplication : null);
                    break;
                case PresetType.RestoreAllModeDefaults:
                    ResetAllApplications();
                    break;
                case PresetType.UserPreset:
                case PresetType.UserPresetAllModes:
                    RestoreUserPreset(system);
                    break;
                case PresetType.RestoreScreenDefaults:
                    PresetScreens();
                    break;
                default:
                    List<string> keys;
                    if (system != null && PresetGroups.TryGetValue(presetType, out keys))
                    {
                        foreach (string key in keys)
                        {
                            IParameter parameter = system[key];
                            if (parameter != null)
                            {
                                parameter.ResetToDefault();
                            }
                        }
                    }

                    break;
            }
        }

        // Keeps the system parameter values and the current application and measurement as the user preset.
        public void SaveUserPresetState()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            IDataDictionary system = SystemDictionary;
            if (system != null)
            {
                foreach (IParameter parameter in system.Values)
                {
                    values[parameter.Key] = parameter.Value;
                }
            }

            IApplication application = Container != null ? Container.CurrentApplication as IApplication : null;
            _userPresetApplication = application != null ? application.Name : null;
            _userPresetMeasurement = application != null && application.CurrentMeasurement != null ? application.CurrentMeasurement.Name : null;
            _userPresetValues = values;
        }

        // Saves the current application's state to the "Quick Save Path" file (when its folder exists).
        public void QuickSave()
        {
            IDataDictionary system = SystemDictionary;
            IStringParameter path = system != null ? system.SafeGet<IStringParameter>("Quick Save Path") : null;
            if (path == null || string.IsNullOrEmpty(path.Value))
            {
                return;
            }

            lock (QuickSaves)
            {
                QuickSaves.Add(path.Value);
            }

            IApplication application = Container != null ? Container.CurrentApplication as IApplication : null;
            string folder = Path.GetDirectoryName(path.Value);
            if (application != null && Directory.Exists(string.IsNullOrEmpty(folder) ? "." : folder))
            {
                application.SaveState((int)StateSource.All, path.Value, FileType.StateDataOnly);
            }
        }

        // Reads a file written by an application's SaveState and makes its application and measurement current.
        public void RecallState(string fileName)
        {
            RecalledStates.Add(fileName);
            Dictionary<string, string> state = File.ReadAllLines(fileName)
                .Select(line => line.Split(new[] { '=' }, 2))
                .Where(parts => parts.Length == 2)
                .ToDictionary(parts => parts[0], parts => parts[1]);
            string application;
            string measurement;
            if (Container != null && state.TryGetValue("Application", out application))
            {
                state.TryGetValue("Measurement", out measurement);
                Container.LoadApplication(application, measurement);
            }
        }

        private static IDataDictionary SystemDictionary
        {
            get
            {
                ISystemDataService service = InstrumentServiceProvider.GetService<ISystemDataService>();
                return service != null ? service.DataDictionary : null;
            }
        }

        private static IApplicationContainer Container
        {
            get { return InstrumentServiceProvider.GetService<IApplicationContainer>(); }
        }

        private static void Reset(IDataDictionary dictionary)
        {
            if (dictionary == null)
            {
                return;
            }

            foreach (IParameter parameter in dictionary.Values.Cast<IParameter>().ToList())
            {
                parameter.ResetToDefault();
            }
        }

        private static void ResetApplication(IApplication application)
        {
            if (application == null)
            {
                return;
            }

            IDataContainer data = application as IDataContainer;
            if (data != null)
            {
                Reset(data.DataDictionary);
            }

            IDataContainer measurement = application.CurrentMeasurement as IDataContainer;
            if (measurement != null)
            {
                Reset(measurement.DataDictionary);
            }
        }

        private static void ResetAllApplications()
        {
            IApplicationContainer container = Container;
            if (container == null)
            {
                return;
            }

            foreach (object name in container.Catalog.Keys.Cast<object>().ToList())
            {
                ResetApplication(container.GetApplication((string)name) as IApplication);
            }
        }

        private static void PresetScreens()
        {
            VirtualViewManager manager = InstrumentServiceProvider.GetService<IVirtualViewManager>() as VirtualViewManager;
            if (manager != null)
            {
                manager.RemoveAllViewsForPreset();
            }
        }

        private void RestoreUserPreset(IDataDictionary system)
        {
            if (_userPresetValues == null)
            {
                return;
            }

            if (system != null)
            {
                foreach (KeyValuePair<string, object> value in _userPresetValues)
                {
                    IParameter parameter = system[value.Key];
                    if (parameter != null)
                    {
                        parameter.Value = value.Value;
                    }
                }
            }

            if (Container != null && _userPresetApplication != null)
            {
                Container.LoadApplication(_userPresetApplication, _userPresetMeasurement);
            }
        }
    }
}
