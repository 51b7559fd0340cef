using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Common;
using Keysight.XFramework.Controls;
using Keysight.XFramework.Presentation;
using PanelBaseView = Keysight.XFramework.Controls.PanelBaseView;
using View = Keysight.XFramework.Controls.View;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for MainSystemPanelView.xaml
    /// </summary>
    public partial class MainSystemPanelView : View
    {
        #region Constructors
        /// <summary>
        /// Loads the XAML, which declares the slider button; the aliases pick the
        /// XFramework View and PanelBaseView.
        /// </summary>
        public MainSystemPanelView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
