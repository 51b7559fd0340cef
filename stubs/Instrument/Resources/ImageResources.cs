// Stand-in for the instrument core's image catalog (Agilent.SA.Application.ResourceCatalog.ImageResources).
namespace Agilent.SA.Application.ResourceCatalog
{
    using System.Drawing;

    // Each image is a small blank bitmap whose Tag holds the member's own name.
    public static class ImageResources
    {
        public static Bitmap CharRefClock_PortsConnected
        {
            get { return Create("CharRefClock_PortsConnected"); }
        }

        public static Bitmap CharRefClock_Disconnected
        {
            get { return Create("CharRefClock_Disconnected"); }
        }

        private static Bitmap Create(string name)
        {
            return new Bitmap(1, 1) { Tag = name };
        }
    }
}
