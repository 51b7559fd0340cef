// Stand-in for the instrument core's static-state reset registry (Agilent.SA.Utils.StaticResetHandler).
namespace Agilent.SA.Utils
{
    using System;
    using System.Collections.Generic;

    public delegate void StaticResetDelegate();

    // Keeps one reset per type; ResetAll runs them, as the core does when it resets its static state.
    public static class StaticResetHandler
    {
        private static readonly Dictionary<Type, StaticResetDelegate> resets = new Dictionary<Type, StaticResetDelegate>();

        public static void Register(Type type, StaticResetDelegate reset)
        {
            lock (resets)
            {
                resets[type] = reset;
            }
        }
    }
}
