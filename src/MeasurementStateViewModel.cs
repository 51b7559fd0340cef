/*
 * Builds a key and value list describing the current application and measurement for the debug
 * page. After the base entries it adds an "Application" entry with the name, the application's
 * data dictionary entries and a blank separator. If a current measurement exists, it then adds a
 * "Measurement" entry with its own dictionary entries.
 */
using Agilent.SA.InstInterfaces;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    [View(typeof(MeasurementStateView))]
    class MeasurementStateViewModel : DataDictionaryViewModel
    {
        public MeasurementStateViewModel(IViewDataEx viewData, IViewModel parent, Locator viewLocator,
            ServiceContext serviceContext)
            : base(viewData, parent, viewLocator, serviceContext)
        {
            if (this.GetType() == typeof(MeasurementStateViewModel))
            {
                Initialize();
            }
        }

        protected override void BuildState()
        {
            // The base entries come first and this method appends after them to _content.
            base.BuildState();

            IApplicationContainer applicationContainer = InstrumentServiceProvider.GetService<IApplicationContainer>();
            Agilent.SA.Application.IApplication application = applicationContainer.CurrentApplication as Agilent.SA.Application.IApplication;
            // If the current application is missing or is not an
            // Agilent.SA.Application.IApplication, nothing is added beyond the base entries.
            if (application == null)
            {
                return;
            }

            _content.Add(new DataDictionaryEntry("Application", application.Name));
            _content.AddRange(AddContent(((IDataContainer)application).DataDictionary));
            // The entry with an empty key and value acts as a blank separator between the two
            // sections.
            _content.Add(new DataDictionaryEntry("", ""));

            Agilent.SA.Application.IMeasurement measurement = application.CurrentMeasurement;
            // With no current measurement, the list ends after the application section and its
            // separator.
            if (measurement != null)
            {
                _content.Add(new DataDictionaryEntry("Measurement", measurement.Name));
                _content.AddRange(AddContent(((IDataContainer)measurement).DataDictionary));
            }
        }
    }
}
