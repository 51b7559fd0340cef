/*
 * Loads hardware inventory rows from a new ShowContent instance and shows them in an eight-column
 * table with localized headers. Each column's getter reads one of Column1 to Column8 from the row
 * at the table's index. GetHardwareInfo must run to fill or refresh _data, and it raises a change
 * notification afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.Sa.SystemApplication;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
	public class HardwareViewData : TableViewDataBase<ShowContent.RowData>
	{
		// ReSharper disable once UnusedMember.Global
		public HardwareViewData(ServiceContext serviceContext) : base(serviceContext, "HardwareTable")
		{
		}

		public void GetHardwareInfo()
		{
			// Clearing first makes each call replace the rows rather than append to them.
			_data.Clear();
			var show = new Agilent.Sa.SystemApplication.ShowContent();
			var data = show.GetHardwareInfo();
			_data.AddRange(data.ToList());
			base.FireDataChanged();
		}

		protected override void AddColumns(LocalDataTable table)
		{

			// Columns are added in the order Column1 through Column8, so the table shows assembly
			// name, part number, serial number, material revision, revision, OF revision, hardware
			// id and misc from left to right.
			table.AddColumn(new TableResultColumn("AssemblyName") { GetFunction = GetAssemblyName, LabelFunction = SoftpanelResources.Methods.AssemblyName });

			table.AddColumn(new TableResultColumn("PartNumber") { GetFunction = GetPartNum, LabelFunction = SoftpanelResources.Methods.PartNumber });

			table.AddColumn(new TableResultColumn("SerialNumber") { GetFunction = GetSerialNum, LabelFunction = SoftpanelResources.Methods.SerialNumber });

			table.AddColumn(new TableResultColumn("MaterialRevision") { GetFunction = GetMatRev, LabelFunction = SoftpanelResources.Methods.MaterialRevsion });

			table.AddColumn(new TableResultColumn("Revision") { GetFunction = GetRevision, LabelFunction = SoftpanelResources.Methods.Revision });

			table.AddColumn(new TableResultColumn("OFRevision") { GetFunction = GetOFRevision, LabelFunction = SoftpanelResources.Methods.OFRevision });

			table.AddColumn(new TableResultColumn("HwID") { GetFunction = GetHardwareId, LabelFunction = SoftpanelResources.Methods.HardwareId });

			table.AddColumn(new TableResultColumn("Misc") { GetFunction = GetMisc, LabelFunction = SoftpanelResources.Methods.Misc });
		}

		/// <summary>
		/// Every getter below reads a fixed RowData field, so reordering the AddColumns calls
		/// changes the display order but not which field each header shows.
		/// </summary>
		private object GetMisc(int arg)
		{
			return _data[arg].Column8;
		}

		private object GetHardwareId(int arg)
		{
			return _data[arg].Column7;
		}

		private object GetOFRevision(int arg)
		{
			return _data[arg].Column6;
		}

		private object GetRevision(int arg)
		{
			return _data[arg].Column5;
		}

		private object GetMatRev(int arg)
		{
			return _data[arg].Column4;
		}

		private object GetSerialNum(int arg)
		{
			return _data[arg].Column3;
		}

		private object GetPartNum(int arg)
		{
			return _data[arg].Column2;
		}

		private object GetAssemblyName(int arg)
		{
			return _data[arg].Column1;
		}
	}
}
