// Stand-in for the UI framework's settings and service bases (Keysight.XFramework.Common).
namespace Keysight.XFramework.Common
{
    using System;
    using System.Linq;

    public delegate void ServiceSettingChangeHandler(string settingName);

    public interface ISystemSettingsService
    {
        event ServiceSettingChangeHandler Changed;

        T GetSetting<T>(string settingName, T defaultValue);

        void SetSetting<T>(string settingName, T value);

        void Unsubscribe(object subscriber);
    }

    /// <summary>Base of the framework's services: knows its context and detaches subscribers.</summary>
    public class ServiceBase
    {
        public ServiceBase(ServiceContext serviceContext)
        {
            ServiceContext = serviceContext;
        }

        public ServiceContext ServiceContext { get; private set; }

        /// <summary>Removes from <paramref name="handler"/> every delegate whose target is the subscriber.</summary>
        protected void Unsubscribe<D>(ref D handler, object subscriber) where D : class
        {
            Delegate all = handler as Delegate;
            if (all == null)
            {
                return;
            }
            foreach (Delegate d in all.GetInvocationList().Where(d => ReferenceEquals(d.Target, subscriber)))
            {
                all = Delegate.Remove(all, d);
            }
            handler = all as D;
        }
    }

    public static class Reflect
    {
        public static T CreateInstance<T>(Type type)
        {
            return (T)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>(Type type, object[] arguments, bool nonPublic)
        {
            return (T)Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | (nonPublic ? System.Reflection.BindingFlags.NonPublic : 0), null, arguments, null);
        }
    }
}
