/*
 * A dialog page that acts as a menu of five sub-pages. For each one it adds an action value, whose
 * label is read from resources when asked for and whose action switches to the matching child view
 * model, then creates that child and registers it with AddChild. Every child shares this page's
 * view data and service context and gets a locator one level below this page, named like its
 * action. As in the licensing page, Initialize runs from the constructor only when the object is
 * of this exact type.
 */
using Keysight.XFramework.Presentation;

using Keysight.XFramework.Common;

using Agilent.SA.Application.ResourceCatalog;

namespace Xsa.Presentation.Host
{
    [View(typeof(MainSystemPanelView))]
    class MainSystemPanelViewModel : DialogPageViewModelEx
    {
        /// <summary>
        /// The five sub-page view models, all set in AddParameters; each action lambda reads its
        /// field when it is invoked, not when it is created, so the child built after AddValue is
        /// the one it switches to.
        /// </summary>
        IViewModel _showSystemPanel;
        IViewModel _showHardwarePanel;
        IViewModel _showSwSupportPanel;
        IViewModel _showLxiPanel;
        IViewModel _configureApplicationsPanel;

        public MainSystemPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // A derived type skips Initialize here and must call it itself, so that AddParameters
            // does not run before the derived constructor has finished.
            if (GetType() == typeof(MainSystemPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            AddParameters();
            // Assigns the method itself, not its result, so the page name is looked up again each
            // time it is read.
            Name.GetFunction = SoftpanelResources.Methods.System;
        }

        private void AddParameters()
        {
            // The value name "ShowSystem" is the same string as the child locator token created
            // below; the other four pairs follow the same rule.
            ActionValue avShowPage = new ActionValue("ShowSystem", null);
            avShowPage.LabelFunc = () => { return SoftpanelResources.Methods.SystemInformation(); };
            avShowPage.Action = () =>
            {
                SwitchPage(_showSystemPanel);
            };
            AddValue(avShowPage);
            // Passes this page's ViewData rather than a new model, so the sub-page works on the
            // same data as this page.
            _showSystemPanel = new ShowSystemPanelViewModel(ViewData, this, ViewLocator.CreateChild("ShowSystem", 0), ServiceContext);
            AddChild(_showSystemPanel, true, false);

            avShowPage = new ActionValue("ShowHardware", null);
            avShowPage.LabelFunc = () => { return SoftpanelResources.Methods.HardwareInformation(); };
            avShowPage.Action = () =>
            {
                SwitchPage(_showHardwarePanel);
            };
            AddValue(avShowPage);
            _showHardwarePanel = new ShowHardwarePanelViewModel(ViewData, this, ViewLocator.CreateChild("ShowHardware", 0), ServiceContext);
            AddChild(_showHardwarePanel, true, false);

            avShowPage = new ActionValue("ShowSwSupport", null);
            avShowPage.LabelFunc = () => { return SoftpanelResources.Methods.SoftwareSupportInformation(); };
            avShowPage.Action = () =>
            {
                SwitchPage(_showSwSupportPanel);
            };
            AddValue(avShowPage);
            _showSwSupportPanel = new ShowSwSupportPanelViewModel(ViewData, this, ViewLocator.CreateChild("ShowSwSupport", 0), ServiceContext);
            AddChild(_showSwSupportPanel, true, false);

            avShowPage = new ActionValue("ShowLxi", null);
            avShowPage.LabelFunc = () => { return SoftpanelResources.Methods.LxiInformation(); };
            avShowPage.Action = () =>
            {
                SwitchPage(_showLxiPanel);
            };
            AddValue(avShowPage);
            _showLxiPanel = new ShowLxiPanelViewModel(ViewData, this, ViewLocator.CreateChild("ShowLxi", 0), ServiceContext);
            AddChild(_showLxiPanel, true, false);

            avShowPage = new ActionValue("ConfigureApplications", null);
            avShowPage.LabelFunc = () => { return SoftpanelResources.ConfigureApplications; };
            avShowPage.Action = () =>
            {
                SwitchPage(_configureApplicationsPanel);
            };
            AddValue(avShowPage);
            _configureApplicationsPanel = new ConfigureApplicationsPanelViewModel(ViewData, this, ViewLocator.CreateChild("ConfigureApplications", 0), ServiceContext);
            AddChild(_configureApplicationsPanel, true, false);
        }
    }
}
