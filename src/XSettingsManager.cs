namespace Xsa.Presentation.Host
{
    using System;
    using System.Collections.Generic;

    using Keysight.XFramework.Common;

    /// <summary>
    /// WPF implementation of <see cref="ISystemSettingsService"/>. It provides 
    /// a notification mechanism for all clients that have subscribed to 
    /// the <see cref="ISystemSettingsService.Changed"/> event of interest.
    /// </summary>
    public class XSettingsManager : ServiceBase, ISystemSettingsService
    {
        /// <summary>
        /// Settings are kept only in memory, so they are lost when the process ends. Values may be
        /// null.
        /// </summary>
        private Dictionary<string, object> m_settings = new Dictionary<string, object>();

        public XSettingsManager(ServiceContext serviceContext) : base(serviceContext)
        {
        }

        /// <summary>
        /// Gets a setting and returns it to the caller. 
        /// </summary>
        /// <param name="settingName">Setting to return.</param>
        /// <param name="defaultValue">Default value if it has not been set.</param>
        /// <returns>The requested setting.  If the requested 
        /// setting has not been defined using SetSetting, then 
        /// it will return the default passed as second argument. 
        /// If no default is provided then the default of the type 
        /// of the second argument is returned. </returns>
        /// <exception cref="System.ArgumentNullException">settingName is null.</exception>
        /// <exception cref="System.InvalidOperationException">Setting is not of the expected type.</exception>
        public T GetSetting<T>(string settingName, T defaultValue)
        {
            if (null == settingName)
            {
                throw new System.ArgumentNullException("settingName");
            }

            object retVal;
            if (!m_settings.TryGetValue(settingName, out retVal))
            {
                return defaultValue;
            }

            // A stored null passes this check and is cast to T, which gives default(T) for
            // reference types and throws for non-nullable value types.
            if (retVal != null && !(retVal is T))
            {
                throw new InvalidOperationException(string.Format("Setting {0} is not of the expected type {1}.", settingName, typeof(T).FullName));
            }

            return (T)retVal;
        }

        /// <summary>
        /// Sets a system configuration setting.
        /// </summary>
        /// <param name="settingName">The setting name.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentNullException">settingName is null.</exception>
        public void SetSetting<T>(string settingName, T value)
        {
            // Setting a value always raises Changed, even when the value has not changed. A null
            // name makes the dictionary indexer throw ArgumentNullException.
            m_settings[settingName] = value;

            // The handler is called straight from the event field, so any subscriber that throws
            // stops the rest of the handlers from running.
            if (null != this.Changed)
            {
                this.Changed(settingName);
            }
        }

        /// <summary>
        /// System Settings manager change event
        /// </summary>
        public event ServiceSettingChangeHandler Changed;

        public void Unsubscribe(object subscriber)
        {
            this.Unsubscribe<ServiceSettingChangeHandler>(ref this.Changed, subscriber);
        }
    }
}
