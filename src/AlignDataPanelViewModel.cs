/*
 * Defines the soft-panel page for backing up or restoring alignment data. AlignNowPanelView draws
 * it, and after base initialization it only supplies its display name from a resource string.
 */
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    [View(typeof(AlignNowPanelView))]
    class AlignDataPanelViewModel : DialogPageViewModelEx
    {

        public AlignDataPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(AlignDataPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            Name.GetFunction = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.BackupOrRestoreAlignData;
        }
    }
}
