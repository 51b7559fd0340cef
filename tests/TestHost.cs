namespace Xsa.Presentation.Host.Tests
{
    using System.Linq;

    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;

    /// <summary>
    /// A host as the framework loads one (UxaHost itself needs WPF): PresentationHostBase registers
    /// its services, and the host view model is the framework's InstrumentHostViewModel, the base of
    /// UxaHostViewModel, on the host's context.
    /// </summary>
    internal sealed class TestHost : PresentationHostBase
    {
        public TestHost()
        {
            HostViewModel = (InstrumentHostViewModel)CreateHostViewModel(ServiceContext);
        }

        public InstrumentHostViewModel HostViewModel { get; private set; }

        public override IViewModel CreateHostViewModel(ServiceContext serviceContext)
        {
            return HostViewModel ?? new InstrumentHostViewModel(Locator.CreateRoot("UXA"), serviceContext);
        }

        /// <summary>The System dialog as UxaHostViewModel.Initialize builds it.</summary>
        public UxaSystemDialogViewModel CreateSystemDialog()
        {
            var dialog = new UxaSystemDialogViewModel(new SystemViewData(ServiceContext), HostViewModel, HostViewModel.ViewLocator.CreateChild("System"), ServiceContext);
            HostViewModel.AddChild(dialog);
            HostViewModel.SystemSettings = dialog;
            return dialog;
        }

        /// <summary>Opens the dialog as the System key does and selects its page of type <typeparamref name="T"/>.</summary>
        public static T OpenPage<T>(SystemDialogViewModel dialog) where T : IViewModel
        {
            dialog.Activate(new ViewModelActivationInfo());
            T page = dialog.Pages.OfType<T>().Single();
            dialog.SwitchPage(page);
            return page;
        }
    }
}
