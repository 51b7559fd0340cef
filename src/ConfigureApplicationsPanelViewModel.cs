/*
 * Dialog page for configuring applications; apart from the base page setup, it only supplies a
 * page name that is looked up from the resource catalog each time it is read.
 */
using Agilent.SA.Application.ResourceCatalog;

using Keysight.XFramework.Presentation;
using Keysight.XFramework.Common;

namespace Xsa.Presentation.Host
{
    [View(typeof(ConfigureApplicationsPanelView))]
    class ConfigureApplicationsPanelViewModel : DialogPageViewModelEx<IViewData>
    {
        public ConfigureApplicationsPanelViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Initialize runs here only when the object is exactly this type, so a derived class
            // has to call it itself.
            if (GetType() == typeof(ConfigureApplicationsPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            
            Name.GetFunction = () => SoftpanelResources.ConfigureApplications;
        }
    }
}
