// Stand-in for the UI framework's value helpers (Keysight.XFramework.Presentation.ValueUtils).
namespace Keysight.XFramework.Presentation
{
    using Agilent.SA.InstInterfaces;

    public static class ValueUtils
    {
        // Adds every value of the view data to the view model, under the value's own key.
        public static void AddValuesByName(ViewModelBase viewModel, IViewDataEx viewData)
        {
            foreach (ValueBase value in viewData.Values)
            {
                viewModel.AddValue(value);
            }
        }

        // A new dependency on the system's "Locale" parameter (its ChangedAction runs when the
        // language changes); null when there is no system data service.
        public static DependencyValue LocaleValue
        {
            get
            {
                ISystemDataService service = InstrumentServiceProvider.GetService<ISystemDataService>();
                return service == null ? null : new DependencyValue(service.DataDictionary, "LocaleValue", "Locale");
            }
        }
    }
}
