/*
 * Shows a table of software assemblies in a dialog page. The page model creates a
 * SoftwareAssemblyViewData in Initialize, adds its values to the page, and refreshes the data each
 * time the page is activated. The view data fills its rows from ShowContent.GetSoftwareInfo and
 * maps them to name, version and description columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Agilent.SA.Application.ResourceCatalog;
using System.ComponentModel.Composition;

namespace Xsa.Presentation.Host
{
    [View(typeof(ServiceShowSoftwarePanelView))]
    internal class ServiceShowSoftwarePanelViewModel : DialogPageViewModelEx
    {
        private SoftwareAssemblyViewData _swAssemblyViewData;
        public ServiceShowSoftwarePanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Only the exact type runs Initialize here; a derived class has to call it itself.
            if (GetType() == typeof(ServiceShowSoftwarePanelViewModel))
            {
                this.Initialize();
            }
        }

        protected void Initialize()
        {
            base.Initialize();
            // Initialize must run before Activate, since Activate calls into this field.
            _swAssemblyViewData = new SoftwareAssemblyViewData(ServiceContext);
            ValueUtils.AddValuesByName(this, _swAssemblyViewData);
            Name.GetFunction = SoftpanelResources.Methods.ShowSoftware;
        }

        public override void Activate(ViewModelActivationInfo info = null)
        {
            // Rows are rebuilt before base activation, so the page shows freshly read software
            // info each time it becomes active.
            _swAssemblyViewData.GetSoftwareInfo();
            base.Activate(info);
        }
    }

    public class SoftwareAssemblyViewData : TableViewDataBase<Agilent.Sa.SystemApplication.ShowContent.RowData>
    {
        #region Constructor
        public SoftwareAssemblyViewData(ServiceContext serviceContext)
            : base(serviceContext, "SoftwareAssemblyTable")
        {
        }
        #endregion Constructor
        public void GetSoftwareInfo()
        {
            // The list is cleared and refilled in full, then one reset is fired, so old rows never
            // mix with new ones.
            _data.Clear();
            Agilent.Sa.SystemApplication.ShowContent content = new Agilent.Sa.SystemApplication.ShowContent();
            Agilent.Sa.SystemApplication.ShowContent.ContentData item = content.GetSoftwareInfo();
            _data.AddRange(item.ToList());
            FireDataChanged();
        } // GetSoftwareInfo()

        protected override void AddColumns(LocalDataTable table)
        {
            table.AddColumn(new TableResultColumn("AssemblyName") { GetFunction = GetAssemblyNameItem, LabelFunction = SoftpanelResources.Methods.SoftwareAssemblyName });
            table.AddColumn(new TableResultColumn("AssemblyVersion") { GetFunction = GetAssemblyVersionItem, LabelFunction = SoftpanelResources.Methods.SoftwareAssemblyVersion });
            table.AddColumn(new TableResultColumn("AssemblyDescription") { GetFunction = GetAssemblyCommentsItem, LabelFunction = SoftpanelResources.Methods.SoftwareAssemblyDescription });
        } // AddColumns

        private object GetAssemblyNameItem(int index)
        {
            // Column1 of each row holds the assembly name and Column2 its version.
            return _data[index].Column1;
        }

        private object GetAssemblyVersionItem(int index)
        {
            return _data[index].Column2;
        }

        private object GetAssemblyCommentsItem(int index)
        {
            // The description column is always empty, whatever the row.
            return String.Empty;
        }
    }
}
