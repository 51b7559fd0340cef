// Stand-in for the UI framework's search, print and screen-capture services
// (Keysight.XFramework.Presentation.Hosts). The capture renders the main window, which needs WPF:
// built, not run here.
namespace Keysight.XFramework.Presentation.Hosts
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation.Infrastructure;

    public class SearchManager : ServiceBase
    {
        public SearchManager(ServiceContext serviceContext) : base(serviceContext)
        {
        }
    }

    public class PrintManager : ServiceBase
    {
        public PrintManager(ServiceContext serviceContext) : base(serviceContext)
        {
        }
    }

    public class ScreenCaptureManager : ServiceBase
    {
        // Kept as object so that the class loads where PresentationCore does not.
        private object m_capturedBitmap;

        public ScreenCaptureManager(ServiceContext serviceContext) : base(serviceContext)
        {
        }

        public SkinColor CaptureSkin { get; set; }

        public SkinColor CurrentSkin { get; set; }

        public BitmapFrame CapturedBitmap
        {
            get { return (BitmapFrame)m_capturedBitmap; }
        }

        /// <summary>Renders the application's main window to a bitmap and keeps it as <see cref="CapturedBitmap"/>.</summary>
        public void CaptureScreen()
        {
            m_capturedBitmap = null;
            Window window = Application.Current.MainWindow;
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)window.ActualWidth, (int)window.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(window);
            m_capturedBitmap = BitmapFrame.Create(bitmap);
        }
    }
}
