/*
 * Diagnostics dialog page that hosts two child pages, hardware statistics and debug. It adds one
 * action value per child that switches the dialog to that child. The constructor creates the
 * children after Initialize has run, and each action reads its field only when it is invoked, so
 * it sees the child that was assigned.
 */
using System;

using Keysight.XFramework.Presentation;

using Keysight.XFramework.Common;

using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;

namespace Xsa.Presentation.Host
{
    [View(typeof(DiagnosticsPanelView))]
    class DiagnosticsPanelViewModel : DialogPageViewModelEx
    {
        HardwareStatsPanelViewModel HardwareStatsPanel;
        DebugPanelViewModel DebugPanel;

        public DiagnosticsPanelViewModel(IViewDataEx viewData, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(viewData, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(DiagnosticsPanelViewModel))
            {
                Initialize();
            }

            // Both children share this page's view data and service context, and each gets its own
            // child locator.
            AddChild(HardwareStatsPanel = new HardwareStatsPanelViewModel(ViewData, this, ViewLocator.CreateChild("HardwareStats",0), serviceContext),true,false);
            AddChild(DebugPanel = new DebugPanelViewModel(ViewData, this, ViewLocator.CreateChild("Debug",0), serviceContext),true,false);
        }

        protected void Initialize()
        {
            base.Initialize();
            
            Name.GetFunction = () => { return SoftpanelResources.Diagnostics; };

            ActionValue avHardwareStatistics = new ActionValue("ShowHardwareStatistics", null);
            avHardwareStatistics.Action = () => {
                    SwitchPage(HardwareStatsPanel);
                };
            avHardwareStatistics.LabelFunc = () => { return SoftpanelResources.Methods.ShowHardwareStatistics(); };
            AddValue(avHardwareStatistics);

            ActionValue avDebug = new ActionValue("ShowDebug", null);
            avDebug.Action = () => {
                    SwitchPage(DebugPanel);
                };
            // The debug label is a fixed string, not a localized resource.
            avDebug.LabelFunc = () => { return "Debug"; };
            AddValue(avDebug);
        }
    }
}
