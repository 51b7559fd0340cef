/*
 * Constructing this View runs InitializeComponent, which builds the elements its XAML declares;
 * the class holds no other code.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for HardwareStatsPanelView.xaml
    /// </summary>
    public partial class HardwareStatsPanelView : View
    {
        public HardwareStatsPanelView()
        {
            InitializeComponent();
        }
    }
}
