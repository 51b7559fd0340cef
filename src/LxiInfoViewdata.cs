/*
 * Extends the standard header table with LXI rows from CreateLxiHeader. It keeps a reference to
 * the row whose label is the MAC address, so the callback passed to CreateLxiHeader can update
 * that row's text in place.
 */
using System.Collections.Generic;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.Sa.SystemApplication;
using Keysight.XFramework.Common;

namespace Xsa.Presentation.Host
{
	public class LxiInfoViewData : StdHeaderViewData
	{
		private ShowContent.RowData _macRowData;

		public LxiInfoViewData(ServiceContext serviceContext, bool onlySysInfo = false) : base(serviceContext, onlySysInfo)
		{
		}

		public override void BuildHeader()
		{
			base.BuildHeader();
			_data.AddRange(content.CreateLxiHeader(UpdateMacAddressText));
			//获取mac地址信息
			foreach (var rowData in _data)
			{
				// If several rows carry the MAC address label, the last one wins.
				if(rowData.Column1 != Agilent.SA.BaseInst.ResourceCatalog.SystemContent.MacAddress)
					continue;
				_macRowData = rowData;
			}
			FireDataChanged();
		}

		private void UpdateMacAddressText(string macAddress)
		{
			// A notification is raised only when a MAC row exists and its text actually changes.
			if (_macRowData != null && _macRowData.Column2 != macAddress)
			{
				_macRowData.Column2 = macAddress;
				FireDataChanged();
			}
		}
	}
}
