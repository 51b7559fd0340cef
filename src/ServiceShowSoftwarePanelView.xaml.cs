/*
 * Code-behind for a framework View: the constructor calls InitializeComponent and does nothing
 * else, so the content is defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ServiceShowSoftwarePanelView.xaml
    /// </summary>
    public partial class ServiceShowSoftwarePanelView : View
    {
        public ServiceShowSoftwarePanelView()
        {
            InitializeComponent();
        }
    }
}
