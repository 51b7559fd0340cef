/*
 * Builds a measurement view model for running without a GUI. It sets the view data, attaches a
 * blank hardkey panel, and adds one results view for each view info the measurement declares.
 * Display, short and tab names come from the locator's leaf token, flattened onto one line. If no
 * views are declared, a default view is added to the measurement info and a single "Normal"
 * results view stands in.
 */
using System.ComponentModel.Composition;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Agilent.SA.InstInterfaces;
using Agilent.SA.BaseInst.ResourceCatalog;

namespace Xsa.Presentation.Host.NoGuiVVM
{
    public class NoGuiMeasurementViewModel : MeasurementViewModelBaseEx
    {
        public NoGuiMeasurementViewModel(
            IMeasurementEx measurement, IViewModel parent, Locator locator, ServiceContext serviceContext)
            : base(measurement, parent, locator, serviceContext)
        {
            // Subclasses skip Initialize here; only an instance of exactly this type runs it in
            // the constructor.
            if (GetType() == typeof(NoGuiMeasurementViewModel))
                Initialize();
            // ViewData must be set before AddViews, which reads its Measurement back out.
            ViewData = new MeasurementViewData(measurement, new ValuesInfo(), ServiceContext);
            AddChild(new BlankHardkeyPanelViewModel(measurement, this, ViewLocator.CreateChild(" "), ServiceContext), true);
            AddViews();

            var nameString = ViewLocator.LeafToken.Name;
            var shortNameString = ChangeLineFeedsToSpaces(nameString);
            Name.Value = nameString;
            ShortName.Value = shortNameString;
            TabName.Value = shortNameString;
        }

        private void AddViews()
        {
            // A measurement of another type casts to null here, which sends AddViews down the
            // default-view branch.
            var measurement = ((ViewData)ViewData).Measurement as Agilent.SA.Application.IMeasurement;
           
            if(measurement == null || measurement.MeasurementInfo == null || measurement.MeasurementInfo.ViewInfos.Count == 0)
            {
                // The default view is added only when measurement info exists; the results view
                // below still uses the fixed names, not that view's.
                if(measurement != null && measurement.MeasurementInfo != null)
                    (measurement.MeasurementInfo as MeasurementInfo)?.AddDefaultView();

                var nameString = "Normal";
                var name = "DefaultNormal";
                AddResultView(new NoGuiResultsViewModel(name, ViewData, this, ViewLocator.CreateChild(nameString), ServiceContext));  
            }
            else
            {
                foreach (var viewinfo in measurement.MeasurementInfo.ViewInfos)
                {
                    var name = viewinfo.Name;
                    // Each results view takes the view info's Name, and its child locator is keyed
                    // by the view info's Label.
                    AddResultView(new NoGuiResultsViewModel(name, ViewData, this, ViewLocator.CreateChild(viewinfo.Label), ServiceContext));  
                }
            }
        }

        public static string ChangeLineFeedsToSpaces(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            // For example, "Swept|SA" becomes "Swept SA".
            value = value.Replace('|', ' ');
            value = value.Replace(System.Environment.NewLine, " ");
            // These two calls match the literal backslash-r and backslash-n text, not control
            // characters.
            value = value.Replace("\\r", " "); 
            value = value.Replace("\\n", " "); 
            // A single pass shrinks each pair of spaces, so three spaces become two, not one; "&&"
            // then collapses to "&".
            value = value.Replace("  ", " ");
            value = value.Replace("&&", "&");
            return value;
        }
    }
}
