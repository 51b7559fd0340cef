// Stand-in for the instrument core's baseband IQ calibration helpers (Agilent.SA.Instrument.Shared.Utils.BbiqCalUtils).
namespace Agilent.SA.Instrument.Shared.Utils
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Media.Imaging;

    // Needs WPF (PresentationCore): kept apart so nothing else in this assembly loads it.
    public static class BbiqCalUtils
    {
        // Converts the bitmap through a PNG stream into a frozen WPF image.
        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
