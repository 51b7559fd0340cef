using System;
using System.IO;
using System.Windows.Media.Imaging;
using Agilent.SA.InstInterfaces;

namespace Xsa.Presentation.Infrastructure
{
    /// <summary>
    /// The save/recall service with the screen-image writing that needs WPF.
    /// </summary>
    public interface ISaveRecallServiceWpf : ISaveRecallService
    {
        void SaveScreenImageToFile(BitmapFrame image, ref string path, bool unique, out Exception exception);

        void SaveScreenImageToStream(BitmapFrame image, Stream stream, out Exception exception);
    }
}
