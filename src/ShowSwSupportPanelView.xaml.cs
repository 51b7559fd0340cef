using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ShowSwSupportPanelView.xaml
    /// </summary>
    public partial class ShowSwSupportPanelView : View
    {
        /// <summary>
        /// Empty constructor; the view content is declared in its XAML.
        /// </summary>
        public ShowSwSupportPanelView()
        {
        }
    }
}
