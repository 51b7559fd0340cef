using System;
using System.IO;
using System.Windows.Media.Imaging;
using Agilent.SA.InstInterfaces;
using Keysight.XFramework.Common;

namespace Xsa.Presentation.Infrastructure
{
    /// <summary>
    /// The save/recall service of the WPF host: besides the core's ISaveRecallService it writes
    /// captured screen images.
    /// </summary>
    public class SaveRecallServiceWpf : ISaveRecallServiceWpf, IDisposable
    {
        private ServiceContext _serviceContext;

        public SaveRecallServiceWpf(ServiceContext serviceContext)
        {
            _serviceContext = serviceContext;
        }

        /// <summary>
        /// Gives the path itself when no file is there yet, otherwise the first free path with a
        /// number after the name: "Screen.png" gives "Screen_0001.png", then "Screen_0002.png".
        /// </summary>
        public string GetUniqueFilePath(string filePath)
        {
            string directory = Path.GetDirectoryName(filePath);
            string name = Path.GetFileNameWithoutExtension(filePath);
            string extension = Path.GetExtension(filePath);
            string uniquePath = filePath;
            for (int number = 1; File.Exists(uniquePath); number++)
            {
                uniquePath = Path.Combine(directory, string.Format("{0}_{1:D4}{2}", name, number, extension));
            }
            return uniquePath;
        }

        /// <summary>
        /// Writes the image to the file, in the format its extension names (PNG by default); with
        /// unique set, to the first free path, which is handed back. Errors are handed back in
        /// exception, not thrown.
        /// </summary>
        public void SaveScreenImageToFile(BitmapFrame image, ref string path, bool unique, out Exception exception)
        {
            exception = null;
            try
            {
                if (unique)
                {
                    path = GetUniqueFilePath(path);
                }
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    Save(CreateEncoder(Path.GetExtension(path)), image, stream);
                }
            }
            catch (Exception e)
            {
                exception = e;
            }
        }

        /// <summary>
        /// Writes the image to the stream as PNG. Errors are handed back in exception, not thrown.
        /// </summary>
        public void SaveScreenImageToStream(BitmapFrame image, Stream stream, out Exception exception)
        {
            exception = null;
            try
            {
                Save(new PngBitmapEncoder(), image, stream);
            }
            catch (Exception e)
            {
                exception = e;
            }
        }

        public void Dispose()
        {
            _serviceContext = null;
        }

        private static BitmapEncoder CreateEncoder(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".bmp":
                    return new BmpBitmapEncoder();
                case ".jpg":
                case ".jpeg":
                    return new JpegBitmapEncoder();
                case ".gif":
                    return new GifBitmapEncoder();
                default:
                    return new PngBitmapEncoder();
            }
        }

        private static void Save(BitmapEncoder encoder, BitmapFrame image, Stream stream)
        {
            encoder.Frames.Add(image);
            encoder.Save(stream);
        }
    }
}
