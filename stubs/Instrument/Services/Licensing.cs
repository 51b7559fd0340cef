// Stand-in for the instrument core's licence and access checks (Agilent.SA.Utils, Agilent.SA.LicenseHandlerInterfaces, Agilent.SA.LogicalLicenseInterfaces).
// Every answer is "not allowed" / "not licensed" until a test's own call changes it.
namespace Agilent.SA.Utils
{
    using Keysight.SA.InstConfInterfaces;

    public static class LicenseUtil
    {
        static LicenseUtil()
        {
            InstrumentProductFamily = ProductFamilyEnum.X_Series;
        }

        public static ProductFamilyEnum InstrumentProductFamily { get; set; }

        public static bool IsDiskAccessAllowed { get; set; }

        public static bool IsLaunchingProgramsAllowed { get; set; }

        // The NF2 (noise floor extension) licence; isNf2Licensed() answers with it.
        public static bool Nf2Licensed { get; set; }

        public static bool isNf2Licensed()
        {
            return Nf2Licensed;
        }
    }

    public static class IoUtils
    {
        public static bool ExtMixerIsLicensed { get; set; }
    }

    public static class UserUtil
    {
        public static bool IsAdministrator { get; set; }
    }

    // The service passcode check: never passes. A factory image skips it; this is not one unless a test says so.
    public static class Account
    {
        public static bool IsFactory { get; set; }

        public static bool ValidateUser(string userName, string passcode)
        {
            return false;
        }
    }
}

namespace Agilent.SA.LogicalLicenseInterfaces
{
    public interface ILogicalLicenseInfo
    {
        bool State { get; }
        string DisplayFeature { get; }
    }

    public class LogicalLicenseInfo : ILogicalLicenseInfo
    {
        public LogicalLicenseInfo(string displayFeature, bool state)
        {
            DisplayFeature = displayFeature;
            State = state;
        }

        public bool State { get; private set; }

        public string DisplayFeature { get; private set; }
    }
}

namespace Agilent.SA.LicenseHandlerInterfaces
{
    using Agilent.SA.LogicalLicenseInterfaces;

    public interface ILicenseHandler
    {
        ILogicalLicenseInfo GetLicenseInfo(string feature);
    }

    public static class LicenseHandlerHelper
    {
        private static readonly ILicenseHandler _handler = new RefusingLicenseHandler();

        public static ILicenseHandler GetLicenseHandler()
        {
            return _handler;
        }

        // Answers for every feature: not licensed.
        private class RefusingLicenseHandler : ILicenseHandler
        {
            public ILogicalLicenseInfo GetLicenseInfo(string feature)
            {
                return new LogicalLicenseInfo(feature, false);
            }
        }
    }
}
