// Stand-in for the instrument core's runtime interval timer (Agilent.SA.Instrument.Shared.DiagRuntimeIntervalTimer).
namespace Agilent.SA.Instrument.Shared
{
    using System.Diagnostics;
    using Agilent.SA.InstInterfaces;

    // Measures from construction to Stop and records the interval as a code marker in the
    // registered IDiagRuntimeData, if there is one.
    public class DiagRuntimeIntervalTimer
    {
        private readonly string name;
        private readonly DiagRuntimeCategory category;
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();

        public DiagRuntimeIntervalTimer(string name, DiagRuntimeCategory category)
        {
            this.name = name;
            this.category = category;
        }

        public void Stop(string message)
        {
            stopwatch.Stop();
            var diagData = InstrumentServiceProvider.GetService<IDiagRuntimeData>();
            if (diagData != null)
            {
                diagData.AddCodeMarker(category, name, message + " (" + stopwatch.ElapsedMilliseconds + " ms)");
            }
        }
    }
}
