// Stand-in for the instrument core's soft-panel string catalog (Agilent.SA.Application.ResourceCatalog.SoftpanelResources).
namespace Agilent.SA.Application.ResourceCatalog
{
    // Each text is the member's own name, plus the {0}.. placeholders that callers format into it.
    public static class SoftpanelResources
    {
        public static string Advanced { get { return "Advanced"; } }

        public static string AlignADCMessage { get { return "AlignADCMessage"; } }

        public static string AlignCurrentSystemGainMessage { get { return "AlignCurrentSystemGainMessage"; } }

        public static string AlignDiagnosticsMessage { get { return "AlignDiagnosticsMessage"; } }

        public static string AlignIFMessage { get { return "AlignIFMessage"; } }

        public static string AlignIfFlatnessMessage { get { return "AlignIfFlatnessMessage"; } }

        public static string AlignLOMessage { get { return "AlignLOMessage"; } }

        public static string AlignLoPhaseNoiseMessage { get { return "AlignLoPhaseNoiseMessage"; } }

        public static string AlignNowAllButRfMessage { get { return "AlignNowAllButRfMessage"; } }

        public static string AlignNowAllMessage { get { return "AlignNowAllMessage"; } }

        public static string AlignNowExtMixerMessage { get { return "AlignNowExtMixerMessage"; } }

        public static string AlignNowRfMessage { get { return "AlignNowRfMessage"; } }

        public static string AlignmentStatistics { get { return "AlignmentStatistics"; } }

        public static string Alignments { get { return "Alignments"; } }

        public static string AutoAlign { get { return "AutoAlign"; } }

        public static string AutoAlignAlertsMessage { get { return "AutoAlignAlertsMessage"; } }

        public static string AutoAlignAllButRfMessage { get { return "AutoAlignAllButRfMessage"; } }

        public static string AutoAlignMessage { get { return "AutoAlignMessage"; } }

        public static string BackupOrRestoreAlignData { get { return "BackupOrRestoreAlignData"; } }

        public static string CharClockConnectCable { get { return "CharClockConnectCable"; } }

        public static string CharClockDisconnectCableAndExit { get { return "CharClockDisconnectCableAndExit"; } }

        public static string ConfigureApplications { get { return "ConfigureApplications"; } }

        public static string Controller { get { return "Controller"; } }

        public static string CurrentConditions { get { return "CurrentConditions"; } }

        public static string Diagnostics { get { return "Diagnostics"; } }

        public static string Disabled { get { return "Disabled"; } }

        public static string Enabled { get { return "Enabled"; } }

        public static string EnterServicePasscodeMessage { get { return "EnterServicePasscodeMessage"; } }

        public static string FileName { get { return "FileName"; } }

        public static string FpgaConfigurationTitle { get { return "FpgaConfigurationTitle"; } }

        public static string FpgaCurrentlyLoaded { get { return "FpgaCurrentlyLoaded"; } }

        public static string FpgaLimitedSpace { get { return "FpgaLimitedSpace"; } }

        public static string FpgaLimitedSummary { get { return "FpgaLimitedSummary"; } }

        public static string FpgaLoad { get { return "FpgaLoad"; } }

        public static string FpgaLoadExplanation { get { return "FpgaLoadExplanation"; } }

        public static string FpgaLoadPreference { get { return "FpgaLoadPreference"; } }

        public static string FpgaUnlicensedLoaded { get { return "FpgaUnlicensedLoaded {0} {1}"; } }

        public static string FpgaUpdateUtilityLaunched { get { return "FpgaUpdateUtilityLaunched"; } }

        public static string GPIB { get { return "GPIB"; } }

        public static string GpibControllerDisableMessage { get { return "GpibControllerDisableMessage"; } }

        public static string History { get { return "History"; } }

        public static string IOConfig { get { return "IOConfig"; } }

        public static string ImmediateActions { get { return "ImmediateActions"; } }

        public static string InvalidPasscodeMessage { get { return "InvalidPasscodeMessage"; } }

        public static string Licensing { get { return "Licensing"; } }

        public static string LxiLanMessage { get { return "LxiLanMessage"; } }

        public static string LxiLanResetWarning { get { return "LxiLanResetWarning"; } }

        public static string ModeMeasView { get { return "ModeMeasView"; } }

        public static string ModePreset { get { return "ModePreset"; } }

