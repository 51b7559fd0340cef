/*
 * The View that LicensingPanelViewModel names in its View attribute; its constructor only loads
 * the XAML content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for LicensingPanelView.xaml
    /// </summary>
    public partial class LicensingPanelView : View
    {
        public LicensingPanelView()
        {
            InitializeComponent();
        }
    }
}
