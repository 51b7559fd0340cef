// Stand-in for the instrument core's session UI context (Agilent.SA.Utils.SAGlobalSessionId).
namespace Agilent.SA.Utils
{
    using System.Windows.Threading;

    public static class SAGlobalSessionId
    {
        // The dispatcher of the UI thread, or null when none is set.
        public static Dispatcher UiContext { get; private set; }

        public static void SetUiContext(Dispatcher dispatcher)
        {
            UiContext = dispatcher;
        }

        public static void ResetUiContext()
        {
            UiContext = null;
        }
    }
}
