// Stand-in for the UI framework's search, print and screen-capture services
// (Keysight.XFramework.Presentation.Hosts). Rendering the screen needs WPF, so the capture only
// records the request.
namespace Keysight.XFramework.Presentation.Hosts
{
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

        public int CaptureCount { get; private set; }

        public BitmapFrame CapturedBitmap
        {
            get { return (BitmapFrame)m_capturedBitmap; }
        }

        public void CaptureScreen()
        {
            CaptureCount++;
            m_capturedBitmap = null;
        }
    }
}
