// Stand-in for the UI framework's plug-in loading (Keysight.XFramework.Presentation.InterPlugin): the
// installed plug-ins are listed by their API type's name and loaded by creating that type.
namespace Keysight.XFramework.Presentation.InterPlugin
{
    using System;
    using System.Collections.Generic;

    using Keysight.XFramework.Common;

    /// <summary>Base of a plug-in's entry point.</summary>
    public abstract class PluginApi
    {
        public virtual void InitializePlugin()
        {
        }
    }

    public class PluginInfo
    {
        public PluginInfo(string apiTypeName, bool isHost)
        {
            ApiTypeName = apiTypeName;
            IsHost = isHost;
        }

        /// <summary>Assembly-qualified name of the plug-in's <see cref="PluginApi"/> class.</summary>
        public string ApiTypeName { get; private set; }

        public bool IsHost { get; private set; }
    }

    public class PluginManager
    {
        public PluginManager(ServiceContext serviceContext)
        {
            InstalledPlugins = new List<PluginInfo>();
        }

        public List<PluginInfo> InstalledPlugins { get; private set; }

        public T LoadPlugin<T>(PluginInfo pluginInfo) where T : PluginApi
        {
            T plugin = (T)Activator.CreateInstance(Type.GetType(pluginInfo.ApiTypeName, true));
            plugin.InitializePlugin();
            return plugin;
        }
    }
}
