/*
 * Hardware statistics page. Initialize creates a HardwareStatsViewData and exposes its values on
 * this page by name. Each Activate asks that object to refresh the hardware status before the base
 * activation runs.
 */
using Agilent.SA.Application.ResourceCatalog;

using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    [View(typeof(HardwareStatsPanelView))]
    class HardwareStatsPanelViewModel : DialogPageViewModelEx
    {
        HardwareStatsViewData _viewData;

        public HardwareStatsPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(HardwareStatsPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();

            Name.GetFunction = SoftpanelResources.Methods.HardwareStatistics;

            _viewData = new HardwareStatsViewData(ServiceContext);

            ValueUtils.AddValuesByName(this, _viewData);
        }

        public override void Activate(ViewModelActivationInfo info = default(ViewModelActivationInfo))
        {
            // Refreshing first means the view shows current status once activation completes;
            // _viewData is set only in Initialize, so this depends on Initialize having run.
            _viewData.GetHardwareStatus();
            base.Activate(info);
        }
    }
}
