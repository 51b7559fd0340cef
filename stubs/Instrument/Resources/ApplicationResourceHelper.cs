// Stand-in for the instrument core's resource lookup helper (Agilent.SA.Application.ResourceCatalog.ApplicationResourceHelper).
namespace Agilent.SA.Application.ResourceCatalog
{
    using System.Resources;
    using Agilent.SA.Application.ResourceCatalog.files.Common;

    public static class ApplicationResourceHelper
    {
        // The catalog that holds the key: only the common catalog is keyed here.
        public static ResourceManager GetResourceManager(string key)
        {
            return CommonResources.ResourceManager;
        }

        public static string GetMessage(string key)
        {
            return GetResourceManager(key).GetString(key);
        }
    }
}