        public static string Passcode { get { return "Passcode"; } }

        public static string PasswordChanged { get { return "PasswordChanged"; } }

        public static string PasswordReset { get { return "PasswordReset"; } }

        public static string PowerOn { get { return "PowerOn"; } }

        public static string PowerOnApplication { get { return "PowerOnApplication"; } }

        public static string RestoreDefaults1 { get { return "RestoreDefaults1"; } }

        public static string ScpiLanTitle { get { return "ScpiLanTitle"; } }

        public static string Security { get { return "Security"; } }

        public static string Service { get { return "Service"; } }

        public static string ServiceControlsMessage { get { return "ServiceControlsMessage"; } }

        public static string SetPassword { get { return "SetPassword"; } }

        public static string SetTimebaseDACMessage { get { return "SetTimebaseDACMessage"; } }

        public static string SourceWaitingForTrigger { get { return "SourceWaitingForTrigger"; } }

        public static string Status { get { return "Status"; } }

        public static string SystemIdnMessage { get { return "SystemIdnMessage {0} {1} {2} {3} {4}"; } }

        public static string SystemIdnResponse { get { return "SystemIdnResponse"; } }

        public static string TimebaseDAC { get { return "TimebaseDAC"; } }

        public static string TimebaseDacChangedButNoSavedMessage { get { return "TimebaseDacChangedButNoSavedMessage"; } }

        public static string USB { get { return "USB"; } }

        public static string UserInterface { get { return "UserInterface"; } }

        public static string UserViewDirtyMessage { get { return "UserViewDirtyMessage"; } }

        public static string ViewResultRemoteMeasExecution { get { return "ViewResultRemoteMeasExecution"; } }

        public static string WaitingForAlignToolInput { get { return "WaitingForAlignToolInput"; } }

        public static string WebPasswordMessage { get { return "WebPasswordMessage"; } }

        public static string WebPasswordReset { get { return "WebPasswordReset"; } }

        public static string XsaClosing { get { return "XsaClosing"; } }

        // Texts as methods, so callers can pass them as Func<string>.
        public static class Methods
        {
            public static string ADC() { return "ADC"; }

            public static string Advanced() { return "Advanced"; }

            public static string Alert() { return "Alert"; }

            public static string AlignCharacterizeNoiseFloorMessage() { return "AlignCharacterizeNoiseFloorMessage"; }

            public static string AlignCharacterizePreselMessage() { return "AlignCharacterizePreselMessage"; }

            public static string AlignCharacterizeRefMessage() { return "AlignCharacterizeRefMessage"; }

            public static string AlignNow() { return "AlignNow"; }

            public static string AlignNowAll() { return "AlignNowAll"; }

            public static string AlignNowAllButRf() { return "AlignNowAllButRf"; }

            public static string AlignNowExtMixer() { return "AlignNowExtMixer"; }

            public static string AlignNowRf() { return "AlignNowRf"; }

            public static string AlignTimebaseDacCalMessage() { return "AlignTimebaseDacCalMessage"; }

            public static string AlignTimebaseDacMessage() { return "AlignTimebaseDacMessage"; }

            public static string Alignments() { return "Alignments"; }

            public static string All() { return "All"; }

            public static string AllButRF() { return "AllButRF"; }

            public static string AllOff() { return "AllOff"; }

            public static string Annotations() { return "Annotations"; }

            public static string AssemblyName() { return "AssemblyName"; }

            public static string AutoAlign() { return "AutoAlign"; }

            public static string AutomatedFPTest() { return "AutomatedFPTest"; }

            public static string Back() { return "Back"; }

            public static string Backlight() { return "Backlight"; }

            public static string BackupOrRestoreAlignData1() { return "BackupOrRestoreAlignData1"; }

            public static string CharacterizeClock2() { return "CharacterizeClock2"; }

            public static string CharacterizeNoiseFloor() { return "CharacterizeNoiseFloor"; }

            public static string CharacterizePreselector() { return "CharacterizePreselector"; }

            public static string CurrentIdnHeader() { return "CurrentIdnHeader"; }

            public static string CurrentSystemGain() { return "CurrentSystemGain"; }

            public static string CurrentTimebaseDacHeader() { return "CurrentTimebaseDacHeader"; }

            public static string DeleteAllButThisScreen() { return "DeleteAllButThisScreen"; }

