/*
 * A framework View whose constructor only runs InitializeComponent to create its XAML-declared
 * elements.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ScpiLanPanelView.xaml
    /// </summary>
    public partial class ScpiLanPanelView : View
    {
        public ScpiLanPanelView()
        {
            InitializeComponent();
        }
    }
}
