// Stand-in for the UI framework's diagnostics (Keysight.XFramework.Common.Infrastructure): the object
// tracker, the diagnostic report, the list of binding errors and the framework's build information.
// A report is published to the instrument's message logger (MessageLogger.Instance), where the
// running program keeps its log.
namespace Keysight.XFramework.Common.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    using Agilent.SA.SystemInternal;

    /// <summary>
    /// Counts, per type, the objects reported to it: created, disposed, and collected without
    /// having been disposed ("destroyed").
    /// </summary>
    public static class ObjectTracker
    {
        private static readonly object s_lock = new object();
        private static readonly Dictionary<Type, List<Entry>> s_entries = new Dictionary<Type, List<Entry>>();

        public class TypeInfo
        {
            public Type Type { get; internal set; }

            public int InstancesCreated { get; internal set; }

            public int InstancesDisposed { get; internal set; }

            public int InstancesDestroyed { get; internal set; }
        }

        private class Entry
        {
            public WeakReference Target;
            public bool Disposed;
        }

        public static void Track(object instance)
        {
            lock (s_lock)
            {
                List<Entry> list;
                if (!s_entries.TryGetValue(instance.GetType(), out list))
                {
                    list = new List<Entry>();
                    s_entries.Add(instance.GetType(), list);
                }
                list.Add(new Entry { Target = new WeakReference(instance) });
            }
        }

        public static void Disposed(object instance)
        {
            lock (s_lock)
            {
                List<Entry> list;
                if (s_entries.TryGetValue(instance.GetType(), out list))
                {
                    foreach (Entry entry in list.Where(e => ReferenceEquals(e.Target.Target, instance)))
                    {
                        entry.Disposed = true;
                    }
                }
            }
        }

        /// <summary>The counts of every tracked type, by type name.</summary>
        public static IEnumerable<TypeInfo> GetData()
        {
            lock (s_lock)
            {
                return s_entries.Select(pair => new TypeInfo
                {
                    Type = pair.Key,
                    InstancesCreated = pair.Value.Count,
                    InstancesDisposed = pair.Value.Count(e => e.Disposed),
                    InstancesDestroyed = pair.Value.Count(e => !e.Disposed && !e.Target.IsAlive),
                }).OrderBy(info => info.Type.Name).ToList();
            }
        }

        /// <summary>Writes the counts into the report when the report asks for them, then publishes it.</summary>
        public static void GenerateReport(DiagnosticReport report)
        {
            if (report.IncludesObjectTracker)
            {
                report.AppendLine("Object tracker: type, created, disposed, destroyed");
                foreach (TypeInfo info in GetData())
                {
                    report.AppendLine(string.Format("{0}, {1}, {2}, {3}", info.Type.FullName, info.InstancesCreated, info.InstancesDisposed, info.InstancesDestroyed));
                }
            }
            report.Publish();
        }
    }

    /// <summary>A diagnostic report: the sections asked for, filled in and then written to the message logger.</summary>
    public class DiagnosticReport
    {
        private readonly StringBuilder m_text = new StringBuilder();

        public bool IncludesObjectTracker { get; private set; }

        public string Text
        {
            get { return m_text.ToString(); }
        }

        public void AddObjectTracker()
        {
            IncludesObjectTracker = true;
        }

        internal void AppendLine(string line)
        {
            m_text.AppendLine(line);
        }

        internal void Publish()
        {
            MessageLogger.Instance.PublishData(Text, EventLogEntryType.Information);
        }
    }

    /// <summary>The data binding errors reported by the views, in the order they came.</summary>
    public static class BindingHelper
    {
        private static readonly List<string> s_errors = new List<string>();

        public static IList<string> ErrorList
        {
            get { return s_errors; }
        }

        /// <summary>A trace listener that adds each binding error message it receives to <see cref="ErrorList"/>.</summary>
        public class ErrorListener : TraceListener
        {
            private readonly StringBuilder m_pending = new StringBuilder();

            public override void Write(string message)
            {
                m_pending.Append(message);
            }

            public override void WriteLine(string message)
            {
                m_pending.Append(message);
                lock (s_errors)
                {
                    s_errors.Add(m_pending.ToString());
                }
                m_pending.Clear();
            }
        }
    }

    /// <summary>The framework's build: its informational version and the time its assembly was built.</summary>
    public static class VersionInfo
    {
        public static string Branch
        {
            get
            {
                AssemblyInformationalVersionAttribute version = typeof(VersionInfo).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                return version == null ? string.Empty : version.InformationalVersion;
            }
        }

        public static DateTime BuildTimeStamp
        {
            get { return File.GetLastWriteTime(typeof(VersionInfo).Assembly.Location); }
        }
    }
}
