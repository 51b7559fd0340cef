// Stand-in for the UI framework's host display settings (Keysight.XFramework.Presentation.Hosts and
// .Infrastructure): screen mode, hosting environment, control size, panel sides, printer capture
// theme, and the display's DPI.
namespace Keysight.XFramework.Presentation.Hosts
{
    public enum HostScreenMode
    {
        Primary,
        FullScreen,
        SizedToContent,
    }

    public enum HostingEnviroment
    {
        Desktop,
        Machine,
        Embedded,
        AppHost,
        ControlHost,
    }

    public enum DisplayControlSize
    {
        DefaultSize,
        UxaSize,
        Standard = DefaultSize,
    }

    /// <summary>The printer settings kept under the system setting "PrinterSettings".</summary>
    public class XPrinterSettings
    {
        public XPrinterSettings()
        {
            CaptureSkinColor = Infrastructure.ScreenCaptureTheme.Color;
        }

        public Infrastructure.ScreenCaptureTheme CaptureSkinColor { get; set; }
    }

    /// <summary>
    /// The display's resolution. There is no display to measure here, so the physical DPI is the
    /// standard 96 DPI times the system scaling, whatever the screen mode and environment; a test
    /// may set the scaling.
    /// </summary>
    public static class GraphicsInfo
    {
        public const double StandardDpi = 96.0;

        static GraphicsInfo()
        {
            SystemScaling = 1.0;
        }

        public static double SystemScaling { get; set; }

        public static double DeterminePhysicalDpi(HostScreenMode screenMode, HostingEnviroment environment)
        {
            return StandardDpi * SystemScaling;
        }
    }
}

namespace Keysight.XFramework.Presentation.Infrastructure
{
    public enum RightLeft
    {
        Right,
        Left,
    }

    /// <summary>The colours of a screen capture; the same choices as the skins.</summary>
    public enum ScreenCaptureTheme
    {
        Color,
        Greyscale,
        Dark,
    }
}
