// Stand-in for the instrument core's front panel service contract (Agilent.SA.InstInterfaces.IFrontPanelService).
namespace Agilent.SA.InstInterfaces
{
    using System;

    // Implemented by the host (SassiFrontPanelService) over the front panel device.
    public interface IFrontPanelService
    {
        bool Connected { get; }
        string KeyboardLayout { get; }
        bool Open();
        bool Close();
        void ReportActivity();
        DateTime GetLastActivity();
        bool SetRpgSamplePeriod(byte period_ms);
        bool SetBacklightBrightness(byte intensity_percent);
        bool SetBacklightEnable(bool enable);
        bool SetAlwaysReportAltInput(bool enable);
        bool SetLedsOn(byte leds);
    }
}
