// Stand-in for the instrument core's shared enums (Agilent.SA.Types).
namespace Agilent.SA.Types
{
    public enum PowerOnType
    {
        Preset,
        UserPreset,
        LastState
    }

    public enum AutoAlignType
    {
        Off,
        On,
        All,
        Full,
        Partial,
        AligningExtMixer
    }

    public enum AutoAlignMode
    {
        All,
        AllButRF
    }

    public enum AlignTimebaseMode
    {
        Calibration,
        User
    }

    public enum FpgaLoadingChoices
    {
        None,
        FastSweepFPGA,
        TimeDomainScanFPGA
    }

    public enum IdnResponseType
    {
        Factory,
        Agilent,
        Spectrum,
        iBase,
        KeysightTechnologies,
        Custom
    }

    public enum Units
    {
        NoUnits
    }

    public enum BacklightState
    {
        On,
        Bright,
        Dim,
        Save
    }

    public enum QuickSaveType
    {
        User,
        Auto,
        Prompt
    }

    public enum TwoScreenOrientation
    {
        Top,
        Side
    }

    public enum SequenceMode
    {
        Off,
        On
    }

    // One type serves both spellings that callers use: the status history's entries
    // (ERROR, EVENT, STATUS) and the message line's types (Error, Warning, Info, Status).
    public enum StatusEntryType
    {
        ERROR,
        EVENT,
        STATUS,
        Error,
        Warning,
        Info,
        Status
    }
}
