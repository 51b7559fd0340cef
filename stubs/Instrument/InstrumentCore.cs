// Stand-in for the instrument core's start-up: registers the core's stand-in services, as the core
// does before it loads the presentation host. The host program and the tests both start here.
namespace Agilent.SA.InstInterfaces
{
    public static class InstrumentCore
    {
        /// <summary>Registers a fresh set of the core's services, replacing any registered before.</summary>
        public static void RegisterServices()
        {
            InstrumentServiceProvider.Clear();
            InstrumentServiceProvider.AddService<ISystemApplication>(new SystemApplication(new[] { "en-US", "de-DE", "ja-JP", "zh-CN" }));
            InstrumentServiceProvider.AddService<ISystemDataService>(new SystemDataService());
        }
    }
}
