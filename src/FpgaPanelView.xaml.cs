/*
 * A framework View whose constructor only calls InitializeComponent to create the elements from
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for FpgaPanelView.xaml
    /// </summary>
    public partial class FpgaPanelView : View
    {
        public FpgaPanelView()
        {
            InitializeComponent();
        }
    }
}
