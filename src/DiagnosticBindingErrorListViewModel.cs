/*
 * Shows BindingHelper.ErrorList as a two-column table of row index and error text. The row count
 * and cells are read through functions each time the table asks, so the rows follow the list's
 * contents at that moment.
 */
using Agilent.SA.Application.ResourceCatalog;
using Keysight.XFramework.Common;
using Keysight.XFramework.Common.Infrastructure;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    [View(typeof(DiagnosticBindingErrorListView))]
    class DiagnosticBindingErrorListViewModel : DialogPageViewModelEx<IViewData>
    {

        public DiagnosticBindingErrorListViewModel(IViewData model, IViewModel parent, Locator viewLocator,
            ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (this.GetType() == typeof(DiagnosticBindingErrorListViewModel))
            {
                this.Initialize();
            }

            LocalDataTable bindingErrorTable = new LocalDataTable("BindingErrorTable");

            // The columns index the same list that supplies the count, so i runs from 0 to Count -
            // 1.
            bindingErrorTable.RowCountFunction = () => BindingHelper.ErrorList.Count;
            this.AddValue(bindingErrorTable);

            // The row header is just the zero-based index, for example 0, 1 and 2 for three
            // errors.
            bindingErrorTable.AddColumn(new TableResultColumn("RowHeader")
            { GetFunction = (i) => i });

            bindingErrorTable.AddColumn(new TableResultColumn("BindingError")
            { GetFunction = (i) => BindingHelper.ErrorList[i], LabelFunction = () => "Binding Error" });

        }
    }
}
