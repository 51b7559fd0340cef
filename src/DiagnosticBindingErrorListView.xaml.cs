using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for DiagnosticBindingErrorListView.xaml
    /// </summary>
    public partial class DiagnosticBindingErrorListView : View
    {
        /// <summary>
        /// Empty constructor; the binding error table is declared in the XAML.
        /// </summary>
        public DiagnosticBindingErrorListView()
        {
        }
    }
}
