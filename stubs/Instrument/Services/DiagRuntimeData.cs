// Stand-in for the instrument core's runtime diagnostics recorder (Agilent.SA.InstInterfaces.IDiagRuntimeData).
namespace Agilent.SA.InstInterfaces
{
    public interface IDiagRuntimeData
    {
        void AddCodeMarker(DiagRuntimeCategory category, string marker);
        void AddCodeMarker(DiagRuntimeCategory category, string from, string marker);
    }

    // The recorder's markers are read only by the core's own diagnostics, which are not here.
    public class DiagRuntimeData : IDiagRuntimeData
    {
        public void AddCodeMarker(DiagRuntimeCategory category, string marker)
        {
        }

        public void AddCodeMarker(DiagRuntimeCategory category, string from, string marker)
        {
        }
    }
}
