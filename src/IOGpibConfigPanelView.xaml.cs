/*
 * Code-behind for a framework View: the constructor calls InitializeComponent and nothing more, so
 * all content comes from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for IOGpibConfigPanelView.xaml
    /// </summary>
    public partial class IOGpibConfigPanelView : View
    {
        public IOGpibConfigPanelView()
        {
            InitializeComponent();
        }
    }
}
