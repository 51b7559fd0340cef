// Stand-in for the UI framework's empty hard-key panel (Keysight.XFramework.Presentation.BlankHardkeyPanelViewModel):
// the panel of a measurement that shows no keys.
namespace Keysight.XFramework.Presentation
{
    using Agilent.SA.InstInterfaces;
    using Keysight.XFramework.Common;

    public class BlankHardkeyPanelViewModel : ViewModelBase
    {
        public BlankHardkeyPanelViewModel(IMeasurementEx measurement, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(parent, viewLocator, serviceContext)
        {
            Measurement = measurement;
            if (GetType() == typeof(BlankHardkeyPanelViewModel))
            {
                Initialize();
            }
        }

        public IMeasurementEx Measurement { get; private set; }
    }
}
