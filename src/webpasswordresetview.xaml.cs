namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for WebPasswordResetView.xaml
    /// </summary>
    public partial class WebPasswordResetView
    {
        /// <summary>
        /// Loads the XAML, which declares the password group.
        /// </summary>
        public WebPasswordResetView()
        {
            InitializeComponent();
        }
    }
}
