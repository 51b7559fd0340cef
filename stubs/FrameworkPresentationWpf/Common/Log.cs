// Stand-in for the UI framework's logging (Keysight.XFramework.Common.Log): the framework's calls
// go to the one logger that the host installs.
namespace Keysight.XFramework.Common
{
    using System;

    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error,
    }

    public interface ILogger
    {
        void Log(Func<string> id, LogLevel level, Exception exception, string message, params object[] arguments);
    }

    public static class Log
    {
        private static ILogger s_logger;

        public static void Initialize(ILogger logger)
        {
            s_logger = logger;
        }

        public static void Debug(string message, params object[] arguments)
        {
            Write(LogLevel.Debug, null, message, arguments);
        }

        public static void Info(string message, params object[] arguments)
        {
            Write(LogLevel.Info, null, message, arguments);
        }

        public static void Warn(string message, params object[] arguments)
        {
            Write(LogLevel.Warn, null, message, arguments);
        }

        public static void Error(string message, params object[] arguments)
        {
            Write(LogLevel.Error, null, message, arguments);
        }

        public static void Error(Exception exception, string message, params object[] arguments)
        {
            Write(LogLevel.Error, exception, message, arguments);
        }

        private static void Write(LogLevel level, Exception exception, string message, object[] arguments)
        {
            if (s_logger != null)
            {
                s_logger.Log(() => "XFramework", level, exception, message, arguments ?? new object[0]);
            }
        }
    }
}
