// Stand-in for the instrument core's runtime diagnostics recorder (Agilent.SA.InstInterfaces.IDiagRuntimeData).
namespace Agilent.SA.InstInterfaces
{
    using System.Collections.Generic;

    public interface IDiagRuntimeData
    {
        void AddCodeMarker(DiagRuntimeCategory category, string marker);
        void AddCodeMarker(DiagRuntimeCategory category, string from, string marker);
    }

    // Keeps the code markers, oldest first, as "category: [from: ]marker".
    public class DiagRuntimeData : IDiagRuntimeData
    {
        private readonly List<string> _markers = new List<string>();
        private readonly object _lock = new object();

        public IReadOnlyList<string> Markers
        {
            get
            {
                lock (_lock)
                {
                    return _markers.ToArray();
                }
            }
        }

        public void AddCodeMarker(DiagRuntimeCategory category, string marker)
        {
            Add(category + ": " + marker);
        }

        public void AddCodeMarker(DiagRuntimeCategory category, string from, string marker)
        {
            Add(category + ": " + from + ": " + marker);
        }

        private void Add(string entry)
        {
            lock (_lock)
            {
                _markers.Add(entry);
            }
        }
    }
}
