// Stand-in for the UI framework's skin (Keysight.XFramework.Controls.Skin): a WPF resource
// dictionary that knows its colour or name and loads its content once when asked.
namespace Keysight.XFramework.Controls
{
    using System.Windows;

    using Keysight.XFramework.Presentation.Infrastructure;

    public class Skin : ResourceDictionary, ISkin
    {
        public Skin(SkinColor color)
        {
            Color = color;
        }

        public Skin(string name)
        {
            Name = name;
        }

        public SkinColor Color { get; private set; }

        public string Name { get; private set; }

        /// <summary>The folder that the skin's content was loaded from.</summary>
        public string Folder { get; private set; }

        public void Load()
        {
            Initialize();
        }

        protected virtual void Initialize()
        {
        }

        protected void LoadComponent(string folder)
        {
            Folder = folder;
        }
    }
}
