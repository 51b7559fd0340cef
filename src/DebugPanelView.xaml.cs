/*
 * A View whose single constructor calls InitializeComponent to build the content that its XAML
 * markup declares.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for DebugPanelView.xaml
    /// </summary>
    public partial class DebugPanelView : View
    {
        public DebugPanelView()
        {
            InitializeComponent();
        }
    }
}
