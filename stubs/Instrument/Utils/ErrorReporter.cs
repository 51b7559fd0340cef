// Stand-in for the instrument core's error reporter window (Agilent.SA.SystemInternal.ErrorReporter).
namespace Agilent.SA.SystemInternal
{
    using System;
    using System.Collections.Generic;

    public class ErrorReport
    {
        public ErrorReport(string report, Exception exception)
        {
            Report = report;
            Exception = exception;
        }

        public string Report { get; private set; }

        public Exception Exception { get; private set; }
    }

    // No reporter program is started; each launch is kept in Launched.
    public static class ErrorReporter
    {
        private static readonly List<ErrorReport> launched = new List<ErrorReport>();

        public static IList<ErrorReport> Launched
        {
            get
            {
                lock (launched)
                {
                    return launched.ToArray();
                }
            }
        }

        public static void LaunchErrorReporter(string report, Exception exception)
        {
            lock (launched)
            {
                launched.Add(new ErrorReport(report, exception));
            }
        }
    }
}
