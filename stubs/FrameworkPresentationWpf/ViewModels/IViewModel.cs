// Stand-in for the UI framework's view-model contracts (Keysight.XFramework.Presentation): IViewModel,
// the activation info, the [View] attribute and the hierarchical navigation hook.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.ComponentModel;

    using Keysight.XFramework.Common;

    public interface IViewModel : INotifyPropertyChanged, IDisposable
    {
        Locator ViewLocator { get; }

        IViewModel Parent { get; }

        ServiceContext ServiceContext { get; }

        bool IsActive { get; }

        void Activate(ViewModelActivationInfo info = null);
    }

    /// <summary>Lets a view model take over (or give back) the values that its children would attach.</summary>
    public interface IViewModelHierarchalNavigation
    {
        void OverrideAttachValues(bool overrideValues);
    }

    public class ViewModelActivationInfo
    {
        /// <summary>The element that the view animates from (a view or a point), if any.</summary>
        public object AnimationOrigin { get; set; }
    }

    /// <summary>Names the view class that shows a view model.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ViewAttribute : Attribute
    {
        public ViewAttribute(Type viewType)
        {
            ViewType = viewType;
        }

        public Type ViewType { get; private set; }
    }

    /// <summary>Marks a view-model method that a view element of the same name calls.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class BindingAttribute : Attribute
    {
    }
}
