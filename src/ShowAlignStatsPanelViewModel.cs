/*
 * Shows alignment statistics on a dialog page, reloading them through AlignmentStatsViewData both
 * when the page is activated and when it is selected, each time before the base handler runs.
 */
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Agilent.SA.Application.ResourceCatalog;
using System.ComponentModel.Composition;

namespace Xsa.Presentation.Host
{
    [View(typeof(ShowAlignStatsPanelView))]
    internal class ShowAlignStatsPanelViewModel : DialogPageViewModelEx
    {
        private AlignmentStatsViewData _viewData;
        public ShowAlignStatsPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(ShowAlignStatsPanelViewModel))
            {
                this.Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            // The lambda reads the resource on each call rather than once at setup.
            Name.GetFunction = () => SoftpanelResources.AlignmentStatistics;
            _viewData = new AlignmentStatsViewData(ServiceContext);
            ValueUtils.AddValuesByName(this, _viewData);
        }

        public override void Activate(ViewModelActivationInfo info = null)
        {
            _viewData.GetAlignmentData();
            base.Activate(info);
        }

        protected override void Selected()
        {
            // Selection reloads the data too, so the statistics are fetched again on each
            // selection, not only on activation.
            _viewData.GetAlignmentData();
            base.Selected();
        }
    }
}
