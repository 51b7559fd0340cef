// Stand-in for the UI framework's skin types (Keysight.XFramework.Presentation.Infrastructure).
namespace Keysight.XFramework.Presentation.Infrastructure
{
    public enum SkinColor
    {
        Color,
        Greyscale,
        Dark,
    }

    public enum SkinSize
    {
        Normal,
        Large,
    }

    public interface ISkin
    {
        SkinColor Color { get; }

        string Name { get; }

        void Load();
    }
}
