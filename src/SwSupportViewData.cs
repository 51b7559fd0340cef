/*
 * Builds a sortable table of software licenses and their support status from
 * ShowContent.GetSwSupportInfo. Each result becomes a SupportedItem stored in _data, and each
 * column's getter reads one field of it. The two converters turn a row's support status into a
 * Visibility, with the converter parameter naming the status to match, so a view can show or hide
 * elements per status.
 */
using System;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;
using Agilent.Sa.SystemApplication;
using Keysight.XFramework.Presentation;
using Keysight.XFramework;
using Keysight.XFramework.Common;

namespace Xsa.Presentation.Host
{
	public class SwSupportViewData : TableViewDataBase<SwSupportViewData.SupportedItem>
	{
		// ReSharper disable once UnusedMember.Global
		public SwSupportViewData(ServiceContext serviceContext, SortableLocalDataTable table) : base(serviceContext, table)
		{
		}

		protected override void AddColumns(LocalDataTable table)
		{

			table.AddColumn(new TableResultColumn("SwLicense") { GetFunction = GetFeature, LabelFunction = SoftpanelResources.Methods.SoftwareLicense, CanUserSort = true });

			table.AddColumn(new TableResultColumn("LicenseDescription") { GetFunction = GetDescription, LabelFunction = SoftpanelResources.Methods.DescriptionColumnHeader, CanUserSort = false });

			table.AddColumn(new TableResultColumn("SwSupportInfo") { GetFunction = GetSwSupportInfo, LabelFunction = SoftpanelResources.Methods.SwSupportExpDateColHeader, CanUserSort = true });

			// This and the next two columns have empty headers, so they show values without a
			// title.
			table.AddColumn(new TableResultColumn("SwSupportExpDate") { GetFunction = GetSwSupportExpDate, LabelFunction = ()=> "", CanUserSort = true });

			table.AddColumn(new TableResultColumn("SwSupportStatus") { GetFunction = GetSwSupportStatus, LabelFunction = () => "", CanUserSort = false });

			table.AddColumn(new TableResultColumn("ExpirationText") { GetFunction = GetExpirationText, LabelFunction = () => "", CanUserSort = true});
		}

		public void BuildSwSupportTable()
		{
			// Clearing first makes each call replace the rows rather than append to them.
			_data.Clear();
			ShowContent show = new ShowContent();
			var swSupportDataTable = show.GetSwSupportInfo();

			// fill the display table
			foreach (var item in swSupportDataTable)
			{
				// Copies feature, description, version date text, expiration text and status into
				// a row object.
				var swItem = new SupportedItem(item);  // output format that UI rows can process
				_data.Add(swItem);
			}
			FireDataChanged();
		}

		private object GetFeature(int index)
		{
			return _data[index].Feature;
		}

		private object GetDescription(int index)
		{
			return _data[index].Description;
		}

		private object GetSwSupportInfo(int index)
		{
			// Returns the whole item rather than one field, so the bound cell can use several of
			// its properties.
			return _data[index];
		}

		private object GetSwSupportExpDate(int index)
		{
			return _data[index].SwExpDate;
		}

		private object GetExpirationText(int index)
		{
			return _data[index].ExpirationText;
		}

		private object GetSwSupportStatus(int index)
		{
			return _data[index].SwSupportStatus;
		}

		/// <summary>
		/// Row type for the table. It orders by support status, then expiration date text, then
		/// feature name.
		/// </summary>
		public class SupportedItem : IComparable, IComparable<SupportedItem>
		{
			#region Properties
			public string Feature { get; set; }
			public string Description { get; set; }
			public string SwExpDate { get; set; }
			public ShowContent.SwSupportStatusType SwSupportStatus { get; set; }
			public string ExpirationText { get; set; }
			#endregion

			/// <summary>
			/// The parameterless constructor gives empty strings and STATUS_ERROR, so CompareTo
			/// never meets a null string on items built this way.
			/// </summary>
			public SupportedItem()
			{
				Feature = String.Empty;
				Description = String.Empty;
				SwExpDate = String.Empty;
				ExpirationText = String.Empty;
				SwSupportStatus = ShowContent.SwSupportStatusType.STATUS_ERROR;
			}

			public SupportedItem(ShowContent.SwSupportInfo info)
			{
				Feature = info.Feature;
				Description = info.Description;
				SwExpDate = info.VersionDateText;
				ExpirationText = info.ExpirationText;
				SwSupportStatus = info.SupportStatus;
			}

			public override string ToString()
			{
				return string.Format("{0}, '{1}', {2}, '{3}'", Feature, Description, SwExpDate, ExpirationText);
			}

			/// <summary>
			/// A null argument returns 1, so null sorts first. Any object that is not a
			/// SupportedItem returns -1.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (obj == null) return 1;
				return obj is SupportedItem ? CompareTo(obj as SupportedItem) : -1;
			}

			/// <summary>
			/// Each key decides only when the earlier keys are equal. For example, with equal
			/// status and equal SwExpDate, Feature "A" against "B" gives a negative result. Dates
			/// are compared as strings, not parsed as dates.
			/// </summary>
			public int CompareTo(SupportedItem other)
			{
				int result = 0;
				// sort order:  status, date, feature
				result = SwSupportStatus.CompareTo(other.SwSupportStatus);
				if (result != 0) return result;

				result = SwExpDate.CompareTo(other.SwExpDate);
				if (result != 0) return result;

				result = Feature.CompareTo(other.Feature);
				return result;
			}
		}
	}

	/// <summary>
	/// Returns Visible only when the bound status equals the enum member named by the parameter. An
	/// empty parameter, a null value, a non-status value or a name that does not parse all give
	/// Collapsed.
	/// </summary>
	public class SwSupportStatusToVisibilityConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (string.IsNullOrEmpty(parameter as string))
			{
				return System.Windows.Visibility.Collapsed;
			}

			if (value == null)
			{
				return System.Windows.Visibility.Collapsed;
			}

			if (value is ShowContent.SwSupportStatusType)
			{
				var status = (ShowContent.SwSupportStatusType)value;
				var compareStatus = ShowContent.SwSupportStatusType.STATUS_ERROR;
				// TryParse overwrites compareStatus, so the STATUS_ERROR initializer has no effect
				// on the result.
				if (Enum.TryParse(parameter as string, out compareStatus))
				{
					return status == compareStatus ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
				}

			}

			return System.Windows.Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// One-way use only: converting back throws NotImplementedException.
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Mirror of the converter above: a matching status gives Collapsed, and every other case,
	/// including bad input, gives Visible.
	/// </summary>
	public class SwSupportStatusToVisibilityInvertedConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (string.IsNullOrEmpty(parameter as string))
			{
				return System.Windows.Visibility.Visible;
			}

			if (value == null)
			{
				return System.Windows.Visibility.Visible;
			}

			if (value is ShowContent.SwSupportStatusType)
			{
				var status = (ShowContent.SwSupportStatusType)value;
				var compareStatus = ShowContent.SwSupportStatusType.STATUS_ERROR;
				if (Enum.TryParse(parameter as string, out compareStatus))
				{
					return status == compareStatus ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
				}
			}

			return System.Windows.Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// One-way use only: converting back throws NotImplementedException.
			throw new NotImplementedException();
		}
	}
}
