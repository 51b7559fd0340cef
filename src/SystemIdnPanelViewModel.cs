using System;
using System.Collections.Generic;

using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Types;
using Keysight.XFramework;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Model.Common;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Keysight.SA.InstConfInterfaces;

namespace Xsa.Presentation.Host
{
	[View(typeof(SystemIdnPanelView))]
	internal class SystemIdnPanelViewModel : DialogPageViewModelEx<IViewData>
	{
		#region Properties
		private const string CustomIdnName = "CustomIDN";

		/// <summary>
		/// Gets the title for the user-defined IDN string.
		/// </summary>
		public string UserIdnHeader
		{
			get
			{
				return SoftpanelResources.Methods.UserIdn();
			}
		}

		/// <summary>
		/// Gets the title for the IDN string output by the current instrument.
		/// </summary>
		public string CurrentIdnHeader
		{
			get
			{
				return SoftpanelResources.Methods.CurrentIdnHeader();
			}
		}
		#endregion Properties

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SystemIdnPanelViewModel" /> class.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="viewLocator">The view locator.</param>
		/// <param name="serviceContext">The service context.</param>
		public SystemIdnPanelViewModel(IViewData model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
			: base(model, parent, viewLocator, serviceContext)
		{
			// Runs setup only for this exact type, so a derived class can run Initialize itself
			// after its own construction.
			if (GetType() == typeof(SystemIdnPanelViewModel))
				Initialize();
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected void Initialize()
		{
			base.Initialize();
			Name.GetFunction = () => SoftpanelResources.SystemIdnResponse;
			// The IDN type value must be added before the computed value below, which looks it up
			// in Values.
			AddValue(ViewData["SystemIdnType"]);
			// Maps the local name CustomIDN to the key of the stored custom IDN setting.
			var nameToIdDic = new Dictionary<string, string> { { CustomIdnName, SystemDataKeys.CustomIdn} };
			StringParamValue customIdnValue = new StringParamValue(Data, CustomIdnName, nameToIdDic);
			customIdnValue.LabelFunc = SoftpanelResources.Methods.UserIdn;

			AddValue(customIdnValue);

			// Depends on the type and custom string, so the current IDN is recomputed when either
			// one changes.
			AddValue(new ComputedValue<string>(Data, "CurrentIDN", true, new object[] { Values["SystemIdnType"], Values[CustomIdnName] })
			{
				GetFunction = GetCurrentIDN
			});
			// adding set default push button
			LocalActionValue value = new LocalActionValue("SetDefaultUserIdn");
			value.LabelFunc = SoftpanelResources.Methods.SetDefaultUserIdn;
			value.Action = OnSetDefaultUserIDN;
			AddValue(value);

			// The hint is read once when the panel is built, so the type it names is the one set
			// at that time.
			LocalStringValue stringValue = new LocalStringValue("SystemIdnMessage") { Value = SystemIdnHintText};
			AddValue(stringValue);
		}

		private static string SystemIdnHintText
		{
			get
			{
				// Falls back to Factory when no system data service is present.
				var idnResponseType = IdnResponseType.Factory;

				//get the idn value
				ISystemDataService systemDataService = InstrumentServiceProvider.GetService<ISystemDataService>();
				if (systemDataService != null)
				{
					idnResponseType = systemDataService.DataDictionary.SafeGetValue<IdnResponseType>("SystemIdnType");
				}

				//build hint string
				string messageValue = String.Format(SoftpanelResources.SystemIdnMessage,
					EnumUtils.GetGuiName(IdnResponseType.Factory), ProductNames.CompanyName, EnumUtils.GetGuiName(IdnResponseType.KeysightTechnologies), EnumUtils.GetGuiName(IdnResponseType.Custom),
					EnumUtils.GetGuiName(idnResponseType));
				return messageValue;
			}
		}
		#endregion Constructors

		#region Methods
		//**************************************************************
		// implementing set default user IDN
		//**************************************************************
		private void OnSetDefaultUserIDN()
		{
			// The cast result is not checked, so the value under CustomIdnName must be a
			// StringParamValue.
			var idnValue = Values[CustomIdnName] as StringParamValue;
			idnValue.Value = CustomIdentificationHelper.FactoryIdn;
		}
		#endregion Methods

		/// <summary>
		/// Gets the current idn value
		/// </summary>
		/// <returns></returns>
		private string GetCurrentIDN()
		{
			// Any type that is not Custom or KeysightTechnologies returns the factory string.
			var idnResponseType = (IdnResponseType)Values["SystemIdnType"].Value;
			switch (idnResponseType)
			{
				case IdnResponseType.Custom:
					return Values[CustomIdnName].Value as string;
				case IdnResponseType.KeysightTechnologies:
					return CustomIdentificationHelper.AgilentIdn;
				case IdnResponseType.Factory:
				default:
					return CustomIdentificationHelper.FactoryIdn;
			}
		}
	}
}
