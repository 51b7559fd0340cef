/*
 * Code-behind with no behaviour beyond InitializeComponent, which loads the controls declared in
 * this View's XAML when it is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for DiagnosticsPanelView.xaml
    /// </summary>
    public partial class DiagnosticsPanelView : View
    {
        public DiagnosticsPanelView()
        {
            InitializeComponent();
        }
    }
}
