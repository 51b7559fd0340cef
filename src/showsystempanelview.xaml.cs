using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ShowSystemPanelView.xaml
    /// </summary>
    public partial class ShowSystemPanelView
    {
        /// <summary>
        /// Loads the XAML; content comes from the scroll viewer named in it.
        /// </summary>
        public ShowSystemPanelView()
        {
            InitializeComponent();
        }
    }
}
