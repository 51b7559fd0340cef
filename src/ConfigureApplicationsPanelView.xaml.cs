/*
 * A framework View whose constructor only runs InitializeComponent, so its layout and controls all
 * come from the matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ConfigureApplicationsPanelView.xaml
    /// </summary>
    public partial class ConfigureApplicationsPanelView : View
    {
        public ConfigureApplicationsPanelView()
        {
            InitializeComponent();
        }
    }
}
