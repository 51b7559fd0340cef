namespace Xsa.Presentation.Host
{
	using System;
	using System.Diagnostics;
	using System.Windows;

	using Keysight.XFramework.Common;
	using Keysight.XFramework.Common.Infrastructure;
	using Keysight.XFramework.Model.Common;
	using Keysight.XFramework.Presentation;
	using Agilent.SA.SystemInternal;

	internal class SaLogger : ILogger
	{
		public static void Initialize()
		{
			Keysight.XFramework.Common.Log.Initialize(new SaLogger());
		}

		public void Log(Func<string> id, LogLevel level, Exception exception, string message, params object[] arguments)
		{
			string formatted = FormatMessage(message, arguments);

			// No Debug or Info messages for now
			if (level == LogLevel.Debug || level == LogLevel.Info) return;

			if (exception == null) {
				MessageLogger.Instance.Publish(formatted, ConvertLogLevel(level));
			}
			else {
				MessageLogger.Instance.PublishException(formatted, exception, ConvertLogLevel(level));
			}
		}

		private string FormatMessage(string message, object[] arguments)
		{
			// Without arguments the braces are escaped so literal braces do not make string.Format
			// throw; with arguments, the message must be a valid format string.
			if (arguments.Length == 0) {
				message = message.Replace("{", "{{").Replace("}", "}}");
			}
			return string.Format(message, arguments);
		}


		/// <summary>
		/// Every level other than Warn and Error is logged as Information.
		/// </summary>
		private EventLogEntryType ConvertLogLevel(LogLevel level)
		{
			switch (level) {
				case LogLevel.Warn:
					return EventLogEntryType.Warning;
				case LogLevel.Error:
					return EventLogEntryType.Error;
				default:
					return EventLogEntryType.Information;
			}
		}
	}
}
