// Stand-in for the instrument core's diagnostics trace switch (Agilent.SA.Utils.DiagTraceSwitch).
namespace Agilent.SA.Utils
{
    using System.Diagnostics;

    public class DiagTraceSwitch : TraceSwitch
    {
        public DiagTraceSwitch(string displayName, string description, string defaultSwitchValue)
            : base(displayName, description, defaultSwitchValue)
        {
        }
    }
}
