// Stand-in for the instrument core's service registry (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using System.Collections.Generic;

    // Registry of the core's services by type; a missing service answers default(T).
    public static class InstrumentServiceProvider
    {
        private static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

        public static void AddService<T>(T service)
        {
            lock (Services)
            {
                Services[typeof(T)] = service;
            }
        }

        public static T GetService<T>()
        {
            lock (Services)
            {
                object service;
                return Services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
            }
        }

        // Forgets every service (tests start from an empty registry).
        public static void Clear()
        {
            lock (Services)
            {
                Services.Clear();
            }
        }
    }

    // Instance front of InstrumentServiceProvider.
    public class InstrumentServices
    {
        public T GetService<T>()
        {
            return InstrumentServiceProvider.GetService<T>();
        }
    }
}
