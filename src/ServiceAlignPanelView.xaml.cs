/*
 * A framework View with no code beyond InitializeComponent, which loads the layout declared in the
 * matching XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ServiceAlignPanelView.xaml
    /// </summary>
    public partial class ServiceAlignPanelView : View
    {
        public ServiceAlignPanelView()
        {
            InitializeComponent();
        }
    }
}