            public static string DeleteThisScreen() { return "DeleteThisScreen"; }

            public static string DescriptionColumnHeader() { return "DescriptionColumnHeader"; }

            public static string DeviceClearOnDisconnect() { return "DeviceClearOnDisconnect"; }

            public static string DisplayControlSize() { return "DisplayControlSize"; }

            public static string DisplayTheme() { return "DisplayTheme"; }

            public static string FpgaConfigurationTitle() { return "FpgaConfigurationTitle"; }

            public static string FpgaLoad() { return "FpgaLoad"; }

            public static string FpgaSelected() { return "FpgaSelected"; }

            public static string FrontPanelDisplayTest() { return "FrontPanelDisplayTest"; }

            public static string FrontPanelKeyTest() { return "FrontPanelKeyTest"; }

            public static string FrontPanelSf1Message() { return "FrontPanelSf1Message"; }

            public static string FrontPanelTouchTest() { return "FrontPanelTouchTest"; }

            public static string FullModePreset() { return "FullModePreset"; }

            public static string GPIB() { return "GPIB"; }

            public static string GpibAddress1() { return "GpibAddress1"; }

            public static string GpibController1() { return "GpibController1"; }

            public static string HardwareId() { return "HardwareId"; }

            public static string HardwareInformation() { return "HardwareInformation"; }

            public static string HardwareStatistics() { return "HardwareStatistics"; }

            public static string HelpFileGenerator() { return "HelpFileGenerator"; }

            public static string HiSlipServerDeviceFormat() { return "HiSlipServerDeviceFormat {0}"; }

            public static string HideScreenTabsFullScreen() { return "HideScreenTabsFullScreen"; }

            public static string Hints() { return "Hints"; }

            public static string IFFlatness() { return "IFFlatness"; }

            public static string IFTitle() { return "IFTitle"; }

            public static string IOConfig() { return "IOConfig"; }

            public static string InputOutput() { return "InputOutput"; }

            public static string InputOutputPreset() { return "InputOutputPreset"; }

            public static string LOPhaseNoiseAdj() { return "LOPhaseNoiseAdj"; }

            public static string LOTitle() { return "LOTitle"; }

            public static string LXI() { return "LXI"; }

            public static string LastState() { return "LastState"; }

            public static string LocalSettings() { return "LocalSettings"; }

            public static string Login() { return "Login"; }

            public static string LxiInformation() { return "LxiInformation"; }

            public static string LxiLanReset() { return "LxiLanReset"; }

            public static string MaterialRevsion() { return "MaterialRevsion"; }

            public static string MeasSwitch() { return "MeasSwitch"; }

            public static string MenuPanelPosition() { return "MenuPanelPosition"; }

            public static string MenuPanelTabs() { return "MenuPanelTabs"; }

            public static string Misc() { return "Misc"; }

            public static string ModeAndInputOutputDefaults1() { return "ModeAndInputOutputDefaults1"; }

            public static string ModeMeasViewSelector() { return "ModeMeasViewSelector"; }

            public static string ModePreset() { return "ModePreset"; }

            public static string NameDescription() { return "NameDescription"; }

            public static string NewPassword() { return "NewPassword"; }

            public static string Next() { return "Next"; }

            public static string NumericEntryAutoOpen() { return "NumericEntryAutoOpen"; }

            public static string OFRevision() { return "OFRevision"; }

            public static string OldPassword() { return "OldPassword"; }

            public static string Option() { return "Option"; }

            public static string OptionVersion() { return "OptionVersion"; }

            public static string PartNumber() { return "PartNumber"; }

            public static string Passcode() { return "Passcode"; }

            public static string PowerOn() { return "PowerOn"; }

            public static string PowerOnApplication1() { return "PowerOnApplication1"; }

            public static string PowerOnState() { return "PowerOnState"; }

            public static string QuickSaveMode() { return "QuickSaveMode"; }

            public static string RestoreAlignDefaults() { return "RestoreAlignDefaults"; }

            public static string RestoreAlignDefaults1() { return "RestoreAlignDefaults1"; }

            public static string RestoreAlignmentMessage() { return "RestoreAlignmentMessage"; }

            public static string RestoreAllMessage() { return "RestoreAllMessage"; }

            public static string RestoreDefaultsAllModes() { return "RestoreDefaultsAllModes"; }

