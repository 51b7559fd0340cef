using Keysight.SA.Data;
using Keysight.XFramework.Presentation.Infrastructure;

namespace Xsa.Presentation.Converters
{
    public static class ThemeToSkinColorConverter
    {
        /// <summary>
        /// Gives the skin colour that shows the UI theme chosen in the "Themes" parameter.
        /// </summary>
        public static SkinColor ConvertTheme(UiTheme theme)
        {
            switch (theme)
            {
                case UiTheme.Color:
                    return SkinColor.Color;
                case UiTheme.Greyscale:
                    return SkinColor.Greyscale;
                case UiTheme.Dark:
                default:
                    return SkinColor.Dark;
            }
        }
    }
}
