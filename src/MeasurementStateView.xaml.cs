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
        /// Loads the XAML, which declares the result table.
        /// </summary>
        public MeasurementStateView()
        {
            InitializeComponent();
        }
    }
}
