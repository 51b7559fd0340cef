/*
 * A View whose constructor does nothing but call InitializeComponent to create the elements its
 * XAML declares.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for UserInterfacePanelView.xaml
    /// </summary>
    public partial class UserInterfacePanelView : View
    {
        public UserInterfacePanelView()
        {
            InitializeComponent();
        }
    }
}
