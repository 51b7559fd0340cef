/*
 * Constructing this View runs InitializeComponent, which creates the elements of its XAML; there
 * is no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for SystemIdnPanelView.xaml
    /// </summary>
    public partial class SystemIdnPanelView : View
    {
        public SystemIdnPanelView()
        {
            InitializeComponent();
        }
    }
}
