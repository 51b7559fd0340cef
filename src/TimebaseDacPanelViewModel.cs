/*
 * Builds the timebase DAC dialog page from the view data's mode and user-selected value, plus a
 * computed read-only current DAC and two localized hint strings. The computed value picks the
 * calibrated value or the user value, depending on the mode.
 */
using System;

using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Types;
using Keysight.XFramework;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
	[View(typeof(TimebaseDacPanelView))]
	internal class TimebaseDacPanelViewModel : DialogPageViewModelEx
	{
		#region Properties
		public string CurrentTimebaseDacHeader
		{
			get
			{
				return SoftpanelResources.Methods.CurrentTimebaseDacHeader();
			}
		}
		#endregion Properties

		#region Constructors
		public TimebaseDacPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
			: base(model, parent, viewLocator, serviceContext)
		{
			// Initialize runs only when the object is exactly this class, so a derived class's
			// constructor does not get this initialization from here.
			if (GetType() == typeof(TimebaseDacPanelViewModel))
				Initialize();
		}

		protected void Initialize()
		{
			base.Initialize();
			Name.GetFunction = () => SoftpanelResources.TimebaseDAC;

			AddValue(ViewData["Timebase DAC"]);
			AddValue(ViewData["Timebase User Selected Value"]);

			// The computed value lists the mode, calibrated value and user value as its inputs, so
			// GetCurrentDAC reflects a change in any of the three.
			AddValue(new ComputedValue<int>(Data, "CurrentDAC", true, new object[] { ViewData["Timebase DAC"],
				ViewData["Timebase Calibrated Value"], ViewData["Timebase User Selected Value"]})
			{
				GetFunction = GetCurrentDAC
			});

			AddHintValue("AlignTimebaseDacMessage", SoftpanelResources.Methods.AlignTimebaseDacMessage);
			AddHintValue("AlignTimebaseDacCalMessage", SoftpanelResources.Methods.AlignTimebaseDacCalMessage);
		}
		#endregion Constructors

		/// <summary>
		/// Gets the current dac value
		/// </summary>
		/// <returns>the dac value</returns>
		private int GetCurrentDAC()
		{
			// Calibration mode yields the calibrated value, and any other mode yields the
			// user-selected value. Both are cast directly to int.
			var alignTimebaseMode = (AlignTimebaseMode)ViewData["Timebase DAC"].Value;
			if (alignTimebaseMode == AlignTimebaseMode.Calibration)
				return (int)ViewData["Timebase Calibrated Value"].Value;
			else
				return (int)ViewData["Timebase User Selected Value"].Value;
		}

		/// <summary>
		/// The callback runs once, when the page is built, so the hint keeps that text afterwards.
		/// </summary>
		private void AddHintValue(string key, Func<string> callback)
		{
			LocalStringValue stringValue = new LocalStringValue(key);
			stringValue.Value = callback();
			AddValue(stringValue);
		}
	}
}
