// Stand-in for the instrument core's error reporter window (Agilent.SA.SystemInternal.ErrorReporter).
namespace Agilent.SA.SystemInternal
{
    using System;

    // The reporter is an external program; none is started here.
    public static class ErrorReporter
    {
        public static void LaunchErrorReporter(string report, Exception exception)
        {
        }
    }
}
