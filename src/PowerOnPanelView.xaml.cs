/*
 * Framework View code-behind: constructing it calls InitializeComponent, and all other content
 * comes from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for PowerOnPanelView.xaml
    /// </summary>
    public partial class PowerOnPanelView : View
    {
        public PowerOnPanelView()
        {
            InitializeComponent();
        }
    }
}
