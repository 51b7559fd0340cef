/*
 * A dialog page view model that exposes the values of an OptionsViewData as its own, with the page
 * name read from resources each time, and rebuilds that data's licence table every time the page
 * opens.
 */
using Keysight.XFramework.Presentation;

using Keysight.XFramework.Common;

using Agilent.SA.Application.ResourceCatalog;

namespace Xsa.Presentation.Host
{
    [View(typeof(LicensingPanelView))]
    class LicensingPanelViewModel : DialogPageViewModelEx
    {
        private OptionsViewData _optionsViewData;

        public LicensingPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // For a derived type this constructor skips Initialize and leaves that type to call
            // it; without the check the setup here would run before the derived constructor body.
            if (GetType() == typeof(LicensingPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            // The options view data holds the table named HostUiNames.LicenseTable.
            _optionsViewData = new OptionsViewData(ServiceContext);
            ValueUtils.AddValuesByName(this, _optionsViewData);
            Name.GetFunction = () => { return SoftpanelResources.Licensing; };
        }

        /// <summary>
        /// The licence table is rebuilt each time the page opens.
        /// </summary>
        public override void Opening()
        {
            base.Opening();
            _optionsViewData.BuildLicenseTable();
        }
    }
}
