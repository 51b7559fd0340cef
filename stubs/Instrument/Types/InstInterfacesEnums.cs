// Stand-in for the instrument core's interface enums (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    public enum PresetType
    {
        FullPreset,
        ModePreset,
        UserPreset,
        UserpresetOff,
        UserPresetAllModes,
        Factory,
        PowerOn,
        All,
        Align,
        Alignments,
        InputOuptut,
        InputOutputPreset,
        IOconfiguration,
        ResetAndClearIOConfig,
        Misc,
        System,
        UserInterface,
        RestoreAllModeDefaults,
        RestoreAllUIDefaultValues,
        RestoreModeDefault,
        RestoreScreenDefaults
    }

    public enum DiagRuntimeCategory
    {
        TIME,
        HOST,
        Custom
    }
}
