// Stand-in for the UI framework's System dialog (Keysight.XFramework.Presentation.Hosts.SystemDialogViewModel):
// a dialog over the system view data whose children are its pages, with Undo and Redo buttons.
namespace Keysight.XFramework.Presentation.Hosts
{
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;

    public class SystemDialogViewModel : DialogViewModelBase
    {
        public SystemDialogViewModel(IViewDataEx viewData, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            ViewData = viewData;
            if (GetType() == typeof(SystemDialogViewModel))
            {
                Initialize();
            }
        }

        public IViewDataEx ViewData { get; private set; }

        /// <summary>True (the default) hides the dialog's Undo and Redo buttons.</summary>
        public LocalBoolValue HideUndoRedo { get; private set; }

        /// <summary>Adds the "Undo" and "Redo" values (no action until the owner sets one) and HideUndoRedo.</summary>
        protected new void Initialize()
        {
            base.Initialize();
            HideUndoRedo = new LocalBoolValue("HideUndoRedo") { Value = true };
            AddValue(HideUndoRedo);
            AddValue(new LocalActionValue("Undo"));
            AddValue(new LocalActionValue("Redo"));
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && ViewData != null)
            {
                ViewData.Detach();
            }
            base.Dispose(isDisposing);
        }
    }
}
