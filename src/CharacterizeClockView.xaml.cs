/*
 * Constructing this View calls InitializeComponent, which creates the elements declared in its
 * XAML; the class adds nothing else.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for CharacterizeClockView.xaml
    /// </summary>
    public partial class CharacterizeClockView : View
    {
        public CharacterizeClockView()
        {
            InitializeComponent();
        }
    }
}
