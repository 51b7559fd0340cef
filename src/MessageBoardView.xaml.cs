/*
 * A View whose only code is a constructor calling InitializeComponent to build the content its
 * XAML declares.
 */
using System.Windows;
using System.Windows.Controls;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// Interaction logic for MessageBoardView.xaml
    /// </summary>
    public partial class MessageBoardView : View
    {
        public MessageBoardView()
        {
            InitializeComponent();
        }
    }
}
