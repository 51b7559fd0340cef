/*
 * Code-behind for a framework View; its constructor only calls InitializeComponent, which builds
 * the elements declared in the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for AdvancedPanelView.xaml
    /// </summary>
    public partial class AdvancedPanelView : View
    {
        public AdvancedPanelView()
        {
            InitializeComponent();
        }
    }
}
