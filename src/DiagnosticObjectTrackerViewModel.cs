/*
 * Shows object tracker statistics as a table of type name, alive, created and orphaned counts. The
 * data is a snapshot taken once from ObjectTracker.GetData in the constructor. Later changes do
 * not appear, because the array is never refreshed, and at most _pageSize rows are shown.
 */
using System;
using System.Linq;

using Agilent.SA.Application.ResourceCatalog;
using Keysight.XFramework.Common;
using Keysight.XFramework.Common.Infrastructure;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    [View(typeof(DiagnosticObjectTrackerView))]
    class DiagnosticObjectTrackerViewModel : DialogPageViewModelEx<IViewData>
    {
        private ObjectTracker.TypeInfo[] _objectInfo;
        /// <summary>
        /// Caps the rows shown: 25 tracked types give 10 rows, and 4 types give 4.
        /// </summary>
        private const int _pageSize = 10;


        public DiagnosticObjectTrackerViewModel(IViewData model, IViewModel parent, Locator viewLocator,
            ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            if (this.GetType() == typeof(DiagnosticObjectTrackerViewModel))
            {
                this.Initialize();
            }

            _objectInfo = ObjectTracker.GetData().ToArray();

            LocalDataTable objectTrackerTable = new LocalDataTable("TrackedObjectTable");
            objectTrackerTable.RowCountFunction = () => Math.Min(_pageSize, _objectInfo.Length);


            this.AddValue(objectTrackerTable);

            objectTrackerTable.AddColumn(new TableResultColumn("ObjectType")
            { GetFunction = (i) => _objectInfo[i].Type.Name });

            // Alive is created minus disposed minus destroyed; for example, 12 created, 7 disposed
            // and 2 destroyed give 3.
            objectTrackerTable.AddColumn(new TableResultColumn("Alive")
            { GetFunction = (i) => _objectInfo[i].InstancesCreated - _objectInfo[i].InstancesDisposed - _objectInfo[i].InstancesDestroyed });

            objectTrackerTable.AddColumn(new TableResultColumn("Created")
            { GetFunction = (i) => _objectInfo[i].InstancesCreated });

            // The Orphaned column shows the destroyed count, the same term that Alive subtracts.
            objectTrackerTable.AddColumn(new TableResultColumn("Orphaned")
            { GetFunction = (i) => _objectInfo[i].InstancesDestroyed });

        }
    }

}
