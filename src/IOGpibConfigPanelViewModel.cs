/*
 * GPIB configuration sub-page. Besides a localized name, it shows the GPIB address and
 * controller-enabled values from the shared view data. It also adds a fixed message string for the
 * case where the controller is disabled.
 */
using Keysight.XFramework.Presentation;

using Keysight.XFramework.Common;

using Agilent.SA.Application.ResourceCatalog;


namespace Xsa.Presentation.Host
{
    [View(typeof(IOGpibConfigPanelView))]
    class IOGpibConfigPanelViewModel : DialogPageViewModelEx
    {
        public IOGpibConfigPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
			: base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(IOGpibConfigPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();

            Name.GetFunction = () => { return SoftpanelResources.GPIB; };
            // The view data is looked up by exact key string, spaces included.
            AddValue(ViewData["GPIB Address"]);
            AddValue(ViewData["GPIB Controller Enabled"]);

            LocalStringValue DisabledMessage = new LocalStringValue("DisabledMessage");
            DisabledMessage.Value = SoftpanelResources.GpibControllerDisableMessage;
            AddValue(DisabledMessage);
        }
    }
}
