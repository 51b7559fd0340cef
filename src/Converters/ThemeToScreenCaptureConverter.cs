using Keysight.SA.Data;
using Keysight.XFramework.Presentation.Infrastructure;

namespace Xsa.Presentation.Converters
{
    public static class ThemeToScreenCaptureConverter
    {
        /// <summary>
        /// Gives the screen-capture theme that matches a UI theme (the "PrintTheme" parameter).
        /// </summary>
        public static ScreenCaptureTheme ConvertTheme(UiTheme theme)
        {
            switch (theme)
            {
                case UiTheme.Color:
                    return ScreenCaptureTheme.Color;
                case UiTheme.Greyscale:
                    return ScreenCaptureTheme.Greyscale;
                case UiTheme.Dark:
                default:
                    return ScreenCaptureTheme.Dark;
            }
        }

        /// <summary>
        /// Gives the UI theme that matches a screen-capture theme (the printer settings).
        /// </summary>
        public static UiTheme ConvertScreenCapture(ScreenCaptureTheme theme)
        {
            switch (theme)
            {
                case ScreenCaptureTheme.Color:
                    return UiTheme.Color;
                case ScreenCaptureTheme.Greyscale:
                    return UiTheme.Greyscale;
                case ScreenCaptureTheme.Dark:
                default:
                    return UiTheme.Dark;
            }
        }
    }
}
