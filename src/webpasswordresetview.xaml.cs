namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for WebPasswordResetView.xaml
    /// </summary>
    public partial class WebPasswordResetView
    {
        /// <summary>
        /// Constructor body is empty; the password group is declared in the XAML.
        /// </summary>
        public WebPasswordResetView()
        {
        }
    }
}
