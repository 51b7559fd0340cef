// Stand-in for the UI framework's WPF controls (Keysight.XFramework.Controls): the elements that the
// host's XAML declares, each on its WPF counterpart with no behaviour of its own.
namespace Keysight.XFramework.Controls
{
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>Base of the host's views.</summary>
    public class View : UserControl
    {
    }

    /// <summary>Base of panel views.</summary>
    public class PanelBaseView : View
    {
    }

    public class Dialog : ContentControl
    {
    }

    public class XButton : Button
    {
    }

    public class XSliderButton : ToggleButton
    {
    }

    public class CascadingXListBox : ListBox
    {
    }

    public class XResultTable : ItemsControl
    {
    }

    public class XScrollViewer : ScrollViewer
    {
    }

    public class XHelpTextBlock : TextBlock
    {
    }
}
