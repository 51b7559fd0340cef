/*
 * A View whose only code is a constructor that builds its XAML-declared elements through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ShowAlignStatsPanelView.xaml
    /// </summary>
    public partial class ShowAlignStatsPanelView : View
    {
        public ShowAlignStatsPanelView()
        {
            InitializeComponent();
        }
    }
}
