// Stand-in for the UI framework's host plug-in base (Keysight.XFramework.Presentation.Hosts): a
// host works in a child of the context it is given and creates the host view model.
namespace Keysight.XFramework.Presentation.Hosts
{
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation.InterPlugin;

    public interface IHostPluginViewModelApi
    {
        IViewModel CreateHostViewModel(ServiceContext serviceContext);
    }

    public class HostPluginViewModelManagerBase : PluginApi, IHostPluginViewModelApi
    {
        protected HostPluginViewModelManagerBase(IHostPluginViewModelApi parent, ServiceContext serviceContext)
        {
            ServiceContext = serviceContext.CreateChildContext();
        }

        public ServiceContext ServiceContext { get; private set; }

        public virtual IViewModel CreateHostViewModel(ServiceContext serviceContext)
        {
            return null;
        }
    }
}
