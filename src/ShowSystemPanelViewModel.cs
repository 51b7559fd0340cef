/*
 * Shows system information with a standard header and a license table. Opening builds the header,
 * which turns on mDNS polling, and then the license table; Activated turns polling on again and
 * focuses the scroll area, and Deactivated turns polling off.
 */
using System.Windows;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Agilent.SA.Application.ResourceCatalog;
using System.ComponentModel.Composition;
using Agilent.SA.Instrument.Shared;


namespace Xsa.Presentation.Host
{
    [View(typeof(ShowSystemPanelView))]
    internal class ShowSystemPanelViewModel : DialogPageViewModelEx
    {
        private OptionsViewData _optionsViewData;
        private StdHeaderViewData _stdHeaderViewData;


        public ShowSystemPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (GetType() == typeof(ShowSystemPanelViewModel))
            {
                this.Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            Name.GetFunction = SoftpanelResources.Methods.System;

            _optionsViewData = new OptionsViewData(ServiceContext);
            ValueUtils.AddValuesByName(this, _optionsViewData);

            // Built without the system-info-only flag, so this header may poll for mDNS changes
            // and rebuild itself while polling is on.
            _stdHeaderViewData = new StdHeaderViewData(ServiceContext);
            ValueUtils.AddValuesByName(this, _stdHeaderViewData);
            // This replaces the name set at the start of Initialize, so the page is named from
            // SystemInformation.
            Name.GetFunction = SoftpanelResources.Methods.SystemInformation;
        }

        public override void Opening()
        {
            base.Opening();
            _stdHeaderViewData.BuildHeader();
            _optionsViewData.BuildLicenseTable();
        }


        protected override void Activated(object view)
        {
            base.Activated(view);
            // Polling is switched back on here because Deactivated turns it off; the header's
            // setter starts a new poll task only when none is marked running.
            _stdHeaderViewData.PollMdnsStatus = true;
            ShowSystemPanelView showPanel = view as ShowSystemPanelView;
            if (showPanel != null)
            {
                // The named part may be absent; only when it is found is it made focusable and
                // given keyboard focus.
                FrameworkElement element = showPanel.FindName("PART_ScrollView") as FrameworkElement;
                if (element != null)
                {
                    element.Focusable = true;
                    element.Focus();
                }
            }
        }

        protected override void Deactivated(object view)
        {
            // Clearing the flag lets the header's polling loop end at its next 50 ms check.
            _stdHeaderViewData.PollMdnsStatus = false;
            base.Deactivated(view);
        }
    }
}
