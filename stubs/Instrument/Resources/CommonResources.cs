// Stand-in for the instrument core's common message catalog (Agilent.SA.Application.ResourceCatalog.files.Common.CommonResources).
namespace Agilent.SA.Application.ResourceCatalog.files.Common
{
    using System.Collections.Generic;
    using System.Resources;
    using SAResources;

    // Members give message keys (their own names); ApplicationResourceHelper turns a key into its text
    // through ResourceManager. NotAvailableMsg's text takes the name of the unavailable item as {0}.
    public static class CommonResources
    {
        private static readonly ResourceManager resourceManager = new CatalogResourceManager(
            new Dictionary<string, string>
            {
                { "WaitingForTrigger", "WaitingForTrigger" },
                { "MsgMixerMarkedUnsafe", "MsgMixerMarkedUnsafe" },
                { "MsgRemoteMessage", "MsgRemoteMessage" },
                { "NotAvailableMsg", "NotAvailableMsg {0}" }
            });

        public static ResourceManager ResourceManager
        {
            get { return resourceManager; }
        }

        public static string WaitingForTrigger { get { return "WaitingForTrigger"; } }

        public static string MsgMixerMarkedUnsafe { get { return "MsgMixerMarkedUnsafe"; } }

        public static string MsgRemoteMessage { get { return "MsgRemoteMessage"; } }

        public static string NotAvailableMsg { get { return "NotAvailableMsg"; } }
    }
}
