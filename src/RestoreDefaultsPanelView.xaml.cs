/*
 * Code-behind with nothing but a constructor that calls InitializeComponent, so this View's
 * controls all come from the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for RestoreDefaultsPanelView.xaml
    /// </summary>
    public partial class RestoreDefaultsPanelView : View
    {
        public RestoreDefaultsPanelView()
        {
            InitializeComponent();
        }
    }
}
