namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ShowHardwarePanelView.xaml
    /// </summary>
    public partial class ShowHardwarePanelView
    {
        /// <summary>
        /// Loads the XAML; content comes from the scroll viewer named in it.
        /// </summary>
        public ShowHardwarePanelView()
        {
            InitializeComponent();
        }
    }
}
