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
        /// Constructor body is empty; the dialog with the view, user-view, measurement and
        /// application lists is declared in the XAML.
        /// </summary>
        public ModeMeasurementSelectorView()
        {
        }

    }
}
