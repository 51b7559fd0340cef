/*
 * Loads hardware statistics from a new ShowContent instance into the shared _data list and shows
 * them as a two-column table. Each column's getter reads Column1 or Column2 of the row at the
 * index the table passes, so rows exist only after GetHardwareStatus runs.
 */
using System.Collections.Generic;
using System.Linq;
using Agilent.Sa.SystemApplication;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
	public class HardwareStatsViewData : TableViewDataBase<ShowContent.RowData>
	{
		public HardwareStatsViewData(ServiceContext serviceContext) : base(serviceContext, "HardwareStatsTable")
		{
		}

		public void GetHardwareStatus()
		{
			_data.Clear();
			var show = new Agilent.Sa.SystemApplication.ShowContent();
			var data = show.GetHardwareStats();
			_data.AddRange(data.ToList());
			base.FireDataChanged();
		}

		protected override void AddColumns(LocalDataTable table)
		{
			// ReSharper disable UnusedVariable
			var param = new TableResultColumn("Column1") { GetFunction = GetHeaderItem1 };
			table.AddColumn(param);
			var column = new TableResultColumn("Column2") { GetFunction = GetHeaderItem2 };
			table.AddColumn(column);
			// ReSharper restore UnusedVariable
			FireDataChanged();
		}

		/// <summary>
		/// The index must fall within the rows loaded by the last GetHardwareStatus call.
		/// </summary>
		private object GetHeaderItem1(int index)
		{
			return _data[index].Column1;
		}

		private object GetHeaderItem2(int index)
		{
			return _data[index].Column2;
		}
	}
}
