/*
 * Adds the system application's data dictionary to the debug page's key and value list. The
 * entries come after the base entries, under a "System" header entry with an empty value.
 */
using Agilent.SA.InstInterfaces;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    /// <summary>
    /// This reuses MeasurementStateView, the same view type MeasurementStateViewModel declares.
    /// </summary>
    [View(typeof(MeasurementStateView))]
    class SystemStateViewModel : DataDictionaryViewModel
    {
        public SystemStateViewModel(IViewDataEx viewData, IViewModel parent, Locator viewLocator,
            ServiceContext serviceContext)
            : base(viewData, parent, viewLocator, serviceContext)
        {
            if (this.GetType() == typeof(SystemStateViewModel))
            {
                Initialize();
            }
        }

        protected override void BuildState()
        {
            base.BuildState();

            ISystemApplication systemApplication = InstrumentServiceProvider.GetService<ISystemApplication>();
            _content.Add(new DataDictionaryEntry("System", ""));
            // The service result is cast to IDataContainer to reach its DataDictionary, which
            // AddContent turns into entries.
            _content.AddRange(AddContent(((IDataContainer)systemApplication).DataDictionary));
        }
    }
}
