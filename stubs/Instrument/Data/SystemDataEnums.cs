// Stand-in for the instrument core's enums of system data parameters that no caller names (Agilent.SA.Types).
namespace Agilent.SA.Types
{
    // When an alignment alert is raised ("Alert Mode").
    public enum AlignAlertMode
    {
        TimeAndTemperature,
        Day,
        Week,
        None
    }

    // Modes by SCPI name ("PowerOn Mode").
    public enum InstrumentMode
    {
        SA,
        BASIC,
        VSA,
        PNOISE,
        NFIGURE,
        EMI,
        WCDMA,
        LTE,
        WLAN
    }
}
