/*
 * Resolves context help for the touch UI to local HTML files in a TouchUIHelp folder beside the
 * entry assembly. At construction it reads a CSV that maps mode SCPI names to help subfolders.
 * Whenever the active measurement changes, it reloads the help-ID map from a per-mode,
 * per-measurement CSV under Locators. ResolvePath picks the folder for the active mode and builds
 * a file URL, while the Generate and Update methods write help-ID files to C:\Temp. Parse errors
 * are gathered in StringBuilders through callbacks and then logged.
 */
namespace Xsa.Presentation.Host
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Reflection;
	using System.Xaml;

	using Keysight.XFramework.Common;
	using Keysight.XFramework.Model.Common;
	using Keysight.XFramework.Presentation;
	using System.Windows;
	using Keysight.XFramework.Presentation.Hosts;

	internal class SaHelpManager : Keysight.XFramework.Presentation.Hosts.HelpManager
	{
		#region Paths

		private string ExecutingDir;
		private string RootHelpDir;
		private string LocatorDir;

		private const string TempDir = @"C:\Temp";
		private const string HelpIdMapFileName = "HelpIdMap.csv";
		private const string ModeUrlMapFilename = "ModeSpecificURLs.csv";
		#endregion

		private const string _existing = "Existing";
		private const string TouchHelpDir = "TouchUIHelp";
		private const string FlexUiSubpath = "FlexUI.htm#cshid=";

		private Locator _currentMeasurement;
		private Dictionary<string, string> ModeUrlMapping;
		private StringBuilder ModeUrlMapErrors;
		private StringBuilder _helpIdErrorList;

		public SaHelpManager(ServiceContext serviceContext) : base(serviceContext)
		{
			ExecutingDir = Path.GetDirectoryName(new Uri(Assembly.GetEntryAssembly().CodeBase).LocalPath);
			RootHelpDir = Path.Combine(ExecutingDir, TouchHelpDir);
			LocatorDir = Path.Combine(RootHelpDir, "Locators");

			LoadModeUrlMapping();
		}

		private void LoadModeUrlMapping()
		{
			if (ModeUrlMapping == null) {
				ModeUrlMapping = new Dictionary<string, string>();
			}

			string mapFilepath = Path.Combine(RootHelpDir, ModeUrlMapFilename);

			ModeUrlMapErrors = new StringBuilder();

			// Parser errors reach ModeUrlMapErrors through OnModeUrlMapError, and the builder was
			// just emptied, so only this file's problems are logged.
			List<string[]> table = ProcessCsvFile(mapFilepath, OnModeUrlMapError);
			if (ModeUrlMapErrors.Length > 0) {
				Log.Error("Errors found while processing Mode/URL map file " + mapFilepath + ": \n\n" + ModeUrlMapErrors.ToString());
			}

			if (table == null) {
				Log.Error("Unable to process Mode/URL map file " + mapFilepath);
				return;
			}

			foreach (string[] row in table) {
				// Each row maps a mode's SCPI name in the first column to a folder in the second;
				// a repeated name makes Dictionary.Add throw.
				ModeUrlMapping.Add(row[0], row[1]);
			}
		}

		private void OnModeUrlMapError(int line, string error)
		{
			if (ModeUrlMapErrors == null) {
				ModeUrlMapErrors = new StringBuilder();
			}

			ModeUrlMapErrors.AppendLine("Error handling line " + line + ": " + error);
		}

		#region HelpManager Overrides


		protected override void LoadHelpIdsInternal(Locator locator)
		{
			base.LoadHelpIdsInternal(locator);

			// The ancestor at level 2 from the root (mode at 1, measurement at 2) is the
			// measurement, so the map is reloaded only when the measurement changes.
			Locator l = locator.Ancestor(2);
			if (_currentMeasurement == l) {
				return;
			}

			_currentMeasurement = l;
			// The map is cleared before the load, so a measurement with no map file ends with an
			// empty map rather than the previous measurement's IDs.
			HelpIdMap.Clear();
			string filepath = GetModeMeasHelpFilePath(l);
			if (File.Exists(filepath)) {
				LoadHelpIdMapFile(filepath, HelpIdMap, HelpIdErrorHandler);    // inherited common help manager method
			}

			if (_helpIdErrorList != null && _helpIdErrorList.Length > 0) {
				Log.Error("Errors processing HelpIdMap from file " + filepath + ":\r\n" + _helpIdErrorList.ToString());
				// Reset so that errors from the next load are reported on their own.
				_helpIdErrorList = null;
			}
		}

		protected override string ResolvePath(HelpId id)
		{
			string mode = (GetService<IHostViewModel>() as HostViewModel).ActiveMode.ApplicationInfo.ScpiName;
			string url;

			if (mode != null && ModeUrlMapping.ContainsKey(mode)) {
				url = Path.Combine(RootHelpDir, ModeUrlMapping[mode], FlexUiSubpath + id.Id);
			}
			else {
				url = Path.Combine(RootHelpDir, "HtmlHelp", FlexUiSubpath + id.Id);
			}

			return "file:///" + url;
		}

		private void HelpIdErrorHandler(int lineNumber, string message)
		{
			if (_helpIdErrorList == null) {
				_helpIdErrorList = new StringBuilder();
			}

			_helpIdErrorList.AppendLine("Error while loading help IDs, line " + lineNumber + ": " + message);
		}
		#endregion

		public void GenerateHelpFile()
		{
			ModeViewModel activeMode = ((HostViewModel)GetService<IHostViewModel>()).ActiveMode;
			MeasurementViewModelBase activeMeasurement = activeMode.ActiveMeasurement;
			this.GenerateHelpFile(activeMeasurement, GetModeMeasHelpFilePath(activeMeasurement.ViewLocator, true));
		}

		public void UpdateHelpFile()
		{
			if (HelpIdMap == null) {
				// The error is only collected here; it reaches the log when LoadHelpIdsInternal
				// next sees a measurement change.
				HelpIdErrorHandler(0, "Help file has not been loaded");
				return;
			}

			ModeViewModel activeMode = ((HostViewModel)GetService<IHostViewModel>()).ActiveMode;
			MeasurementViewModelBase activeMeasurement = activeMode.ActiveMeasurement;

			// generate help file
			this.GenerateHelpFile(activeMeasurement, GetModeMeasHelpFilePath(activeMeasurement.ViewLocator, true));

			// update existing help
			string updateFilepath = GetModeMeasHelpFilePath(activeMeasurement.ViewLocator, true);
			// The "Existing" variant of the same temp path; GenerateExistingHelpFile gets both
			// paths together with the current HelpIdMap.
			string existingFilepath = GetModeMeasHelpFilePath(activeMeasurement.ViewLocator, true, true);
			this.GenerateExistingHelpFile(updateFilepath, existingFilepath, HelpIdMap, HelpIdErrorHandler);
		}

		private string GetModeMeasHelpFilePath(Locator locator, bool generatingHelp = false, bool existing = false)
		{
			// Index 1 is the mode and index 2 the measurement, so the locator must reach at least
			// that depth.
			string mode = locator[1].Name;
			string meas = locator[2].Name;
			mode = mode.Replace(" ", "");
			meas = meas.Replace(" ", "");
			meas = meas.Replace("/", "");
			meas = meas.Replace("-", "");
			meas = meas.Replace("|", "");

			StringBuilder filepath = new StringBuilder();

			if (generatingHelp) {
				filepath.Append(TempDir);
			}
			else {
				filepath.Append(LocatorDir);
			}
			filepath.Append("/");
			filepath.Append(mode);
			filepath.Append(meas);
			if (existing) {
				filepath.Append(_existing);
			}
			// For mode "Mode A" and measurement "Log/Plot - X" this builds LocatorDir +
			// "/ModeALogPlotXHelpIdMap.csv", or "C:\Temp/ModeALogPlotXExistingHelpIdMap.csv" when
			// generating with existing set.
			filepath.Append(HelpIdMapFileName);

			return filepath.ToString();
		}
	}
}
