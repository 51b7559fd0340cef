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
        /// Empty constructor; the alignment hint text is declared in the XAML.
        /// </summary>
        public AutoAlignPanelView()
        {
        }

        #endregion
    }
}
