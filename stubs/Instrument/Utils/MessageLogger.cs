// Stand-in for the instrument core's event/error logger (Agilent.SA.SystemInternal.MessageLogger).
namespace Agilent.SA.SystemInternal
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;

    public class MessageLoggerEntry
    {
        public MessageLoggerEntry(string message, EventLogEntryType type, Exception exception)
        {
            Message = message;
            Type = type;
            Exception = exception;
        }

        public string Message { get; private set; }

        public EventLogEntryType Type { get; private set; }

        public Exception Exception { get; private set; }
    }

    public class MessageLogger
    {
        private static readonly MessageLogger instance = new MessageLogger();

        // Set by callers before CreateReport() when a general error report is wanted.
        public static bool _errGenReport;

        private readonly List<MessageLoggerEntry> entries = new List<MessageLoggerEntry>();

        public static MessageLogger Instance
        {
            get { return instance; }
        }

        // What was published so far, oldest first.
        public IList<MessageLoggerEntry> Entries
        {
            get
            {
                lock (entries)
                {
                    return entries.ToArray();
                }
            }
        }

        public void Publish(string message, EventLogEntryType type)
        {
            Add(new MessageLoggerEntry(message, type, null));
        }

        public void PublishData(string message, EventLogEntryType type)
        {
            Add(new MessageLoggerEntry(message, type, null));
        }

        public void PublishException(string message, Exception exception)
        {
            PublishException(message, exception, EventLogEntryType.Error);
        }

        public void PublishException(string message, Exception exception, EventLogEntryType type)
        {
            Add(new MessageLoggerEntry(message, type, exception));
        }

        public void Clear()
        {
            lock (entries)
            {
                entries.Clear();
            }
        }

        // A text report of the published entries; a general error report (see _errGenReport) says so in its first line.
        public static string CreateReport()
        {
            var report = new StringBuilder();
            if (_errGenReport)
            {
                report.AppendLine("General error report");
            }
            foreach (var entry in instance.Entries)
            {
                report.Append(entry.Type).Append(": ").AppendLine(entry.Message);
                if (entry.Exception != null)
                {
                    report.AppendLine(entry.Exception.ToString());
                }
            }
            return report.ToString();
        }

        private void Add(MessageLoggerEntry entry)
        {
            lock (entries)
            {
                entries.Add(entry);
            }
        }
    }
}
