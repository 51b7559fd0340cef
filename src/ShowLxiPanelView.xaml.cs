/*
 * A framework View whose constructor only calls InitializeComponent to load its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ShowLxiPanelView.xaml
    /// </summary>
    public partial class ShowLxiPanelView : View
    {
        public ShowLxiPanelView()
        {
            InitializeComponent();
        }
    }
}
