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
        /// Empty constructor; the tracked object table is declared in the XAML.
        /// </summary>
        public DiagnosticObjectTrackerView()
        {
        }
    }
}
