using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ShowSystemPanelView.xaml
    /// </summary>
    public partial class ShowSystemPanelView
    {
        /// <summary>
        /// Constructor body is empty; content comes from the scroll viewer named in the XAML.
        /// </summary>
        public ShowSystemPanelView()
        {
        }
    }
}
