// Stand-in for the instrument core's assertion helper (Agilent.SA.Utils.AssertUtil).
namespace Agilent.SA.Utils
{
    using System.Diagnostics;

    public static class AssertUtil
    {
        public static void DebugAssert(string id, bool condition)
        {
            DebugAssert(id, condition, string.Empty);
        }

        // A failed assertion is written to the trace output; it does not stop the program.
        public static void DebugAssert(string id, bool condition, string message)
        {
            if (!condition)
            {
                Trace.TraceError("Assertion failed: " + id + " " + message);
            }
        }
    }
}