            public static string RestoreIOConfigDefaults() { return "RestoreIOConfigDefaults"; }

            public static string RestoreInputOutputMessage() { return "RestoreInputOutputMessage"; }

            public static string RestoreIoConfigMessage() { return "RestoreIoConfigMessage"; }

            public static string RestoreMiscMessage() { return "RestoreMiscMessage"; }

            public static string RestoreModeDefault2lines() { return "RestoreModeDefault2lines"; }

            public static string RestorePowerOnDefaults1() { return "RestorePowerOnDefaults1"; }

            public static string RestorePowerOnMessage() { return "RestorePowerOnMessage"; }

            public static string RestoreScreenDefaults() { return "RestoreScreenDefaults"; }

            public static string RestoreSecurityDefaults() { return "RestoreSecurityDefaults"; }

            public static string RestoreUiDefaults() { return "RestoreUiDefaults"; }

            public static string RestoreUserInterfaceMessage() { return "RestoreUserInterfaceMessage"; }

            public static string RetypeNewPassword() { return "RetypeNewPassword"; }

            public static string Revision() { return "Revision"; }

            public static string SCPI() { return "SCPI"; }

            public static string SF2InstalledMessage() { return "SF2InstalledMessage"; }

            public static string Save() { return "Save"; }

            public static string SaveUserPreset1() { return "SaveUserPreset1"; }

            public static string ScpiSocketPortFormat() { return "ScpiSocketPortFormat {0}"; }

            public static string ScpiTelnetPortFormat() { return "ScpiTelnetPortFormat {0}"; }

            public static string ScreenName() { return "ScreenName"; }

            public static string ScreenTabs() { return "ScreenTabs"; }

            public static string SecurityMessage() { return "SecurityMessage"; }

            public static string SerialNumber() { return "SerialNumber"; }

            public static string Set() { return "Set"; }

            public static string SetDefault() { return "SetDefault"; }

            public static string SetDefaultUserIdn() { return "SetDefaultUserIdn"; }

            public static string ShowAlignmentStatistics1() { return "ShowAlignmentStatistics1"; }

            public static string ShowBindingErrorList() { return "ShowBindingErrorList"; }

            public static string ShowHardwareStatistics() { return "ShowHardwareStatistics"; }

            public static string ShowObjectTracker() { return "ShowObjectTracker"; }

            public static string ShowSoftware() { return "ShowSoftware"; }

            public static string SiclServerDeviceFormat() { return "SiclServerDeviceFormat {0}"; }

            public static string Sliders() { return "Sliders"; }

            public static string SoftwareAssemblyDescription() { return "SoftwareAssemblyDescription"; }

            public static string SoftwareAssemblyName() { return "SoftwareAssemblyName"; }

            public static string SoftwareAssemblyVersion() { return "SoftwareAssemblyVersion"; }

            public static string SoftwareLicense() { return "SoftwareLicense"; }

            public static string SoftwareSupportInformation() { return "SoftwareSupportInformation"; }

            public static string StartLogging() { return "StartLogging"; }

            public static string StopLogging() { return "StopLogging"; }

            public static string SwSupportExpDateColHeader() { return "SwSupportExpDateColHeader"; }

            public static string System() { return "System"; }

            public static string SystemIdnResponseSingle() { return "SystemIdnResponseSingle"; }

            public static string SystemInformation() { return "SystemInformation"; }

            public static string Tests() { return "Tests"; }

            public static string TimebaseDAC() { return "TimebaseDAC"; }

            public static string Tools() { return "Tools"; }

            public static string Touch() { return "Touch"; }

            public static string TwoSreenOrientation() { return "TwoSreenOrientation"; }

            public static string UpdateHelpFile() { return "UpdateHelpFile"; }

            public static string UsbWriteProtect() { return "UsbWriteProtect"; }

            public static string UserIdn() { return "UserIdn"; }

            public static string UserInterface() { return "UserInterface"; }

            public static string UserPreset() { return "UserPreset"; }

            public static string UserPresetAllModes() { return "UserPresetAllModes"; }

            public static string UserValue() { return "UserValue"; }

            public static string VerboseScpi() { return "VerboseScpi"; }

            public static string VisibleAlign() { return "VisibleAlign"; }

            public static string WebPasswordReset() { return "WebPasswordReset"; }
        }
    }
}
