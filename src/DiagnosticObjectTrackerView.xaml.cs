using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for DiagnosticObjectTrackerView.xaml
    /// </summary>
    public partial class DiagnosticObjectTrackerView : View
    {
        /// <summary>
        /// Loads the XAML, which declares the tracked object table.
        /// </summary>
        public DiagnosticObjectTrackerView()
        {
            InitializeComponent();
        }
    }
}
