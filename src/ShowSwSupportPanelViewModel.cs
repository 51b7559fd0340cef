/*
 * Shows software support information as a sortable table filled by SwSupportViewData, together
 * with a header built by StdHeaderViewData. Both helpers' values are added to this page by name.
 * Activation rebuilds the header and table, turns on mDNS status polling and focuses the scroll
 * view. Deactivation turns the polling off again.
 */
using System.Windows;

using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Instrument.Shared;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    [View(typeof(ShowSwSupportPanelView))]
    internal class ShowSwSupportPanelViewModel : DialogPageViewModelEx
    {
        private SwSupportViewData _swSupportViewData;
        private StdHeaderViewData _stdHeaderViewData;

        public ShowSwSupportPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (this.GetType() == typeof(ShowSwSupportPanelViewModel))
            {
                this.Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            // This name is replaced by the assignment at the end of Initialize, so
            // SoftwareSupportInformation is the one in effect.
            this.Name.GetFunction = SoftpanelResources.Methods.System;

            // The table must exist before SwSupportViewData is built, because the helper receives
            // it and supplies its row count.
            SwSupportTable = new SortableLocalDataTable("SoftwareSupportTable");
            SwSupportTable.InitialSortColumn = "SwSupportInfo";

            _swSupportViewData = new SwSupportViewData(ServiceContext, SwSupportTable);


            // Count is passed as a method group, so the table calls it every time it needs the
            // current row count.
            SwSupportTable.RowCountFunction = _swSupportViewData.Count;

            ValueUtils.AddValuesByName(this, _swSupportViewData);

            _stdHeaderViewData = new StdHeaderViewData(ServiceContext, false);

            ValueUtils.AddValuesByName(this, _stdHeaderViewData);
            this.Name.GetFunction = SoftpanelResources.Methods.SoftwareSupportInformation;
        }
        public SortableLocalDataTable SwSupportTable
        {
            get;
            private set;
        }

        protected override void Activated(object view)
        {
            base.Activated(view);

            // Polling is on only while the page is active; Deactivated sets it back to false.
            _stdHeaderViewData.PollMdnsStatus = true;
            _stdHeaderViewData.BuildSupportHeader();

            _swSupportViewData.BuildSwSupportTable();

            ShowSwSupportPanelView swSupportPanelView = view as ShowSwSupportPanelView;
            // If the view is some other type, the table is still rebuilt and only the focus step
            // is skipped.
            if (swSupportPanelView != null)
            {
                FrameworkElement scrollView = swSupportPanelView.FindName("PART_ScrollView") as FrameworkElement;
                if (scrollView != null)
                {
                    // WPF's Focus does not move focus to an element whose Focusable is false, so
                    // Focusable is set first.
                    scrollView.Focusable = true;
                    scrollView.Focus();
                }
            }
        }

        protected override void Deactivated(object view)
        {
            _stdHeaderViewData.PollMdnsStatus = false;
            base.Deactivated(view);
        }
    }
}
