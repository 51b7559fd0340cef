/*
 * A View whose constructor only calls InitializeComponent, which loads the elements declared in
 * its XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for PresetPanelView.xaml
    /// </summary>
    public partial class PresetPanelView : View
    {
        public PresetPanelView()
        {
            InitializeComponent();
        }
    }
}
