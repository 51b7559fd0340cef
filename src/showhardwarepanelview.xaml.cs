namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ShowHardwarePanelView.xaml
    /// </summary>
    public partial class ShowHardwarePanelView
    {
        /// <summary>
        /// Constructor body is empty; content comes from the scroll viewer named in the XAML.
        /// </summary>
        public ShowHardwarePanelView()
        {
        }
    }
}
