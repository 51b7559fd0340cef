/*
 * Code-behind whose single constructor calls InitializeComponent, so everything this View shows
 * comes from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for TimebaseDacPanelView.xaml
    /// </summary>
    public partial class TimebaseDacPanelView : View
    {
        public TimebaseDacPanelView()
        {
            InitializeComponent();
        }
    }
}
