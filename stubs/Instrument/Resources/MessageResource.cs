// Stand-in for the instrument core's message text catalog (Agilent.SA.Application.MessageResource).
namespace Agilent.SA.Application
{
    // Each text is the member's own name; the warnings that callers format with a line break carry {0}.
    public static class MessageResource
    {
        public static string MsgAlignAlertWarn { get { return "MsgAlignAlertWarn {0}"; } }

        public static string MsgAnalyzerRemote { get { return "MsgAnalyzerRemote"; } }

        public static string MsgAnalyzerRemoteEsc { get { return "MsgAnalyzerRemoteEsc {0}"; } }

        public static string MsgAreYouSure { get { return "MsgAreYouSure"; } }

        public static string MsgDefaultAllWarn { get { return "MsgDefaultAllWarn {0}"; } }

        public static string MsgDeleteAllButOneScreen { get { return "MsgDeleteAllButOneScreen {0}"; } }

        public static string MsgDeleteScreen { get { return "MsgDeleteScreen {0}"; } }

        public static string MsgDisplayEnableDisable { get { return "MsgDisplayEnableDisable {0}"; } }

        public static string MsgFullModePresetWarn { get { return "MsgFullModePresetWarn {0}"; } }

        public static string MsgLocalLockout { get { return "MsgLocalLockout {0}"; } }

        public static string MsgRestoreAlignmentWarn { get { return "MsgRestoreAlignmentWarn {0}"; } }

        public static string MsgRestoreAllModeDefaultWarn { get { return "MsgRestoreAllModeDefaultWarn {0}"; } }

        public static string MsgRestoreInputOutputWarn { get { return "MsgRestoreInputOutputWarn {0}"; } }

        public static string MsgRestoreIoConfigWarn { get { return "MsgRestoreIoConfigWarn {0}"; } }

        public static string MsgRestoreMiscWarn { get { return "MsgRestoreMiscWarn {0}"; } }

        public static string MsgRestoreModeWarn { get { return "MsgRestoreModeWarn {0}"; } }

        public static string MsgRestorePonWarn { get { return "MsgRestorePonWarn {0}"; } }

        public static string MsgRestoreUiWarn { get { return "MsgRestoreUiWarn {0}"; } }

        public static string MsgScreenNameCannotbeEmpty { get { return "MsgScreenNameCannotbeEmpty"; } }

        public static string MsgScreenNameInUse { get { return "MsgScreenNameInUse"; } }

        public static string MsgScreenWarn { get { return "MsgScreenWarn {0}"; } }

        public static string MsgTouchscreenOff { get { return "MsgTouchscreenOff"; } }

        public static string MsgTouchscreenOn { get { return "MsgTouchscreenOn"; } }

        public static string MsgUserViewNameCannotbeEmpty { get { return "MsgUserViewNameCannotbeEmpty"; } }

        public static string MsgVsaLaunch { get { return "MsgVsaLaunch"; } }
    }
}
