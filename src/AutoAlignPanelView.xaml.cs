using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for AutoAlignPanelView.xaml
    /// </summary>
    public partial class AutoAlignPanelView : View
    {
        #region Constructor

        /// <summary>
        /// Loads the XAML, which declares the alignment hint text.
        /// </summary>
        public AutoAlignPanelView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
