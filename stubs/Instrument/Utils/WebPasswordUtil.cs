// Stand-in for the instrument core's web password helper (Agilent.SA.Utils.WebPasswordUtil).
namespace Agilent.SA.Utils
{
    using Agilent.SA.MessageCatalog;

    public static class WebPasswordUtil
    {
        // The message catalog's text for the key: the key's own name.
        public static string GetCommonMessage(CommonKeys key)
        {
            return key.ToString();
        }
    }
}
