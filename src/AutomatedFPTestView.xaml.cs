/*
 * A framework View whose only code loads its XAML content through InitializeComponent; what it
 * shows is set in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for AutomatedFPTestView.xaml
    /// </summary>
    public partial class AutomatedFPTestView : View
    {
        public AutomatedFPTestView()
        {
            InitializeComponent();
        }
    }
}
