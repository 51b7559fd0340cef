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
        /// Loads the XAML, which declares the binding error table.
        /// </summary>
        public DiagnosticBindingErrorListView()
        {
            InitializeComponent();
        }
    }
}
