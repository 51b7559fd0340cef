using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for ModeMeasurementSelectorView.xaml
    /// </summary>
    public partial class ModeMeasurementSelectorView
    {
        /// <summary>
        /// Loads the XAML, which declares the dialog with the view, user-view, measurement and
        /// application lists.
        /// </summary>
        public ModeMeasurementSelectorView()
        {
            InitializeComponent();
        }

    }
}
