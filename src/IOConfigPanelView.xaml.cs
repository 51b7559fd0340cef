/*
 * A framework View with only a constructor, which calls InitializeComponent so that the
 * XAML-declared content is created.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for IOConfigPanelView.xaml
    /// </summary>
    public partial class IOConfigPanelView : View
    {
        public IOConfigPanelView()
        {
            InitializeComponent();
        }
    }
}
