using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Presentation.Hosts;
using Keysight.XFramework.Presentation.Infrastructure;

namespace Xsa.Presentation.Host
    {
    /// <summary>
    /// Provides infrastructure to query and run plugins and keep track of the instrument application. 
    /// There is one HostPluginManager per HostApplication (e.g. instrument, display-only, ...)
    /// </summary>
    public class PresentationHostBase : HostPluginViewModelManagerBase
        {
        #region Constructor

        /// <summary>
        /// Constructs the Host Plugin Manager
        /// </summary>
        protected PresentationHostBase() : base(null, ServiceContext.CreateRootContext())
            {
            // The logger is set up before the services so that their constructors can log.
            SaLogger.Initialize();
            InitializeServices();
            }
        #endregion Constructor

        #region ServiceInitializer

        /// <summary>
        /// Order matters: SaCultureManager and SkinManager are each added by concrete type first
        /// and then fetched again to register the same instance under their interface.
        /// </summary>
        private void InitializeServices()
            {
            ServiceContext.RootContext.Add(new SearchManager(ServiceContext));
            ServiceContext.Add<ISystemSettingsService>(new XSettingsManager(ServiceContext));
            ServiceContext.Add(new SaCultureManager(ServiceContext));
            // Registers the same instance, so ICultureService and SaCultureManager resolve to one
            // object.
            ServiceContext.Add<ICultureService>(ServiceContext.Get<SaCultureManager>());
            ServiceContext.Add(new SkinManager(ServiceContext));
            // The skin service goes into the root context, whereas the concrete SkinManager goes
            // into this context.
            ServiceContext.RootContext.Add<ISkinService>(ServiceContext.Get<SkinManager>());
            ServiceContext.Add(new ScreenCaptureManager(ServiceContext));
            ServiceContext.Add(new PrintManager(ServiceContext));
            }
        #endregion ServiceInitializer

        /// <summary>
        /// Runs the host manager
        /// </summary>
        public virtual void Run()
            {
            }
        /// <summary>
        /// Initializes the plugin
        /// </summary>
        public override void InitializePlugin()
            {
            base.InitializePlugin();
            SkinManager skinManager = ServiceContext.Get<SkinManager>();
            // Skins are added before SetSkin so that a registered skin exists to match
            // Large/Color.
            skinManager.AddSkins(new ISkin[] { new XsaSkin(), new XsaFilled(), new XsaOutline() });
            skinManager.SetSkin(SkinSize.Large, SkinColor.Color);
            }
        }
    }
