/*
 * A framework View with only a constructor, which loads its XAML content via InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for UsbPanelView.xaml
    /// </summary>
    public partial class UsbPanelView : View
    {
        public UsbPanelView()
        {
            InitializeComponent();
        }
    }
}
