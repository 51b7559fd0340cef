// Stand-in for the instrument core's LXI LAN utilities and web site data (Keysight.Ccl.Api.Lxi).
namespace Keysight.Ccl.Api.Lxi
{
    // Resets nothing on the OS: counts the LAN configuration resets, and checks the web password
    // against the one WebSiteData holds (none until one is set, so nothing verifies before that).
    public static class LxiLanUtilities
    {
        public static int LanConfigurationInitializeCount { get; private set; }

        public static void LanConfigurationInitialize()
        {
            LanConfigurationInitializeCount++;
        }

        public static bool VerifyPassword(string password)
        {
            var site = WebSiteData.Instance;
            return site != null && site.Password != null && site.Password == password;
        }
    }

    // Keeps the LXI web site's password.
    public class WebSiteData
    {
        static WebSiteData()
        {
            Instance = new WebSiteData();
        }

        public static WebSiteData Instance { get; set; }

        public string Password { get; internal set; }

        public WebSitePasswordData CreatePasswordData()
        {
            return new WebSitePasswordData(this);
        }
    }

    public class WebSitePasswordData
    {
        private readonly WebSiteData _site;

        internal WebSitePasswordData(WebSiteData site)
        {
            _site = site;
        }

        public void SetPassword(string password)
        {
            _site.Password = password;
        }
    }
}
