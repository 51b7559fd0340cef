/*
 * Constructing this View calls InitializeComponent to build what its XAML declares; the class adds
 * no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for SecurityPanelView.xaml
    /// </summary>
    public partial class SecurityPanelView : View
    {
        public SecurityPanelView()
        {
            InitializeComponent();
        }
    }
}
