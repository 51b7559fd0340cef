using Agilent.SA.InstInterfaces;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Types;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Keysight.SA.Data;

namespace Xsa.Presentation.Host
{   
    // the UsbPanelViewModel
    [View(typeof(UsbPanelView))]
    internal class UsbPanelViewModel : DialogPageViewModelEx<IViewData>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="UsbPanelViewModel"/> class.
        /// </summary>
        /// <param name="model">The data object that is the model of the view.</param>
        /// <param name="parent">The parent view model.</param>
        /// <param name="viewLocator">The locator object for this view model.</param>
        /// <param name="serviceContext">The service context.</param>
        public UsbPanelViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Initialize runs only when this exact type is built, so a subclass is not initialized
            // twice and can call Initialize itself once its own constructor has run.
            if (GetType() == typeof(UsbPanelViewModel))
            {
                Initialize();
            }
        }
        

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        protected void Initialize()
        {
            // The base setup has to run before Name is given its getter.
            base.Initialize();
            
            // initialize name
            this.Name.GetFunction = () => SoftpanelResources.USB;
        }
    }
}
