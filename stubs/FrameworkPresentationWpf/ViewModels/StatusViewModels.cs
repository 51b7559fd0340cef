// Stand-in for the UI framework's status dialog and status area bases (Keysight.XFramework.Presentation.Hosts):
// the Status dialog with its pages and the status indicator.
namespace Keysight.XFramework.Presentation.Hosts
{
    using System;

    using Keysight.XFramework.Common;
    using Keysight.XFramework.Controls;
    using Keysight.XFramework.Presentation;

    /// <summary>The Status dialog: pages built from its view data, and Undo/Redo values.</summary>
    public class StatusBaseViewModel : DialogViewModelBase
    {
        public StatusBaseViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            ViewData = model;
            if (GetType() == typeof(StatusBaseViewModel))
            {
                Initialize();
            }
        }

        public IViewData ViewData { get; private set; }

        /// <summary>Adds the "Undo" and "Redo" values (no action until the owner sets one).</summary>
        protected new void Initialize()
        {
            base.Initialize();
            AddValue(new LocalActionValue("Undo"));
            AddValue(new LocalActionValue("Redo"));
        }

        /// <summary>Builds a <typeparamref name="T"/> (a page taking view data, parent, locator, services) under <paramref name="name"/> and adds it as a page; <paramref name="activate"/> activates it.</summary>
        public T AddChild<T>(string name, bool activate) where T : IViewModel
        {
            T child = (T)Activator.CreateInstance(typeof(T), ViewData, this, ViewLocator.CreateChild(name), ServiceContext);
            AddChild(child, true, activate);
            return child;
        }
    }

    public class StatusConditionsPageBaseViewModel : DialogPageViewModelEx<IViewData>
    {
        public StatusConditionsPageBaseViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(StatusConditionsPageBaseViewModel))
            {
                Initialize();
            }
        }

        /// <summary>The current conditions shown on the page.</summary>
        public LocalValue<RangeObservableCollection<StatusInfo>> Conditions { get; private set; }

        protected new void Initialize()
        {
            base.Initialize();
            Conditions = new LocalValue<RangeObservableCollection<StatusInfo>>("Conditions") { Value = new RangeObservableCollection<StatusInfo>() };
            AddValue(Conditions);
        }
    }

    public class StatusHistoryPageBaseViewModel : DialogPageViewModelEx<IViewData>
    {
        public StatusHistoryPageBaseViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(StatusHistoryPageBaseViewModel))
            {
                Initialize();
            }
        }

        /// <summary>The message history shown on the page.</summary>
        public LocalValue<RangeObservableCollection<StatusInfo>> History { get; private set; }

        protected new void Initialize()
        {
            base.Initialize();
            History = new LocalValue<RangeObservableCollection<StatusInfo>>("History") { Value = new RangeObservableCollection<StatusInfo>() };
            AddValue(History);
        }

        /// <summary>The page's Clear button: empties the shown history.</summary>
        public virtual void ClearMessage_Click()
        {
            History.Value = new RangeObservableCollection<StatusInfo>();
        }
    }

    public class StatusSettingsPageBaseViewModel : DialogPageViewModelEx<IViewData>
    {
        public StatusSettingsPageBaseViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(StatusSettingsPageBaseViewModel))
            {
                Initialize();
            }
        }
    }

    /// <summary>The status area of the host: whether a message is present, and the current status list.</summary>
    public class StatusIndicatorBaseViewModel : ViewModelBase
    {
        public StatusIndicatorBaseViewModel(IViewModel parent, ServiceContext serviceContext)
            : base(parent, parent != null && parent.ViewLocator != null ? parent.ViewLocator.CreateChild("StatusIndicator") : null, serviceContext)
        {
            if (GetType() == typeof(StatusIndicatorBaseViewModel))
            {
                Initialize();
            }
        }

        public LocalValue<StatusControl.MessagePresentStatus> MessageStatus { get; private set; }

        public LocalValue<RangeObservableCollection<StatusInfo>> StatusCollection { get; private set; }

        protected new void Initialize()
        {
            base.Initialize();
            MessageStatus = new LocalValue<StatusControl.MessagePresentStatus>("MessageStatus");
            AddValue(MessageStatus);
            StatusCollection = new LocalValue<RangeObservableCollection<StatusInfo>>("StatusCollection") { Value = new RangeObservableCollection<StatusInfo>() };
            AddValue(StatusCollection);
        }
    }
}
