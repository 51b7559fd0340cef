using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ServicePanelView.xaml
    /// </summary>
    public partial class ServicePanelView
    {
        /// <summary>
        /// Loads the XAML part, which supplies the time-base DAC, service and
        /// scrolled advanced groups.
        /// </summary>
        public ServicePanelView()
        {
            InitializeComponent();
        }
    }
}
