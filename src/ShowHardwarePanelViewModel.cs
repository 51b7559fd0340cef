/*
 * Shows hardware information on a dialog page with two tables: a standard header and a hardware
 * list. Initialize creates both view data objects and adds their values to the page; Activate
 * rebuilds the header, then the hardware list, before the base activation.
 */
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Agilent.SA.Application.ResourceCatalog;
using System.ComponentModel.Composition;
using Agilent.SA.Instrument.Shared;

namespace Xsa.Presentation.Host
{
    [View(typeof(ShowHardwarePanelView))]
    internal class ShowHardwarePanelViewModel : DialogPageViewModelEx
    {
        private HardwareViewData _hwViewData;
        private StdHeaderViewData _stdHeaderViewData;

        public ShowHardwarePanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(ShowHardwarePanelViewModel))
            {
                this.Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            // The true argument limits the header to system information; with it, the header's
            // PollMdnsStatus setter always clears the flag, so BuildHeader starts no mDNS polling
            // on this page.
            _stdHeaderViewData = new StdHeaderViewData(ServiceContext, true);
            ValueUtils.AddValuesByName(this, _stdHeaderViewData);

            _hwViewData = new HardwareViewData(ServiceContext);
            ValueUtils.AddValuesByName(this, _hwViewData);
            Name.GetFunction = SoftpanelResources.Methods.HardwareInformation;
        }

        public override void Activate(ViewModelActivationInfo info = null)
        {
            _stdHeaderViewData.BuildHeader();
            _hwViewData.GetHardwareInfo();
            base.Activate(info);
        }
    }
}
