// Stand-in for the instrument core's start-up: registers the core's stand-in services, as the core
// does before it loads the presentation host. The host program and the tests both start here.
namespace Agilent.SA.InstInterfaces
{
    using Agilent.SA.Application;
    using Agilent.SA.PlatformDatabase;
    using Agilent.SA.Utils;
    using Keysight.Ccl.Api.Lxi;
    using Keysight.SA.InstConfInterfaces;

    public static class InstrumentCore
    {
        /// <summary>
        /// Registers a fresh set of the core's services, replacing any registered before, with every
        /// licence and access answer back at "not allowed".
        /// </summary>
        public static void RegisterServices()
        {
            InstrumentServiceProvider.Clear();
            LicenseUtil.InstrumentProductFamily = ProductFamilyEnum.X_Series;
            LicenseUtil.IsDiskAccessAllowed = false;
            LicenseUtil.IsLaunchingProgramsAllowed = false;
            LicenseUtil.Nf2Licensed = false;
            IoUtils.ExtMixerIsLicensed = false;
            UserUtil.IsAdministrator = false;
            Account.IsFactory = false;
            WebSiteData.Instance = new WebSiteData();
            FpgaUtil.FpgaUpdateLaunched = false;

            SystemDataService systemData = new SystemDataService();
            InstrumentServiceProvider.AddService<ISystemDataService>(systemData);
            InstrumentServiceProvider.AddService<ISystemApplication>(new SystemApplication(systemData, new[] { "en-US", "de-DE", "ja-JP", "zh-CN" }));

            ApplicationContainer container = new ApplicationContainer();
            InstrumentServiceProvider.AddService<IApplicationContainer>(container);
            InstrumentServiceProvider.AddService<IApplicationFinder>(container);
            InstrumentServiceProvider.AddService<IVirtualViewManager>(new VirtualViewManager(container));
            InstrumentServiceProvider.AddService<IStateManager>(new StateManager());
            InstrumentServiceProvider.AddService<IUndoRedoManager>(new UndoRedoManager());
            MessageService messages = new MessageService();
            InstrumentServiceProvider.AddService<IMessageService>(messages);
            InstrumentServiceProvider.AddService<ISAScpiEvents>(messages);
            InstrumentServiceProvider.AddService<IMultiMeasurementSequencer>(new MultiMeasurementSequencer());

            InstrumentServiceProvider.AddService<IAlignmentService>(new AlignmentService());
            InstrumentServiceProvider.AddService<IGpibService>(new GpibService());
            InstrumentServiceProvider.AddService<IFpgaData>(new FpgaData());
            ScpiServer scpi = new ScpiServer();
            InstrumentServiceProvider.AddService<IScpiServer>(scpi);
            InstrumentServiceProvider.AddService<IScpiSession>(scpi);
            InstrumentServiceProvider.AddService<IDiagRuntimeData>(new DiagRuntimeData());
            InstrumentServiceProvider.AddService<IPhysicsStatusProvider>(new PhysicsStatusProvider());
            PlatformDatabaseData platform = new PlatformDatabaseData();
            platform.Items["FreqMax"] = 26.5e9;
            InstrumentServiceProvider.AddService<IPlatformDatabase>(platform);
        }
    }
}
