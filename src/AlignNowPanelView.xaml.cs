/*
 * A framework View with no logic of its own: constructing it calls InitializeComponent to load the
 * elements its XAML declares.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for AlignNowPanelView.xaml
    /// </summary>
    public partial class AlignNowPanelView : View
    {
        public AlignNowPanelView()
        {
            InitializeComponent();
        }
    }
}
