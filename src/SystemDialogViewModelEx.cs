/*
 * System dialog model that initializes itself only when it is the exact runtime type, and offers a
 * one-argument AddChild that forwards with fixed flags.
 */
namespace Xsa.Presentation.Host
{
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;

    /// <summary>
    /// The model for the System Dialog
    /// </summary>
    internal class SystemDialogViewModelEx : SystemDialogViewModel
    {
        public SystemDialogViewModelEx(IViewDataEx viewData, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(viewData, parent, viewLocator, serviceContext)
        {
            if (this.GetType() == typeof(SystemDialogViewModelEx))
            {
                this.Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
        }

        public void AddChild(IViewModel viewModel)
        {
            // Passes the same true and false flags that UxaSystemDialogViewModel uses for each
            // panel.
            this.AddChild(viewModel, true, false);
        }
    }
}
