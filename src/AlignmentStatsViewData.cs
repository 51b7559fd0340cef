/*
 * Loads alignment statistics from a new ShowContent instance into the shared _data list and shows
 * them as a two-column table. AddColumns only wires each column to a getter that reads Column1 or
 * Column2 of a row, so GetAlignmentData must run before rows can be shown.
 */
using System.Collections.Generic;
using System.Linq;
using Agilent.Sa.SystemApplication;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
	public class AlignmentStatsViewData : TableViewDataBase<ShowContent.RowData>
	{
		public AlignmentStatsViewData(ServiceContext serviceContext) : base(serviceContext, "AlignStatsTable")
		{
		}

		public void GetAlignmentData()
		{
			// Clearing first makes each call replace the rows rather than append to them.
			_data.Clear();
			var show = new Agilent.Sa.SystemApplication.ShowContent();
			var data = show.GetAlignmentStats();
			_data.AddRange(data.ToList());
			base.FireDataChanged();
		}

		protected override void AddColumns(LocalDataTable table)
		{
			// ReSharper disable UnusedVariable
			var param = new TableResultColumn("Column1") { GetFunction = GetColumn1 };
			table.AddColumn(param);
			var column = new TableResultColumn("Column2") { GetFunction = GetColumn2 };
			table.AddColumn(column);
			// ReSharper restore UnusedVariable
		}

		private object GetColumn2(int arg)
		{
			return _data[arg].Column2;
		}

		private object GetColumn1(int arg)
		{
			return _data[arg].Column1;
		}
	}
}
