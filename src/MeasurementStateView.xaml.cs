using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for MeasurementStateView.xaml
    /// </summary>
    public partial class MeasurementStateView : View
    {
        /// <summary>
        /// Empty constructor; the result table is declared in the XAML.
        /// </summary>
        public MeasurementStateView()
        {
        }
    }
}
