// Stand-in for the UI framework's control helpers (Keysight.XFramework.Controls.Infrastructure): the
// window title helper and the manager that aborts touch gestures in progress.
namespace Keysight.XFramework.Controls.Infrastructure
{
    using System;
    using System.Reflection;

    public static class ControlsHelper
    {
        /// <summary>
        /// Adds the build configuration of the program (its entry assembly's configuration attribute)
        /// to a window title, as "title (configuration)"; a release build, a program without the
        /// attribute, or a title that already names the configuration is returned unchanged.
        /// </summary>
        public static string AddConfigNameToTitle(string title)
        {
            Assembly entry = Assembly.GetEntryAssembly();
            AssemblyConfigurationAttribute configuration = entry == null ? null : entry.GetCustomAttribute<AssemblyConfigurationAttribute>();
            string name = configuration == null ? null : configuration.Configuration;
            if (string.IsNullOrEmpty(name) || name.Equals("Release", StringComparison.OrdinalIgnoreCase) || (title ?? string.Empty).Contains("(" + name + ")"))
            {
                return title;
            }
            return string.IsNullOrEmpty(title) ? "(" + name + ")" : title + " (" + name + ")";
        }
    }

    /// <summary>Controls that run touch gestures subscribe to <see cref="AbortRequested"/> and end their gesture when it is raised.</summary>
    public class XGestureAbortControlManager
    {
        public event EventHandler AbortRequested;

        public void ForceAbortAllGustureAction()
        {
            EventHandler handler = AbortRequested;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
