/*
 * Shows LXI information on a dialog page whose values come from an LxiInfoViewData created in
 * Initialize. The header is built in Opening, after the base handler, so each opening shows
 * freshly built data.
 */
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Agilent.SA.Application.ResourceCatalog;
using System.ComponentModel.Composition;
using Agilent.SA.Instrument.Shared;

namespace Xsa.Presentation.Host
{
    [View(typeof(ShowLxiPanelView))]
    internal class ShowLxiPanelViewModel : DialogPageViewModelEx
    {
        private LxiInfoViewData _lxiInfoViewData;
        public ShowLxiPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext) 
        {
            // Initialize runs here only for this exact type; a derived class calls it itself.
            if (GetType() == typeof(ShowLxiPanelViewModel))
            {
                this.Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            Name.GetFunction = SoftpanelResources.Methods.LxiInformation;

            _lxiInfoViewData = new LxiInfoViewData(ServiceContext, true);
            ValueUtils.AddValuesByName(this, _lxiInfoViewData);
        }

        public override void Opening()
        {
            base.Opening();
            _lxiInfoViewData.BuildHeader();
        }
    }
}
