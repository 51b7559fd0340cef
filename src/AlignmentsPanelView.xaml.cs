/*
 * Holds only a constructor that calls InitializeComponent, so everything this View shows comes
 * from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for AlignmentsPanelView.xaml
    /// </summary>
    public partial class AlignmentsPanelView : View
    {
        public AlignmentsPanelView()
        {
            InitializeComponent();
        }
    }
}
