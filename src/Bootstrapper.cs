/*
 * Starts the application. It builds the root service context and loads every installed plugin that
 * is not a host, so they are in place before the host is made. It then creates the host named by a
 * "type,assembly" string, runs it, and disposes the context after Run returns.
 */
namespace Xsa.Presentation.Host
{
	using System;
	using System.Reflection;

	using Keysight.XFramework.Common;
	using Keysight.XFramework.Model.Common;
	using Keysight.XFramework.Presentation;
	using Keysight.XFramework.Presentation.Hosts;
	using Keysight.XFramework.Presentation.InterPlugin;

	public class Bootstrapper
	{
		public static void LoadHost(string hostAssemblyQualifiedName)
		{
			ServiceContext serviceContext = ServiceContext.CreateRootContext();

			PluginManager pluginManager = serviceContext.Get<PluginManager>();

			foreach (PluginInfo pluginInfo in pluginManager.InstalledPlugins) {
				if (!pluginInfo.IsHost) {
					pluginManager.LoadPlugin<PluginApi>(pluginInfo);
				}
			}

			PresentationHostBase presentationHost = LoadHostInternal(hostAssemblyQualifiedName);
			presentationHost.Run();

			((IDisposable)serviceContext).Dispose();
		}

		private static PresentationHostBase LoadHostInternal(string aqn)
		{
			try {
				// Splitting with a count of 2 cuts only at the first comma, so "Ns.Host,HostAsm,
				// Culture=neutral" gives type "Ns.Host" and keeps the full assembly display name.
				string[] parts = aqn.Split(new char[] { ',' }, 2);

				if (parts.Length != 2) {
					throw new ArgumentException("Host assembly qualified name must be of the form 'type,assembly'");
				}

				string typeName = parts[0];
				string assemblyName = parts[1];

				Assembly assembly = Assembly.Load(assemblyName);
				Type type = assembly.GetType(typeName);

				return Reflect.CreateInstance<PresentationHostBase>(type);
			}
			catch (Exception e) {
				// Every failure here, the format check above included, reaches the caller as
				// InvalidOperationException with the original as the inner exception.
				throw new InvalidOperationException(string.Format("Bootstrapper failed to load host '{0}'. See inner exception.", aqn), e);
			}
		}
	}
}
