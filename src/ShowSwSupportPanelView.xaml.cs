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
        /// Loads the XAML, which declares the view content.
        /// </summary>
        public ShowSwSupportPanelView()
        {
            InitializeComponent();
        }
    }
}
