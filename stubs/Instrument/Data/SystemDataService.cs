// Stand-in for the instrument core's system data service (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using System.IO;
    using Agilent.SA.Types;
    using Keysight.SA.Data;

    public interface ISystemDataService
    {
        IDataDictionary DataDictionary { get; }

        IParameter this[string key] { get; }
    }

    // The keys of the system parameters that callers name through a constant.
    public static class SystemDataKeys
    {
        public const string CustomIdn = "CustomIdn";
    }

    // Holds the system data dictionary, seeded with the system parameters (and their defaults) that the host reads.
    public class SystemDataService : ISystemDataService, IDataContainer
    {
        // These enums belong to the UI framework's assembly, which this one cannot reference; they are found by name.
        private const string DisplayControlSizeType = "Keysight.XFramework.Presentation.Hosts.DisplayControlSize, FrameworkPresentationWpf";
        private const string RightLeftType = "Keysight.XFramework.Presentation.Infrastructure.RightLeft, FrameworkPresentationWpf";

        private readonly DataDictionary _dataDictionary = new DataDictionary();

        public SystemDataService()
        {
            Add(new StringParameter("Locale", "en-US"));
            Add(new BooleanParameter("USB Write Protect", false));

            // I/O configuration
            Add(new IntParameter("GPIB Address", 18));
            Add(new BooleanParameter("GPIB Controller Enabled", false));
            Add(new BooleanParameter("ScpiTelnet", true));
            Add(new BooleanParameter("ScpiSocket", true));
            Add(new BooleanParameter("SiclServer", true));
            Add(new BooleanParameter("HiSLIPServer", true));
            Add(new BooleanParameter("Error Verbosity", false));
            Add(new BooleanParameter("AutoDeviceClearOnDisconnect", false));
            Add(new EnumParameter<IdnResponseType>("SystemIdnType", IdnResponseType.Factory));
            Add(new StringParameter(SystemDataKeys.CustomIdn, string.Empty));

            // Power on
            Add(new EnumParameter<PowerOnType>("PowerOn Type", PowerOnType.Preset));
            Add(new EnumParameter<InstrumentMode>("PowerOn Mode", InstrumentMode.SA));
            Add(new EnumParameter<FpgaLoadingChoices>("PowerOnFpgaPreference", FpgaLoadingChoices.None));
            Add(new EnumParameter<FpgaLoadingChoices>("PonFpgaCurrentRequest", FpgaLoadingChoices.None));
            Add(new EnumParameter<FpgaLoadingChoices>("PowerOnFpgaLastRequested", FpgaLoadingChoices.None));

            // Alignments and timebase
            Add(new EnumParameter<AutoAlignType>("Auto Align Type", AutoAlignType.On));
            Add(new EnumParameter<AutoAlignMode>("Auto Align Mode", AutoAlignMode.All));
            Add(new EnumParameter<AlignAlertMode>("Alert Mode", AlignAlertMode.TimeAndTemperature));
            Add(new BooleanParameter("Visible Align Mode", false));
            Add(new EnumParameter<AlignTimebaseMode>("Timebase DAC", AlignTimebaseMode.Calibration));
            Add(new IntParameter("Timebase User Selected Value", 8192));
            Add(new IntParameter("Timebase Calibrated Value", 8192));
            Add(new IntParameter("Timebase Calibrated Temp Value", 8192));
            Add(new BooleanParameter("External Mixer Ready", false));

            // User interface
            Add(new BooleanParameter("TouchScreenState", true));
            Add(new BooleanParameter("SystemAnnotations", true));
            Add(new BooleanParameter("SystemHints", true));
            Add(new BooleanParameter("DisplayNumericEntryAutoOpen", false));
            Add(new BooleanParameter("DisplayScreenTabFullScreen", false));
            Add(new BooleanParameter("FullScreen", false));
            Add(new EnumParameter<BacklightState>("Backlight", BacklightState.On));
            Add(new EnumParameter<QuickSaveType>("Quick Save Prompt", QuickSaveType.User));
            Add(new EnumParameter<TwoScreenOrientation>("TwoScreenOrientation", TwoScreenOrientation.Top));
            Add(new UiThemeParameter("Themes", UiTheme.Color));
            Add(new UiThemeParameter("ScreenImageTheme", UiTheme.Color));
            Add(new UiThemeParameter("PrintTheme", UiTheme.Greyscale));
            AddFrameworkEnum("DisplayControlSize", DisplayControlSizeType, "DefaultSize");
            AddFrameworkEnum("DisplayMenuPanelPosition", RightLeftType, "Right");
            AddFrameworkEnum("DisplayMenuTabPosition", RightLeftType, "Right");
            AddFrameworkEnum("DisplayScreenTabPosition", RightLeftType, "Left");

            // Miscellaneous state
            Add(new BooleanParameter("DisplayEnable", true));
            Add(new BooleanParameter("KeyboardLockout", false));
            Add(new StringParameter("Quick Save Path", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "QuickSave.state")));
            Add(new EnumParameter<SequenceMode>("SequenceMode", SequenceMode.Off));
            Add(new BooleanParameter("SequencerState", false));
            Add(new Int64Parameter("MeasSwitchOut", 0L));
            Add(new Int64Parameter("MeasSwitchIn", 0L));
        }

        public IDataDictionary DataDictionary
        {
            get { return _dataDictionary; }
        }

        public IParameter this[string key]
        {
            get { return _dataDictionary[key]; }
        }

        private void Add(IParameter parameter)
        {
            _dataDictionary.Add(parameter);
        }

        // Adds an enum parameter of a type named by assembly-qualified name; without that assembly there is no parameter.
        private void AddFrameworkEnum(string key, string typeName, string defaultMember)
        {
            Type enumType = Type.GetType(typeName, false);
            if (enumType != null)
            {
                Add(new EnumParameter(key, (Enum)Enum.Parse(enumType, defaultMember)));
            }
        }
    }
}
