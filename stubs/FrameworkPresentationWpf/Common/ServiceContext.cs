// Stand-in for the UI framework's service registry (Keysight.XFramework.Common.ServiceContext):
// services kept by type, looked up here and then in the parent contexts up to the root. A root
// context holds the framework's plug-in manager and the instrument's front-panel device.
namespace Keysight.XFramework.Common
{
    using System;
    using System.Collections.Generic;

    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.InterPlugin;

    public class ServiceContext : IDisposable
    {
        private readonly Dictionary<Type, object> m_services = new Dictionary<Type, object>();

        private ServiceContext(ServiceContext parent)
        {
            Parent = parent;
        }

        public ServiceContext Parent { get; private set; }

        public ServiceContext RootContext
        {
            get { return Parent == null ? this : Parent.RootContext; }
        }

        /// <summary>A new root context holding the framework's own services and the instrument's front panel, opened.</summary>
        public static ServiceContext CreateRootContext()
        {
            ServiceContext root = new ServiceContext(null);
            root.Add(new PluginManager(root));
            FrontPanelDevice frontPanel = new FrontPanelDevice(KeyboardLayout.UXA);
            frontPanel.Open();
            root.Add<IFrontPanel>(frontPanel);
            return root;
        }

        public ServiceContext CreateChildContext()
        {
            return new ServiceContext(this);
        }

        public void Add<T>(T service)
        {
            m_services[typeof(T)] = service;
        }

        public void Add(object service)
        {
            m_services[service.GetType()] = service;
        }

        public T Get<T>()
        {
            object service;
            if (m_services.TryGetValue(typeof(T), out service))
            {
                return (T)service;
            }
            return Parent == null ? default(T) : Parent.Get<T>();
        }

        public void Dispose()
        {
            foreach (object service in new List<object>(m_services.Values))
            {
                IDisposable disposable = service as IDisposable;
                if (disposable != null && !ReferenceEquals(disposable, this))
                {
                    disposable.Dispose();
                }
            }
            m_services.Clear();
        }
    }
}
